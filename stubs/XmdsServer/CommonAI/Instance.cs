// Stand-in for the XMDS game server (engine library CommonAI): the zone, its units, their skills and buffs.
using System;
using System.Collections.Generic;
using CommonAI.Zone.Formula;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.Units;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace CommonAI.Zone.Formula
{
    /// <summary>Property kinds of a property-change buff that count against attacks (numbered past XmdsVirtual.UnitAttributeType).</summary>
    public static class AttackJobType
    {
        public const int CRIT_ELITE_RANGE = 12;
        public const int INVINCIBLE_PROTECTION = 13;
        public const int DAMAGE_SUFFER_RANGE = 14;
    }

    public class AttackSource
    {
        public int OutClientState;
        public SkillTemplate.CastTarget FromExpectTarget = SkillTemplate.CastTarget.Enemy;
        public SkillTemplate FromSkill;
        public BuffTemplate FromBuff;
        public CommonAI.Zone.Helper.XmdsSkillType FromSkillType;
        public AttackData Attack = new AttackData { Properties = new XmdsCommon.Plugin.XmdsAttackProperties() };
        public float mDmgAddPer;
        public CommonAI.Zone.Instance.InstanceSpell FromSpellUnit;
    }
}

namespace CommonAI.RTS.Manhattan
{
    /// <summary>The zone's path finder; the stand-in's map is open ground.</summary>
    public class AstarManhattan
    {
        public class MMapNode
        {
            public float PosX, PosY;
        }

        /// <summary>A random point within range of (x, y).</summary>
        public MMapNode FindNearRandomMoveableNode(Random random, float x, float y, float range, bool b)
        {
            double a = random.NextDouble() * Math.PI * 2, r = random.NextDouble() * range;
            return new MMapNode { PosX = x + (float)(Math.Cos(a) * r), PosY = y + (float)(Math.Sin(a) * r) };
        }
    }
}

namespace CommonAI.Zone.Instance
{
    public class InstanceZone
    {
        /// <summary>Where the zone reports hits, heals and buffs (the example prints it).</summary>
        public static Action<string> Trace;

        public static void Log(string msg) { Trace?.Invoke(msg); }

        public readonly Random RandomN;
        public readonly List<InstanceUnit> Units = new List<InstanceUnit>();
        public readonly CommonAI.RTS.Manhattan.AstarManhattan PathFinder = new CommonAI.RTS.Manhattan.AstarManhattan();
        private uint mNextID = 1;

        public InstanceZone(int seed) { RandomN = new Random(seed); }

        public InstanceUnit AddUnit(string name, byte force, int level, int maxHP, int maxMP, bool monster = false)
        {
            var u = monster ? new XmdsInstanceMonster(this, mNextID++, name, force, level, maxHP, maxMP)
                : (InstanceUnit)new XmdsInstancePlayer(this, mNextID++, name, force, level, maxHP, maxMP);
            Units.Add(u);
            return u;
        }

        /// <summary>Collects the units, dead ones too, that the selector picks around (x, y).</summary>
        public void getObjectsRoundRange<T>(Func<InstanceZoneObject, float, float, float, bool> select, float x, float y, float r,
            List<T> result, object aoi = null) where T : InstanceZoneObject
        {
            foreach (var u in Units)
            {
                if (u is T t && select(u, x, y, r)) result.Add(t);
            }
        }

        /// <summary>The unit templates of the zone.</summary>
        public readonly ZoneTemplates Templates = new ZoneTemplates();

        public class ZoneTemplates
        {
            public UnitInfo getUnit(int templateID) { return XmdsBattleSkill.GetUnitInfo(templateID); }
        }

        public InstancePlayer getPlayerByUUID(string uuid)
        {
            return Units.Find(u => u.PlayerUUID == uuid) as InstancePlayer;
        }

        public InstanceUnit AddUnit(UnitInfo info, string name, byte force, int level, float x, float y, float direction, InstanceUnit summoner)
        {
            AddUnitEvent e;
            return AddUnit(info, name, force, level, x, y, direction, out e, summoner);
        }

        public InstanceUnit getUnit(long id) { return Units.Find(u => u.ID == id); }

