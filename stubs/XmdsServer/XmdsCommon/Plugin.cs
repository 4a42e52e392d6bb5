// Stand-in for the XMDS game server (shared library XmdsCommon): game skills and buff properties.
using System.Collections.Generic;

namespace XmdsCommon.Plugin
{
    public class GameSkill
    {
        public enum XmdsSkillType { Normal, SkillType1, SkillType2, SkillType3, MonsterAderSkill }

        public XmdsSkillType SkillType;
        public int SkillID;
        public int SkillLevel = 1;
        public int TalentSkillLevel = 1;
        public int TalentSkillLevel1;

        public GameSkill() { }

        public GameSkill(int skillID) { SkillID = skillID; }
        public bool AutoLaunch;
    }

    /// <summary>The Properties of one attack: which damage segment of its skill it is.</summary>
    public class XmdsAttackProperties
    {
        public int DamagePerID = 1;
        public int AttackID;
        public int SkillTemplateID;
        public int GetAttackID() { return AttackID; }
    }

    public class XmdsSkillProperties
    {
        public CommonAI.Zone.Helper.XmdsSkillType SkillType = CommonAI.Zone.Helper.XmdsSkillType.SKILL;
    }

    public class XmdsUnitData
    {
        public enum XmdsUnitPro { None, CurrentHP, MaxHP }
    }

    /// <summary>The Properties of a buff template: its abilities.</summary>
    public class XmdsBuffProperties
    {
        /// <summary>
        /// Numbered from what the buff classes return from GetAbilityID(); other spellings of one ability are aliases.
        /// </summary>
        public enum XmdsBuffAbility
        {
            BUFF_STATE = 0,
            BUFF_ABILITY_Stun = 1, Stun = 1, STUN = 1, BA_STUN = 1,
            BUFF_ABILITY_Frozen = 2, Frozen = 2, AbilityFrozen = 2, PermanentVertigo = 2, XMDS_BA_SERVER_SPEED_BINDING = 2,
            BUFF_ABILITY_Burn = 3, Burn = 3, BURN = 3, BSP_BURN = 3, EMBA_FIRE = 3,
            BUFF_ABILITY_PropertyChanger = 4, PropChange = 4, PHYSIC = 4, MoveSpeedChg = 4, HITCount = 4, PROP_CHANGE = 4, XMDS_BA_PROPCHANGE = 4, Property = 4,
            PROPERTIES = 4, COPY_PROP = 4, Strength = 4, Agile = 4, MAXHP = 4, AttackForPerAdd = 4, xmds_phy_per = 4,
            xmds_mag_per = 4, xmds_value_20 = 4, DP_4 = 4, HPRecoverSpeed = 4, AttackSpeed = 4, XBA_AttackSpeedChange = 4,
            BSP_FURY = 4, Atk_Happne = 4,
            BUFF_ABILITY_Mocking = 6, Mocking = 6,
            BUFF_ABILITY_AddHP = 7, HP_UP = 7, Skill = 7, XBA_ADDHP = 7, XBA_AddHP = 7,
            ATTACK_KO_REPLY_HP_MP_1110 = 7,
            BUFF_ABILITY_EnergyCost = 8,
            BUFF_ABILITY_ChangeMoveSpeed = 9, MoveSpeedChange = 9, StopMove = 9, MoveSpeed = 9, MoveSpeedDown = 9,
            AbilityMoveSpeed = 9, XBA_SpeedP = 9,
            BUFF_ABILITY_Bleed = 10, Bleed = 10, BLEED = 10, AbilityBleed = 10, EMBA_DOT = 10, EveryTimeScaleHP = 10, HP_BUFF = 10,
            BUFF_ABILITY_SpeedUpAndIngoreCtr = 11, SpeedUpAndIngoreCtr = 11,
            BUFF_ABILITY_MPChange = 12,
            BUFF_ABILITY_Mark = 13, LuCount = 13,
            BUFF_ABILITY_Sap = 14,
            BUFF_ABILITY_AbsorbDamage = 15, Shield_AbsorbDamage = 15,
            BUFF_ABILITY_Invincible = 16,
            BUFF_ABILITY_ShadowState = 17,
            BUFF_ABILITY_Brand = 18,
            BUFF_ABILITY_Fridge = 19, XMDS_BA_Fridge = 19,
            BUFF_ABILITY_Stealth = 20, Stealth = 20, XBA_Stealth = 20,
            BUFF_ABILITY_IngoreCtrl = 21, IgnoreControl = 21, XBA_IngoreCtrl = 21,
            BUFF_ABILITY_HandleHitOther = 22,
            BUFF_ABILITY_Immolate_MP = 23,
            BUFF_ABILITY_HandleHitDamage = 24,
            BUFF_ABILITY_ActiveSkill = 25,
            BUFF_ABILITY_ChangeSkillTotalTime = 26,
            BUFF_ABILITY_Silent = 27, Silent = 27, XBA_Lock = 27,
            BUFF_ABILITY_Selectable = 28,
            BUFF_ABILITY_IronMaiden = 29,
            BUFF_ABILITY_LinkUnit = 30,
            BUFF_ABILITY_Nothingness = 31,
            BUFF_ABILITY_ChangeSkill = 32,
            BUFF_ABILITY_LimitingDamage = 33, Shield_LimitingDamage = 33,
            BUFF_ABILITY_Fear = 34, AbilityFear = 34,
           
