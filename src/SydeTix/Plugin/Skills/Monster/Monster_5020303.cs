/*
 * A monster magic attack that scores damage from its own rows and can add buff 302030 to targets
 * that already carry buff 300030. OnInit registers buff 302030's template on the unit.
 * OnSkillLogicEvent checks the target, rolls Buff_Rate and writes the lifetime before adding the
 * buff. Damage per, damage modify and threat are read from static fields at the skill level on
 * each hit. OnInitSkillParam fills those fields and the attack type.
 */
using CommonLang;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using static CommonAI.Zone.Instance.InstanceUnit;
using CommonAI.Zone;
using CommonAI;
using SydeTix.Plugin.Buffs;
using SydeTix.Plugin.Skills;

namespace SydeTix.Plugin.Skills.Monster
{
    public class Monster_5020303 : XmdsSkillBase
    {
        
        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int skillDamageModify = this.GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            // The value is assigned, so any earlier modify for this hit is replaced.
            param.SkillDamageModify = skillDamageModify;
        }

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            int skillDamagePer = this.CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = skillDamagePer;
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = this.GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // Targets without buff 300030 get no roll at all.
            BuffState buffByID = param.Hitter.mUnit.GetBuffByID(Check_BuffID);
            if (buffByID != null)
            {
                // The rate, the lifetime and the damage all use SkillLevel; this skill reads no
                // talent level.
                if (param.Attacker.RandomPercent(this.GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate)))
                {
                    BuffTemplate registBuff = param.Attacker.GetRegistBuff(Buff_1);
                    registBuff.LifeTimeMS = this.GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);
                    // The harm flag is set on the attacker's registered template each time before
                    // AddBuff.
                    registBuff.IsHarmful = true;
                    param.Hitter.mUnit.AddBuff(Buff_1, param.Attacker.mUnit);
                }
            }
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            XmdsBuffPack xmdsBuffPack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_1);
            // The cast is direct, so the pack's speed-binding ability must be an XmdsBuff_Frozen,
            // or InvalidCastException is thrown during init.
            XmdsBuff_Frozen xmdsBuff_Frozen = (XmdsBuff_Frozen)xmdsBuffPack.GetXmdsBuff(XmdsBuffAbility.XMDS_BA_SERVER_SPEED_BINDING);
            BuffTemplate mBuffTemplate = xmdsBuffPack.mBuffTemplate;
            xmdsBuffPack.BindTemplateAndDispose();
            unit.RegistSendBuff(mBuffTemplate);
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData xmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            // This replaces the Magic default in AtkType_1 with the row's attack type.
            AtkType_1 = xmdsSkillData.GetAtkType();
            base.InitData(xmdsSkillData, out DP_1, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_DAMAGE_PER_DAMAGE_BASIC);
            base.InitData(xmdsSkillData, out DP_up, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_DAMAGE_PER_DAMAGE_UP_RATIO);
            base.InitData(xmdsSkillData, out DM_1, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_DAMAGE_MODIFY);
            base.InitData(xmdsSkillData, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_BUFF_LIFT_TIME_BASIC);
            base.InitData(xmdsSkillData, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_BUFF_RATE);
            base.InitData(xmdsSkillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_THREAT_VALUE);
        }


        public static int ID = 5020303;

        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Magic;

        /// <summary>
        /// This buff must already be on the target before Buff_1 is tried.
        /// </summary>
        public static int Check_BuffID = 300030;

        public static int Buff_1 = 302030;

        public static XmdsSkillValue DP_1;

        public static XmdsSkillValue DP_up;

        public static XmdsSkillValue DM_1;

        public static XmdsSkillValue ThreatValue;

        public static XmdsSkillValue BuffLifeTime;

        public static XmdsSkillValue Buff_Rate;
    }
}