        /// <summary>Adds a unit made from a template; with a summoner, a summoned unit of the summoner's side.</summary>
        public InstanceUnit AddUnit(UnitInfo info, string name, byte force, int level, float x, float y, float direction,
            out AddUnitEvent e, InstanceUnit summoner = null)
        {
            InstanceUnit u = summoner != null
                ? new XmdsInstanceSummonUnit(this, mNextID++, name, force, level, info.MaxHP, summoner, info.LifeTimeMS)
                : new XmdsInstanceMonster(this, mNextID++, name, force, level, info.MaxHP, 0) { MonsterID = info.TemplateID };
            if (summoner != null) summoner.Virtual.AddSummonUnitList(u.Virtual);
            u.X = x; u.Y = y; u.Direction = direction;
            Units.Add(u);
            e = new AddUnitEvent();
            e.Sync.Name = name;
            Log(string.Format("{0} appears at ({1:0.#}, {2:0.#})", name, x, y));
            return u;
        }

        /// <summary>A spell reaches the unit it is aimed at (or the nearest enemy of the launcher around the point).</summary>
        public void unitLaunchSpell(CommonAI.Zone.Helper.XmdsSkillType type, InstanceUnit launcher, LaunchSpell spell, float x, float y,
            uint targetID = 0, object data = null, int a = -1, int b = 0, int c = 0)
        {
            var template = launcher.Virtual.TrySendSpell(spell.SpellID);
            if (template == null)
            {
                Log("no spell " + spell.SpellID);
                return;
            }
            var target = targetID != 0 ? getUnit(targetID)
                : Units.Find(u => u.IsActive && u.Force != launcher.Force && CommonLang.CMath.includeRoundPoint(x, y, 5, u.X, u.Y));
            Log(string.Format("{0} launches spell {1} on {2}", launcher.Name, template.ID, target == null ? "nobody" : target.Name));
            if (target == null) return;
            var source = new AttackSource { FromSkillType = type, FromSpellUnit = new InstanceSpell { Info = template, ChainLevel = spell.ChainLevel } };
            source.Attack.Properties.AttackID = template.ID * 100;
            source.Attack.Properties.DamagePerID = template.Segment;
            var skill = template.SkillID != 0 ? launcher.getSkillState(template.SkillID) : null;
            if (skill != null)
            {
                launcher.Virtual.HitWith(skill, target.Virtual, source);
            }
            else if (template.Damage != 0)
            {
                var result = new XmdsVirtual.AtkResult();
                target.Virtual.TakeDamage(template.Damage, launcher.Virtual, source, ref result, "spell " + template.ID);
            }
            if (template.BuffID != 0)
            {
                target.AddBuff(template.BuffID, launcher);
            }
        }

        public void unitLaunchSpell(InstanceUnit launcher, LaunchSpell spell, float x, float y, uint targetID, object data = null)
        {
            unitLaunchSpell(CommonAI.Zone.Helper.XmdsSkillType.SKILL, launcher, spell, x, y, targetID, data);
        }



        /// <summary>Advances the zone clock: buffs tick and run out, cooldowns and passives count down.</summary>
        public void Update(int intervalMS)
        {
            CommonLang.CUtils.localTimeMS += intervalMS;
            foreach (var u in Units.ToArray())
            {
                u.Update(intervalMS);
            }
        }
    }

    /// <summary>A private view group: its units see only each other.</summary>
    public class ObjectAoiStatus
    {
        public delegate void OnObjectLeaveHandler(ObjectAoiStatus aoi, InstanceZoneObject obj);
        public event OnObjectLeaveHandler OnObjectLeave;

        /// <summary>Whether a unit that dies leaves the group.</summary>
        public bool DeadExit;
        protected readonly List<InstanceUnit> mUnits = new List<InstanceUnit>();

        public IList<InstanceUnit> Units { get { return mUnits; } }

        internal void Add(InstanceUnit unit)
        {
            mUnits.Add(unit);
            InstanceZone.Log(unit.Name + " enters a view group");
        }

        internal void Remove(InstanceUnit unit)
        {
            if (!mUnits.Remove(unit)) return;
            InstanceZone.Log(unit.Name + " leaves its view group");
            OnObjectLeave?.Invoke(this, unit);
        }

        public int GetUnitCountByForce(int force) { return mUnits.FindAll(u => u.Force == force).Count; }

        /// <summary>Everyone goes back into the open zone.</summary>
        public void Cleanup()
        {
            foreach (var u in mUnits.ToArray())
            {
                u.AoiStatus = null;
            }
            mUnits.Clear();
        }
    }

    public class InstancePlayer : InstanceUnit
    {
        public InstancePlayer(InstanceZone zone, uint id, string name, byte force, int level, int maxHP, int maxMP)
            : base(zone, id, name, force, level, maxHP, maxMP)
        {
        }
    }

    public class InstanceZoneObject
    {
        public InstanceZone Parent;
        public Random RandomN { get { return Parent.RandomN; } }
    }