            Damage = 76,
            XBA_BUFFBRAND3 = 47, XBA_BUFFBRAND4, XBA_BUFFBRAND5, XBA_BUFFBRAND6,
            XBA_KILLCREATESPELL = 51, XBA_ATTACKADDHP = 54, XBA_ATTACKADDITIONDEBUFF = 56,
            XBA_ATTACKSPEED = 57, XBA_HITCREATESPELL = 59, XBA_REALDAMAGE = 60, XBA_MITIGATION = 61,
            XBA_SUNDERARMOR = 62,
        }

        public enum XmdsPropChangeType { Atk, Str, MoveSpeedPercent, Def, MaxHP }

        public enum XmdsBuffUseType { LifeTime, TimesLimited }

        public class XmdsBuffAbilityNode
        {
            public XmdsBuffAbility ability;
        }

        public List<XmdsBuffAbilityNode> BuffAbilityList = new List<XmdsBuffAbilityNode>();

        /// <summary>Whether a dispel may remove the buff.</summary>
        public bool Dispelled;

        /// <summary>Property kinds of a property-change buff (numbered past XmdsVirtual.UnitAttributeType).</summary>
        public enum ChanageType { MAX_HP = 8 }

        public enum ChangeType { ChangeType_sp = 9, ChangeType_hp = 8 }

        public enum XmdsPropType { MOVE_SPEED = 1, ATTACK_MAX = 3, HP_MAX = 8 }
    }

    /// <summary>Constants of the buff system.</summary>
    public static class BuffConst
    {
        public static class BuffAbility
        {
            public const XmdsBuffProperties.XmdsBuffAbility OnHitOther = XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_HandleHitOther;
            public const XmdsBuffProperties.XmdsBuffAbility PropChange = XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_PropertyChanger;
        }

        /// <summary>Property kinds of a property-change buff (numbered as XmdsVirtual.UnitAttributeType).</summary>
        public enum BuffChangeType
        {
            mMoveSpeed = 1, mMobility = 1, mTargetDamagePerAtk = 3, mCritRatePoints = 6, mTargetCriticalInoreRatePoints = 6,
        }
    }

    public enum EnumAbility { BSP_FURY = 3 }

    public enum PropNameDefine { DAMAGE_SKILL = 10, DAMAGE_SKILL_RESIST = 11 }

}

namespace XmdsCommonServer.Plugin
{
    /// <summary>Ability numbers of the buffs that the factory does not build.</summary>
    public enum XmdsBuffAbilityRefrence
    {
        AddBuff = 70, AddTalent, AttackAddHPExt, AttackCreateSpell, AttackRoundAddHP, CanNotMove, Damage,
        RemedyPoison, Shield_HitLaunchSpell, Shield_TestBuff,
    }
}

namespace XmdsCommon.Plugin.BattleProperties.PropertyEnum
{
    /// <summary>Battle properties a property-change buff may change (numbered as XmdsVirtual.UnitAttributeType where they match).</summary>
    public enum BattlePropertyEnum { TotalMagicDamage = 3, stun = 7 }
}

namespace XmdsCommon.Plugin.Constant
{
    /// <summary>Property kinds of a property-change buff (numbered as XmdsVirtual.UnitAttributeType).</summary>
    public static class XmdsPropChangeType
    {
        public const int MoveSpeedPercent = 1;
        public const int Str = 3;
    }
}
