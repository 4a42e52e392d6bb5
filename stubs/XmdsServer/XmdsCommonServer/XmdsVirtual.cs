// Stand-in for the XMDS game server (XmdsCommonServer): the battle side of a unit, where scripts register their handlers.
using System;
using System.Collections.Generic;
using CommonAI.Data;
using CommonAI.Zone;
using CommonAI.Zone.Formula;
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace XmdsCommonServer.Plugin
{
    /// <summary>Battle properties of a unit (the mirror of its current values).</summary>
    public class XmdsUnitProperties
    {
        public int MaxHP, HP;
        public int MinPhy = 100, MaxPhy = 120, MinMag = 100, MaxMag = 120;
        public int Def = 20, Res = 20;
        public int Hit = 100, Dodge = 20, HitRate, DodgeRate;
        public int Crit = 20, Rescrit = 100, CritRate, CritDamage = 15000;
        public int HealEffect = 10000, HealedEffect = 10000;
        public int IgnoreDefensePer;
        public int MoveSpeed = 10000, AttackSpeed = 10000;
        public int Resist { get { return Res; } }

        public int GetFinalAttack(bool magic) { return magic ? (MinMag + MaxMag) / 2 : (MinPhy + MaxPhy) / 2; }
    }

    public class XmdsUnitProp
    {
        public class BaseInfoData { public string name; public int UnitLv; public XmdsCommon.Plugin.XmdsUnitData.XmdsUnitPro ProType; }
        public class ServerDataInfo { public BaseInfoData BaseInfo = new BaseInfoData(); public XmdsUnitProperties Prop; }
        public ServerDataInfo ServerData = new ServerDataInfo();
    }

    public enum DamageSource { Skill, Buff, Spell }

    public static class XmdsInstanceUtils
    {
        /// <summary>Whether a buff template has an ability that takes control of a unit.</summary>
        public static bool IsControlBuff(CommonAI.Zone.BuffTemplate buff)
        {
            var prop = buff.Properties as XmdsBuffProperties;
            return prop != null && prop.BuffAbilityList.Exists(n => XmdsBattleHelper.BuffIsControlAbility(n.ability));
        }
    }

    /// <summary>A player's private view group: who is in it sees (or is seen) as its flags say.</summary>
    public class XmdsPlayerAOI : ObjectAoiStatus
    {
        public readonly InstancePlayer Owner;
        public readonly bool CanSeeMe, CanSeeOther;

        public XmdsPlayerAOI(InstancePlayer owner, bool canSeeMe, bool canSeeOther)
        {
            Owner = owner; CanSeeMe = canSeeMe; CanSeeOther = canSeeOther;
        }
    }

    public static class XmdsConstConfig
    {
        public enum BattleFloatTipsType { None, Destructive }
    }

    public class BattleFloatTipsEventB2C
    {
        public XmdsConstConfig.BattleFloatTipsType Type;
    }

    public class ShowRebirthDialogueB2R
    {
        public string DeadUnitUUID, SaverUUID, SaverName;
        public int HP, MP;
    }

    public class XmdsVirtual_Player : XmdsVirtual
    {
        public XmdsVirtual_Player(InstanceUnit unit) : base(unit) { }
    }

    public class XmdsVirtual_Monster : XmdsVirtual
    {
        public XmdsVirtual_Monster(InstanceUnit unit) : base(unit) { }
    }

    /// <summary>A unit's threat table: who hurt it and how much threat each has.</summary>
    public class HateSystem
    {
        public class HateInfo
        {
            public InstanceUnit Unit;
            public int ThreatValue;
        }

        private readonly List<HateInfo> mList = new List<HateInfo>();

        public void AddThreat(InstanceUnit unit, int threat)
        {
            var h = mList.Find(i => i.Unit == unit);
            if (h == null) mList.Add(h = new HateInfo { Unit = unit });
            h.ThreatValue += threat;
            mList.Sort((a, b) => b.ThreatValue - a.ThreatValue);
        }

        /// <summary>The living units it hates, most hated first.</summary>
        public void GetHateList(List<HateInfo> list)
        {
            list.AddRange(mList.FindAll(i => i.Unit.IsActive));
        }

        public void ClearAllThreatValue() { mList.Clear(); }

        /// <summary>The most hated living unit (or, with b unset, null when it hates nobody).</summary>
        public InstanceUnit GetHated(bool b)
        {
            var h = mList.Find(i => i.Unit.IsActive);
            return h == null ? null : h.Unit;
        }
    }

    public class XmdsVirtual_SummonUnit : XmdsVirtual
    {
        public XmdsVirtual_SummonUnit(InstanceUnit unit) : base(unit) { }
    }

    public static class GameDefine_New
    {
        public enum ActionSubState : byte { eAC_Idle, eAC_Stealth }
    }

    /// <summary>Tells the client that a buff switched a skill on or off.</summary>
    public class BuffActiveSkillEventB2C
    {
        public bool IsWorking;
        public int FreezeSkillID, ActiveSkillID, BuffID;

        public override string ToString()
        {
            return string.Format("ActiveSkill {0} (buff {1}: skill {2} on, {3} off)", IsWorking, BuffID, ActiveSkillID, FreezeSkillID);
        }
    }

    public class XmdsUnitInfo
    {
        public string Name;
        public int TemplateID;
    }

    public class XmdsSkillHelper
    {
        private readonly XmdsVirtual mOwner;
        private readonly List<GameSkill> mSkills = new List<GameSkill>();

        public XmdsSkillHelper(XmdsVirtual owner) { mOwner = owner; }

        public GameSkill GetGameSkill(int skillID) { return mSkills.Find(s => s.SkillID == skillID); }

        /// <summary>The unit's first active skill, its normal attack.</summary>
        public int GetBaseSkillID()
        {
            var gs = mSkills.Find(s => mOwner.mUnit.getSkillState(s.SkillID) != null);
            return gs == null ? 0 : gs.SkillID;
        }

        public AbstractSkill GetPlayerSkillById(int skillID)
        {
            var ss = mOwner.mUnit.getSkillState(skillID);
            return ss == null ? null : ss.Script;
        }

        /// <summary>Gives the unit a skill: the registry's script for its id is initialised on the unit.</summary>
        public void AddActiveSkill(GameSkill gs)
        {
            mSkills.Add(gs);
            var script = XmdsBattleSkill.CreateSkill(gs.SkillID);
            if (script != null)
            {
                mOwner.mUnit.AddSkillState(script.Init(gs, mOwner), script);
            }
        }
    }

    public partial class XmdsVirtual
    {
        public enum AttackType
        {
            NONE = 0,
            PHYSICAL = 1, Phy = 1, Physical = 1, Physics = 1, PHYSICS = 1, physics = 1, PhysicalAttack = 1,
            e_physics_atk = 1, PHY = 1, EPhy = 1, PHYSIC_ATTACK = 1, PhysAttackSingle = 1, AT_Physical = 1,
            PhysicalDamage = 1, ATTACK_TYPE_PHY = 1, NEAR_ATTACK = 1, NearAtk = 1, RANGED = 1, FarAtk = 1,
            Swords = 1, Blow = 1, Atk = 1,
            MAGIC = 2, Magic = 2, magic = 2, Mag = 2, MAG = 2, ATTACK_TYPE_MAG = 2, e_magic_atk = 2, MagicDamage = 2,
            MagicAttack = 2, EMgc = 2, ENERGY = 2, ENERGY_ATTACK = 2,
            BOTH = 3,
            Heal = 4,
        }

        public struct AtkResult
        {
            public int ThreatValue;
            public int ThreatValueChangePer;
            public bool CanIronMaiden;
        }

        public enum UnitHitEventState { Normal, IngoreCtrl, IgnoreCtrl = IngoreCtrl, BeAttackReduceHP, Absorb, Immunity }

        /// <summary>Unit properties that property changes act on; buffs store them as plain ints.</summary>
        public struct UnitAttributeType
        {
            public static readonly UnitAttributeType None = 0, MoveSpeed = 1, eUAT_Speed = MoveSpeed, AttackSpeed = 2, Atk = 3,
                atk = Atk, StrengthAttack = Atk, Defence = 4, defin = Defence, neaRange = 5;

            private readonly int mValue;

            private UnitAttributeType(int value) { mValue = value; }

            public static implicit operator int(UnitAttributeType t) { return t.mValue; }

            public static implicit operator UnitAttributeType(int value) { return new UnitAttributeType(value); }

            public override string ToString() { return mValue.ToString(); }
        }

        public class PropChangeOperation
        {
            public enum OperateType { Add, FlatAdd = Add, Percent, Operate_Factor = Percent }

            public int Type;
            public int Value;
            public OperateType OpType;
        }

        public readonly InstanceUnit mUnit;
        public readonly XmdsUnitProp mProp = new XmdsUnitProp();
        public readonly XmdsUnitInfo mInfo = new XmdsUnitInfo();
        public readonly XmdsUnitProperties MirrorProp = new XmdsUnitProperties();
        public readonly XmdsSkillHelper SkillHelper;
        public bool IsInvincible;
        public bool TeamMemberVisible = true;
        public bool NothingnessIgnoreSkill, NothingnessIgnoreBuff, NothingnessIgnoreAll;

        public XmdsVirtual(InstanceUnit unit)
        {
            mUnit = unit;
            SkillHelper = new XmdsSkillHelper(this);
            mInfo.Name = unit.Name;
            mProp.ServerData.BaseInfo.name = unit.Name;
            mProp.ServerData.BaseInfo.UnitLv = unit.Level;
            mProp.ServerData.Prop = MirrorProp;
            MirrorProp.MaxHP = MirrorProp.HP = unit.MaxHP;
        }

        public static void FormatLog(int level, string format, params object[] args) { FormatLog(format, args); }

        public static void FormatLog(string format, params object[] args)
        {
            InstanceZone.Log(args.Length == 0 ? format : string.Format(format, args));
        }

        public int GetUnitLv() { return mUnit.Level; }

        /// <summary>The player's team (UUIDs of its members).</summary>
        public readonly List<string> TeamList = new List<string>();

        public int TeamListCount { get { return TeamList.Count; } }

        public bool IsPlayerUnit() { return mUnit is XmdsCommonServer.Plugin.Units.XmdsInstancePlayer; }

        public int GetCurSceneType() { return 0; }

        /// <summary>Tells the base skill (the normal attack) again that the unit is ready, after a passive changed it.</summary>
        public void ReInitOverBaseSkill(GameSkill info)
        {
            var ss = mUnit.getSkillState(SkillHelper.GetBaseSkillID());
            if (ss != null) ss.Script.InitOver(this);
        }

        public void SendBattleFloatTipsEventB2C(BattleFloatTipsEventB2C msg) { InstanceZone.Log(mUnit.Name + " tip " + msg.Type); }

        /// <summary>Non-zero while the unit fights (has taken or dealt a hit).</summary>
        public int CombatState;

        public readonly HateSystem mHateSystem = new HateSystem();

        private JSGCardModule mCardModule;

        public JSGCardModule CardModule { get { return mCardModule ?? (mCardModule = new JSGCardModule(this)); } }

        public HateSystem GetHateSystem() { return mHateSystem; }

        private readonly List<XmdsVirtual_SummonUnit> mSummons = new List<XmdsVirtual_SummonUnit>();

        public int GetSummonUnitListCount()
        {
            mSummons.RemoveAll(s => s.mUnit.IsDead);
            return mSummons.Count;
        }

        public void AddSummonUnitList(XmdsVirtual unit)
        {
            var s = unit as XmdsVirtual_SummonUnit;
            if (s != null && !mSummons.Contains(s)) mSummons.Add(s);
        }

        /// <summary>The summoned unit whose time runs out first.</summary>
        public XmdsVirtual_SummonUnit GetFirstTimesupSummonUnit()
        {
            GetSummonUnitListCount();
            return mSummons.Count == 0 ? null : mSummons[0];
        }

        public void AddMP(int mp, bool b = true) { mUnit.AddMP(mp); }

        /// <summary>Removes harmful (or beneficial) buffs, at most count of them (0: all).</summary>
        public void RemoveBuff(int count, bool harmful) { mUnit.RemoveBuffs(count, harmful); }

        public bool ContainBuff(bool harmful) { return System.Linq.Enumerable.Any(mUnit.Buffs, b => b.Data.IsHarmful == harmful); }

        /// <summary>Asks a dead player whether to accept a rebirth.</summary>
        public void SendSaveMessage(ShowRebirthDialogueB2R msg)
        {
            InstanceZone.Log(string.Format("{0} <- rebirth offer from {1} (HP {2}, MP {3})", mUnit.Name, msg.SaverName, msg.HP, msg.MP));
        }

        public string GetPlayerUUID() { return mUnit.PlayerUUID; }

        public bool IsAllies(XmdsVirtual other, bool includeSelf = true, bool b = false)
        {
            if (other == null) return false;
            if (other == this) return includeSelf;
            return other.mUnit.Force == mUnit.Force;
        }

        /// <summary>True with the given chance, in percent.</summary>
        public bool RandomPercent(int percent) { return mUnit.RandomN.Next(100) < percent; }

        public void SendMsgToClient(string msg) { InstanceZone.Log(mUnit.Name + " <- " + msg); }

        public void SendBattleHintNumberB2C(int value, UnitHitEventState state)
        {
            InstanceZone.Log(string.Format("{0} hint {1} {2}", mUnit.Name, state, value));
        }

        public void SendBattleHintNumberB2C(int value, UnitHitEventState state, int b) { SendBattleHintNumberB2C(value, state); }

        /// <summary>Talent points (e.g. a class resource that buffs add to).</summary>
        public int Talent;

        public void Talent__Add(int value) { Talent += value; }

        /// <summary>What the server keeps of a player: its talent level.</summary>
        public class PlayerCache
        {
            public byte TalentLv;

            public byte GetTalentLv() { return TalentLv; }
        }

        private readonly PlayerCache mPlayerCache = new PlayerCache();

        public PlayerCache GetPlayerCache() { return mPlayerCache; }

        public void SendHPChangeMessage(uint id, int hp) { }

        /// <summary>Heals (or, below zero, hurts) the unit.</summary>
        public void AddHP(int hp, InstanceUnit sender, bool b, DamageSource source) { AddHP(hp, sender, b); }

        public void AddHP(int hp, InstanceUnit sender, DamageSource source) { AddHP(hp, sender, true); }

        public void AddHP(int hp, InstanceUnit sender = null, bool b = true)
        {
            mUnit.AddHP(hp, sender);
            InstanceZone.Log(string.Format("{0} HP {1}{2} -> {3}/{4}", mUnit.Name, hp >= 0 ? "+" : "", hp, mUnit.CurrentHP, mUnit.MaxHP));
        }

        #region registered buffs

        private readonly Dictionary<int, BuffTemplate> mRegistBuffs = new Dictionary<int, BuffTemplate>();

        public void RegistSendBuff(BuffTemplate template)
        {
            if (template != null) mRegistBuffs[template.ID] = template;
        }

        public BuffTemplate GetRegistBuff(int buffID)
        {
            BuffTemplate t;
            return mRegistBuffs.TryGetValue(buffID, out t) ? t : null;
        }

        /// <summary>The index-th buff script of a registered buff template, whose fields a skill sets before it adds the buff.</summary>
        public UnitBuff GetRegisBuffVirtual(int buffID, int index = 0)
        {
            var t = GetRegistBuff(buffID);
            return t != null && index >= 0 && index < t.UnitBuffs.Count ? t.UnitBuffs[index] : null;
        }

        #endregion

        #region property changes

        private readonly Dictionary<int, PropChangeOperation> mPropChanges = new Dictionary<int, PropChangeOperation>();
        private int mNextOpID = 1;

        public PropChangeOperation CreatePropChangeOpertation(object owner = null) { return new PropChangeOperation(); }

        public int AddPropChangeOperation(PropChangeOperation op)
        {
            int id = mNextOpID++;
            mPropChanges[id] = op;
            ApplyPropChange(op, 1);
            return id;
        }

        public void UpdatePropChangeOperation(int id, PropChangeOperation op)
        {
            RemovePropChangeOperation(id);
            mPropChanges[id] = op;
            ApplyPropChange(op, 1);
        }

        public void RemovePropChangeOperation(int id)
        {
            PropChangeOperation op;
            if (mPropChanges.TryGetValue(id, out op))
            {
                mPropChanges.Remove(id);
                ApplyPropChange(op, -1);
            }
        }

        private void ApplyPropChange(PropChangeOperation op, int sign)
        {
            var p = MirrorProp;
            if (op.Type == UnitAttributeType.MoveSpeed) p.MoveSpeed += sign * Delta(op, 10000);
            else if (op.Type == UnitAttributeType.AttackSpeed) p.AttackSpeed += sign * Delta(op, 10000);
            else if (op.Type == UnitAttributeType.Atk)
            {
                p.MinPhy += sign * Delta(op, p.MinPhy); p.MaxPhy += sign * Delta(op, p.MaxPhy);
            }
            else if (op.Type == UnitAttributeType.Defence) p.Def += sign * Delta(op, p.Def);
            InstanceZone.Log(string.Format("{0} property {1} {2} {3}", mUnit.Name, op.Type, sign > 0 ? "+" : "-", op.Value));
        }

        private static int Delta(PropChangeOperation op, int baseValue)
        {
            return op.OpType == PropChangeOperation.OperateType.Percent ? baseValue * op.Value / 10000 : op.Value;
        }

        #endregion
    }
}