    /// <summary>A spell on its way: the template it was launched from and how far its chain has gone.</summary>
    public class InstanceSpell : InstanceZoneObject
    {
        public SpellTemplate Info;
        public int ChainLevel;
    }

    public class InstanceUnit : InstanceZoneObject
    {
        public delegate void DeadHandler(InstanceUnit unit, InstanceUnit attacker);
        public event DeadHandler OnDead;

        public readonly uint ID;
        public readonly string Name;
        public byte Force;
        public int Level;
        public float X, Y, Direction;
        public int MaxHP, CurrentHP, MaxMP, CurrentMP, MaxSP, CurrentSP;
        public XmdsVirtual Virtual;
        public State CurrentState;
        public bool IsMonster;
        public ObjectAoiStatus AoiStatus;
        public UnitInfo Info = new UnitInfo();

        /// <summary>Puts the unit into a private view group (or, with null, back into the open zone).</summary>
        public void setAoiStatus(ObjectAoiStatus aoi)
        {
            if (AoiStatus == aoi) return;
            var old = AoiStatus;
            AoiStatus = aoi;
            if (old != null) old.Remove(this);
            if (aoi != null) aoi.Add(this);
        }

        public void addBuff(BuffTemplate template, InstanceUnit sender, bool b) { AddBuff(template, sender); }
        public string PlayerUUID { get { return IsMonster ? null : "player-" + ID; } }
        public bool IsDead { get { return CurrentHP <= 0; } }
        public bool IsActive { get { return !IsDead; } }

        private readonly List<SkillState> mSkills = new List<SkillState>();
        private readonly List<BuffState> mBuffs = new List<BuffState>();

        public InstanceUnit(InstanceZone zone, uint id, string name, byte force, int level, int maxHP, int maxMP)
        {
            Parent = zone; ID = id; Name = name; Force = force; Level = level;
            MaxHP = CurrentHP = maxHP;
            MaxMP = CurrentMP = maxMP;
            Virtual = CreateVirtual();
        }

        protected virtual XmdsVirtual CreateVirtual() { return new XmdsVirtual(this); }

        public IList<SkillState> SkillStatus { get { return mSkills; } }
        public IList<BuffState> Buffs { get { return mBuffs; } }

        public void AddHP(int hp, InstanceUnit attacker, bool b, object source = null) { AddHP(hp, attacker); }

        public void AddHP(int hp, InstanceUnit attacker = null)
        {
            if (IsDead) return;
            CurrentHP = Math.Max(0, Math.Min(MaxHP, CurrentHP + hp));
            if (IsDead) kill(attacker);
        }

        /// <summary>MP taken (below zero) by another unit, as its reduce-MP handlers say.</summary>
        public void AddMP(int mp, InstanceUnit sender)
        {
            AddMP(mp < 0 && sender != null ? -sender.Virtual.ReduceOtherMP(-mp, this, null) : mp);
        }

        public void AddMP(int mp)
        {
            CurrentMP = Math.Max(0, Math.Min(MaxMP, CurrentMP + mp));
        }

        public void kill(InstanceUnit attacker = null, bool b = false, object o = null)
        {
            CurrentHP = 0;
            InstanceZone.Log(Name + " dies");
            if (AoiStatus != null && AoiStatus.DeadExit) setAoiStatus(null);
            foreach (var state in mBuffs.ToArray())
            {
                RemoveBuff(state);
            }
            OnDead?.Invoke(this, attacker);
        }

        public void startIdle() { CurrentState = null; }

        /// <summary>Brings a dead unit back with full HP.</summary>
        public void startRebirth()
        {
            if (!IsDead) return;
            CurrentHP = MaxHP;
            InstanceZone.Log(Name + " is reborn");
        }

        public void changeState(State state, bool force = false) { CurrentState = state; }

        /// <summary>Launches one of its skills: on the unit the param names, else the one it hates most, else the nearest enemy.</summary>
        public bool launchSkill(int skillID, LaunchSkillParam param)
        {
            var target = param != null && param.TargetUnitID != 0 ? Parent.getUnit(param.TargetUnitID) : null;
            target = target ?? Virtual.mHateSystem.GetHated(false)
                ?? Parent.Units.Find(u => u.IsActive && u.Force != Force);
            return target != null && Virtual.LaunchSkill(skillID, target.Virtual);
        }

        public void queueEvent(object evt, bool b = false) { InstanceZone.Log(Name + " event " + evt); }

        #region skills

        public SkillState AddSkillState(SkillTemplate t, UnitSkill script)
        {
            var ss = new SkillState { Data = t, Script = script };
            mSkills.Add(ss);
            return ss;
        }

        /// <summary>Removes harmful (or beneficial) buffs, at most count of them (0: all); returns how many.</summary>
        public int RemoveBuffs(int count, bool harmful)
        {
            int n = 0;
            foreach (var b in mBuffs.ToArray())
            {
                if (b.Data.IsHarmful != harmful || (count > 0 && n >= count)) continue;
                RemoveBuff(b);
                n++;
            }
            return n;
        }

        public SkillState getSkillState(int skillID) { return mSkills.Find(s => s.ID == skillID); }

        public void SetSkillActive(int skillID, bool active, bool b = false)
        {
            var ss = getSkillState(skillID);
            if (ss != null) ss.IsActive = active;
        }

        public void SetSkillActive(int skillID, CommonAI.Zone.Helper.SkillActiveState state)
        {
            SetSkillActive(skillID, state != CommonAI.Zone.Helper.SkillActiveState.ASS_IDLE);
        }

        public byte ActionSubState;

        public void SetActionSubState(byte state) { ActionSubState = state; }

        public void DecreaseSkillCD(int skillID, int timeMS)
        {
            var ss = getSkillState(skillID);
            if (ss != null) ss.CDPassMS = Math.Max(0, ss.CDPassMS - timeMS);
        }

        public void ClearSkillCD(int skillID)
        {
            var ss = getSkillState(skillID);
            if (ss != null) ss.CDPassMS = 0;
        }

        /// <summary>A stunned or silenced unit can launch no skill.</summary>
        public bool IsControlled
        {
            get { return mBuffs.Exists(b => b.Data.MakeStun || b.Data.IsSilent); }
        }

        #endregion

        #region buffs

        public BuffState GetBuffByID(int buffID) { return mBuffs.Find(b => b.ID == buffID); }

        public BuffState GetBuffByIDAndSender(int buffID, uint senderID)
        {
            return mBuffs.Find(b => b.ID == buffID && b.Sender.ID == senderID);
        }

        /// <summary>Adds a buff the sender registered (or the table's); extData starts its BuffExtData.</summary>
        public BuffState AddBuff(int buffID, InstanceUnit sender = null, int a = 0, bool b = false, bool c = false,
            bool d = false, int extData = 0, int layers = 0)
        {
            sender = sender ?? this;
            var template = sender.Virtual.GetRegistBuff(buffID) ?? XmdsBattleSkill.GetBuffTemplate(buffID, false);
            if (template == null) return null;
            var state = AddBuff(template, sender, Math.Max(0, layers - 1));
            if (state != null && extData != 0 && state.BuffExtData == 0) state.BuffExtData = extData;
            return state;
        }

        public BuffState AddBuff(BuffTemplate template, InstanceUnit sender, int a, bool b, bool c, int d, bool e, bool f, int g)
        {
            return AddBuff(template, sender);
        }

        public BuffState AddBuff(int buffID, InstanceUnit sender, int a, bool b, bool c, int d, bool e, bool f, int g)
        {
            return AddBuff(buffID, sender);
        }

        public BuffState AddBuff(BuffTemplate template, InstanceUnit sender, int overlay = 0)
        {
            if (IsDead) return null;
            if (!Virtual.TryAddBuff(ref template, sender.Virtual)) return null;
            int topOverlay = Math.Max(1, template.MaxOverlay) - 1;
            var old = GetBuffByID(template.ID);
            if (old != null)
            {
                // an overlay buff stacks one more overlay up to MaxOverlay; either way the life time starts again
                if (template.IsOverlay)
                {
                    old.OverlayLevel = (byte)Math.Min(topOverlay, old.OverlayLevel + 1 + overlay);
                }
                old.PassTimeMS = 0;
                InstanceZone.Log(string.Format("{0} buff {1} overlay {2}", Name, template.ID, old.OverlayLevel + 1));
                return old;
            }
            var state = new BuffState(this, template, sender, Math.Min(topOverlay, overlay));
            mBuffs.Add(state);
            InstanceZone.Log(string.Format("{0} buff {1} begins ({2} ms)", Name, template.ID, template.LifeTimeMS));
            foreach (var ub in state.Scripts)
            {
                ub.BuffBegin(Virtual, sender.Virtual, state);
            }
            if (template.FirstTimeEnable)
            {
                state.Hit();
            }
            return state;
        }

        public void removeBuff(int buffID, string reason = null)
        {
            var state = GetBuffByID(buffID);
            if (state != null) RemoveBuff(state);
        }