namespace XmdsCommonServer.Plugin.Units
{
    /// <summary>A monster: remembers whom it fights.</summary>
    public class XmdsInstanceMonster : InstanceUnit
    {
        /// <summary>The monster's row in the monster table.</summary>
        public int MonsterID;

        public readonly List<InstanceUnit> Enemies = new List<InstanceUnit>();

        public XmdsInstanceMonster(InstanceZone zone, uint id, string name, byte force, int level, int maxHP, int maxMP)
            : base(zone, id, name, force, level, maxHP, maxMP)
        {
            IsMonster = true;
        }

        public void AddEnemy(InstanceUnit enemy)
        {
            if (!Enemies.Contains(enemy)) Enemies.Add(enemy);
        }

        /// <summary>The unit it follows and guards.</summary>
        public InstanceUnit GuardTarget;

        public void guardUnit(InstanceUnit unit) { GuardTarget = unit; }

        protected override XmdsVirtual CreateVirtual() { return new XmdsVirtual_Monster(this); }
    }

    /// <summary>A unit summoned by another; it dies when its life time runs out.</summary>
    public class XmdsInstanceSummonUnit : XmdsInstanceMonster
    {
        public InstanceUnit SummonerUnit;
        public InstanceUnit Master { get { return SummonerUnit; } set { SummonerUnit = value; } }
        /// <summary>The unit it stays bound to.</summary>
        public InstanceUnit BindUnit;
        private int mLifeTimeMS;

        public XmdsInstanceSummonUnit(InstanceZone zone, uint id, string name, byte force, int level, int maxHP, InstanceUnit summoner, int lifeTimeMS)
            : base(zone, id, name, force, level, maxHP, 0)
        {
            IsMonster = false;
            SummonerUnit = summoner;
            mLifeTimeMS = lifeTimeMS;
        }

        protected override XmdsVirtual CreateVirtual() { return new XmdsVirtual_SummonUnit(this); }

        public override void Update(int intervalMS)
        {
            base.Update(intervalMS);
            if (mLifeTimeMS > 0 && IsActive && (mLifeTimeMS -= intervalMS) <= 0) kill();
        }
    }


    public class XmdsInstancePlayer : InstancePlayer
    {
        public XmdsInstancePlayer(InstanceZone zone, uint id, string name, byte force, int level, int maxHP, int maxMP)
            : base(zone, id, name, force, level, maxHP, maxMP)
        {
        }

        protected override XmdsVirtual CreateVirtual() { return new XmdsVirtual_Player(this); }
    }
}