        public void RemoveBuff(BuffState state)
        {
            if (!mBuffs.Remove(state)) return;
            foreach (var ub in state.Scripts)
            {
                ub.BuffEnd(Virtual, state, false);
            }
            InstanceZone.Log(string.Format("{0} buff {1} ends", Name, state.ID));
        }

        #endregion

        public virtual void Update(int intervalMS)
        {
            foreach (var ss in mSkills)
            {
                ss.CDPassMS += intervalMS;
            }
            foreach (var b in mBuffs.ToArray())
            {
                b.Update(intervalMS);
            }
            Virtual.Update(intervalMS);
        }

        public class State
        {
            public readonly InstanceUnit Unit;
            public State(InstanceUnit unit) { Unit = unit; }
        }

        public class StateChaos : State
        {
            public readonly int TimeMS;
            public StateChaos(InstanceUnit unit, int timeMS) : base(unit) { TimeMS = timeMS; }
        }

        public class StateSkill : State
        {
            public readonly SkillState Skill;
            public StateSkill(InstanceUnit unit, SkillState skill) : base(unit) { Skill = skill; }
            public SkillTemplate SkillData { get { return Skill.Data; } }
            public bool IsBlocked;

            /// <summary>Breaks off the launch.</summary>
            public void block() { IsBlocked = true; }
        }

        public class SkillState
        {
            public SkillTemplate Data;
            public UnitSkill Script;
            public bool IsActive = true;
            public int CDPassMS = int.MaxValue / 2;
            public int DecreaseTotalTimeMS;
            public int ID { get { return Data.ID; } }
            public bool IsCD { get { return CDPassMS < Data.CoolDownMS - DecreaseTotalTimeMS; } }
            public CommonAI.Zone.Helper.XmdsSkillType GetSkillType() { return Data.Properties.SkillType; }
            public int GetDecreaseTotalTimeMS() { return DecreaseTotalTimeMS; }
            public void SetDecreaseTotalTimeMS(int timeMS) { DecreaseTotalTimeMS = timeMS; }
        }

        public class LaunchSkillParam
        {
            public long TargetUnitID;
        }

        public class BuffState
        {
            public readonly InstanceUnit Owner;
            public readonly BuffTemplate Data;
            public readonly InstanceUnit Sender;
            public readonly List<UnitBuff> Scripts = new List<UnitBuff>();
            public byte OverlayLevel;
            public int PassTimeMS;
            public int BuffExtData;
            public object Tag;
            private int mHitPassMS;

            public BuffState(InstanceUnit owner, BuffTemplate data, InstanceUnit sender, int overlay)
            {
                Owner = owner; Data = data; Sender = sender; OverlayLevel = (byte)overlay;
                foreach (var ub in data.UnitBuffs)
                {
                    Scripts.Add(ub.CloneForState());
                }
                Tag = new List<XmdsBuffVirtual>(Scripts);
            }

            public int ID { get { return Data.ID; } }
            public int LifeTimeMS { get { return Data.LifeTimeMS; } }

            public void SetLayerLevel(byte level) { OverlayLevel = level; }

            /// <summary>One tick: each script's BuffHit; what it returns hurts (or, below zero, heals) the owner.</summary>
            public void Hit()
            {
                var source = new AttackSource { FromBuff = Data };
                foreach (var ub in Scripts.ToArray())
                {
                    var result = new XmdsVirtual.AtkResult();
                    int damage = ub.BuffHit(Owner.Virtual, Sender.Virtual, source, ref result);
                    if (damage != 0 && Owner.Buffs.Contains(this))
                    {
                        Owner.Virtual.TakeDamage(damage, Sender.Virtual, source, ref result, "buff " + ID);
                    }
                }
            }

            public void Update(int intervalMS)
            {
                PassTimeMS += intervalMS;
                mHitPassMS += intervalMS;
                foreach (var ub in Scripts.ToArray())
                {
                    ub.BuffUpdate(Owner.Virtual, this);
                }
                // ticks due within this interval, but none after the life time
                while (Data.HitIntervalMS > 0 && mHitPassMS >= Data.HitIntervalMS && Owner.Buffs.Contains(this)
                    && PassTimeMS - mHitPassMS + Data.HitIntervalMS <= Data.LifeTimeMS)
                {
                    mHitPassMS -= Data.HitIntervalMS;
                    Hit();
                }
                if (PassTimeMS >= Data.LifeTimeMS)
                {
                    Owner.RemoveBuff(this);
                }
            }
        }
    }
}
