// Stand-in for the XMDS game server (XmdsCommonServer): the handlers a unit calls when it attacks, is hit, gets a buff or launches a skill.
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
    /// <summary>A handler of the hits a unit takes (or, registered as hit-other, deals): returns the damage to go on with.</summary>
    public delegate float IOnHit(float damage, XmdsVirtual hitted, XmdsVirtual attacker, AttackSource source, GameSkill skill,
        ref XmdsVirtual.AtkResult result);

    /// <summary>Called when a skill launch ends; returns the MP the launch costs.</summary>
    public delegate int ILaunchSkillOver(int costEnergy, XmdsVirtual attacker, InstanceUnit.SkillState state);

    /// <summary>Called before a skill launches; false refuses the launch.</summary>
    public delegate bool ITryLaunchSkillEvent(ref InstanceUnit.SkillState skill, XmdsVirtual launcher, ref InstanceUnit.LaunchSkillParam param);

    /// <summary>Called when the unit leaves the state of launching a skill.</summary>
    public delegate void IStateSkillEnd(XmdsVirtual owner, InstanceUnit.StateSkill state, GameSkill gs);

    public partial class XmdsVirtual
    {
        public delegate float OnHitOtherHandler(float damage, XmdsVirtual hitted, XmdsVirtual attacker, AttackSource source,
            ref AtkResult result, DamageType damageType, GameSkill skill, ref bool isEndDispatch);
        public delegate bool TryAddBuffHandler(ref BuffTemplate buff, XmdsVirtual attacker, XmdsVirtual hitter);
        public delegate bool TryAddBuffSkillHandler(ref BuffTemplate buff, XmdsVirtual attacker, XmdsVirtual hitter, GameSkill skill);
        public delegate int LaunchSkillOverInfoHandler(GameSkill info, XmdsVirtual attacker, InstanceUnit.SkillState state);
        public delegate XmdsVirtual GetAtkTargetHandler(XmdsVirtual target, GameSkill gs);
        public delegate int CalThreatValueHandler(XmdsVirtual attacker, XmdsVirtual hitter, AttackSource source, GameSkill gs, ref AtkResult result);
        public delegate bool ReduceMPHandler(int mp, InstanceUnit sender, InstanceUnit hitter, out int finalMP, AttackSource source);
        public delegate void TrySendSpellHandler(ref SpellTemplate spell, XmdsVirtual launcher);
        public delegate void GetSkillDamageInfoHandler(XmdsVirtual attacker, XmdsVirtual hitter, ref AttackSource source, GameSkill gs);

        /// <summary>Handlers by registration id; the id is what Unregist takes.</summary>
        private class Handlers<T>
        {
            public readonly SortedDictionary<int, KeyValuePair<T, GameSkill>> Items = new SortedDictionary<int, KeyValuePair<T, GameSkill>>();

            public int Add(T handler, GameSkill gs)
            {
                int id = ++sNextID;
                Items[id] = new KeyValuePair<T, GameSkill>(handler, gs);
                return id;
            }

            public void Remove(int id) { Items.Remove(id); }

            public List<KeyValuePair<T, GameSkill>> Snapshot() { return new List<KeyValuePair<T, GameSkill>>(Items.Values); }
        }

        private static int sNextID;
        private readonly Handlers<IOnHit> mOnHitDamage = new Handlers<IOnHit>();
        private readonly Handlers<OnHitOtherHandler> mOnHitOther = new Handlers<OnHitOtherHandler>();
        private readonly Handlers<TryAddBuffHandler> mTryAddBuff = new Handlers<TryAddBuffHandler>();
        private readonly Handlers<ILaunchSkillOver> mLaunchSkillOver = new Handlers<ILaunchSkillOver>();
        private readonly Handlers<ITryLaunchSkillEvent> mTryLaunchSkill = new Handlers<ITryLaunchSkillEvent>();
        private readonly Handlers<GetAtkTargetHandler> mGetAtkTarget = new Handlers<GetAtkTargetHandler>();
        private readonly Handlers<IStateSkillEnd> mStateSkillEnd = new Handlers<IStateSkillEnd>();
        private readonly Handlers<CalThreatValueHandler> mCalThreatValue = new Handlers<CalThreatValueHandler>();
        private readonly Handlers<ReduceMPHandler> mReduceMP = new Handlers<ReduceMPHandler>();
        private readonly Handlers<TrySendSpellHandler> mTrySendSpell = new Handlers<TrySendSpellHandler>();
        private readonly Dictionary<int, SpellTemplate> mSendSpells = new Dictionary<int, SpellTemplate>();
        private readonly Handlers<GetSkillDamageInfoHandler> mGetSkillDamageInfo = new Handlers<GetSkillDamageInfoHandler>();

        public int RegistOnHitDamage(IOnHit h, GameSkill gs = null, bool b = false) { return mOnHitDamage.Add(h, gs); }
        public int RegistOnHitDamage(OnHitOtherHandler h, GameSkill gs = null, bool b = false)
        {
            return RegistOnHitDamage((float d, XmdsVirtual hitted, XmdsVirtual a, AttackSource s, GameSkill sk, ref AtkResult r) =>
            {
                bool end = false;
                return h(d, hitted, a, s, ref r, DamageType.Damage, sk, ref end);
            }, gs, b);
        }
        public void UnRegistOnHitDamage(int id) { mOnHitDamage.Remove(id); }
        public int RegistOnHitOther(OnHitOtherHandler h, GameSkill gs = null, bool b = false) { return mOnHitOther.Add(h, gs); }
        public int RegistOnHitOther(IOnHit h, GameSkill gs = null, bool b = false)
        {
            return RegistOnHitOther((float d, XmdsVirtual hitted, XmdsVirtual a, AttackSource s, ref AtkResult r, DamageType t,
                GameSkill sk, ref bool end) => h(d, hitted, a, s, sk, ref r), gs, b);
        }
        public void UnRegistOnHitOther(int id) { mOnHitOther.Remove(id); }
        public int RegistTryAddBuffEvent(TryAddBuffHandler h, GameSkill gs = null, bool b = false) { return mTryAddBuff.Add(h, gs); }
        public int RegistTryAddBuffEvent(TryAddBuffSkillHandler h, GameSkill gs = null, bool b = false)
        {
            return RegistTryAddBuffEvent((ref BuffTemplate t, XmdsVirtual a, XmdsVirtual hitter) => h(ref t, a, hitter, gs), gs, b);
        }
        public void UnRegistTryAddBuffEvent(int id) { mTryAddBuff.Remove(id); }
        public int RegistLaunchSkillOver(ILaunchSkillOver h, GameSkill gs = null, bool b = false) { return mLaunchSkillOver.Add(h, gs); }
        public int RegistLaunchSkillOver(LaunchSkillOverInfoHandler h, GameSkill gs = null, bool b = false)
        {
            return RegistLaunchSkillOver((int cost, XmdsVirtual a, InstanceUnit.SkillState s) =>
            {
                h(SkillHelper.GetGameSkill(s.ID), a, s);
                return cost;
            }, gs, b);
        }
        public void UnRegistLaunchSkillOver(int id) { mLaunchSkillOver.Remove(id); }
        public int RegistTryLaunchSkillEvent(ITryLaunchSkillEvent h, GameSkill gs = null, bool b = false) { return mTryLaunchSkill.Add(h, gs); }
        public int RegistGetAtkTarget(GetAtkTargetHandler h, GameSkill gs = null, bool b = false) { return mGetAtkTarget.Add(h, gs); }
        public void UnRegistGetAtkTarget(int id) { mGetAtkTarget.Remove(id); }
        public int RegistStateSkillEndEvent(IStateSkillEnd h, GameSkill gs = null, bool b = false) { return mStateSkillEnd.Add(h, gs); }
        public int RegistGetSkillDamageInfo(GetSkillDamageInfoHandler h, GameSkill gs = null, bool b = false) { return mGetSkillDamageInfo.Add(h, gs); }
        public void UnRegistGetSkillDamageInfo(int id) { mGetSkillDamageInfo.Remove(id); }

        public int RegistCalThreatValue(CalThreatValueHandler h, GameSkill gs = null, bool b = false) { return mCalThreatValue.Add(h, gs); }
        public void UnRegistCalThreatValue(int id) { mCalThreatValue.Remove(id); }
        public int RegistReduceMPEvent(ReduceMPHandler h, GameSkill gs = null, bool b = false) { return mReduceMP.Add(h, gs); }

        /// <summary>This unit takes mp from hitter: its reduce-MP handlers may change how much.</summary>
        public int ReduceOtherMP(int mp, InstanceUnit hitter, AttackSource source)
        {
            foreach (var h in mReduceMP.Snapshot())
            {
                int final;
                if (h.Key(mp, mUnit, hitter, out final, source)) mp = final;
            }
            return mp;
        }

        public int RegistTrySendSpellEvent(TrySendSpellHandler h, GameSkill gs = null, bool b = false) { return mTrySendSpell.Add(h, gs); }

        /// <summary>A spell template the unit's skills launch; handlers may change the copy that is launched.</summary>
        public void RegistSendSpell(SpellTemplate spell)
        {
            if (spell != null) mSendSpells[spell.ID] = spell;
        }

        /// <summary>The spell the unit sends: its registered template (or the table's), as the try-send handlers change it.</summary>
        public SpellTemplate TrySendSpell(int spellID)
        {
            SpellTemplate t;
            if (!mSendSpells.TryGetValue(spellID, out t)) t = XmdsBattleSkill.GetSpellTemplate(spellID);
            if (t == null) return null;
            t = t.Clone();
            foreach (var h in mTrySendSpell.Snapshot()) h.Key(ref t, this);
            return t;
        }

        /// <summary>A buff is about to be added to this unit: any handler may refuse it.</summary>
        public bool TryAddBuff(ref BuffTemplate template, XmdsVirtual sender)
        {
            foreach (var h in mTryAddBuff.Snapshot())
            {
                if (!h.Key(ref template, sender, this)) return false;
            }
            return true;
        }

        /// <summary>
        /// A hit lands: the attacker's hit-other handlers, then the hitter's hit-damage handlers, may change the damage.
        /// </summary>
        public void DispatchHitEvents(ref int damage, XmdsVirtual attacker, XmdsVirtual hitter, AttackSource source, ref AtkResult result)
        {
            float dmg = damage;
            bool end = false;
            foreach (var h in attacker.mOnHitOther.Snapshot())
            {
                dmg = h.Key(dmg, hitter, attacker, source, ref result, DamageType.Damage, h.Value, ref end);
                if (end) break;
            }
            foreach (var h in hitter.mOnHitDamage.Snapshot())
            {
                dmg = h.Key(dmg, hitter, attacker, source, h.Value, ref result);
            }
            damage = (int)dmg;
        }

        /// <summary>Damage (or, below zero, a heal) reaches this unit.</summary>
        public void TakeDamage(int damage, XmdsVirtual attacker, AttackSource source, ref AtkResult result, string what)
        {
            if (damage > 0 && IsInvincible) damage = 0;
            mUnit.AddHP(-damage, attacker?.mUnit);
            if (attacker != null && attacker != this && !IsAllies(attacker))
            {
                CombatState = attacker.CombatState = 1;
                mHateSystem.AddThreat(attacker.mUnit, result.ThreatValue);
            }
            InstanceZone.Log(string.Format("{0} -> {1} {2}: {3} {4} threat {5}, HP {6}/{7}",
                attacker?.mUnit.Name, mUnit.Name, what, StateName(source.OutClientState),
                damage >= 0 ? "damage " + damage : "heal " + (-damage), result.ThreatValue, mUnit.CurrentHP, mUnit.MaxHP));
        }

        private static string StateName(int state) { return state == 1 ? "crit" : state == 2 ? "miss" : "normal"; }

        #region launching skills

        /// <summary>Gives the unit a skill at a level, then tells its script that the unit is ready.</summary>
        public GameSkill LearnSkill(int skillID, int level)
        {
            var gs = new GameSkill { SkillID = skillID, SkillLevel = level, TalentSkillLevel = level };
            SkillHelper.AddActiveSkill(gs);
            var ss = mUnit.getSkillState(skillID);
            if (ss == null) throw new ArgumentException("no skill script " + skillID);
            ss.Script.InitOver(this);
            return gs;
        }

        /// <summary>Launches a skill on a target (or the one the launch handlers name): the launch checks, the hits, then the MP cost and the cooldown.</summary>
        public bool LaunchSkill(int skillID, XmdsVirtual target)
        {
            var ss = mUnit.getSkillState(skillID);
            if (ss == null || mUnit.IsDead) return false;
            if (ss.IsCD || !ss.IsActive || mUnit.IsControlled)
            {
                InstanceZone.Log(mUnit.Name + " cannot launch " + skillID + (ss.IsCD ? " (cooldown)" : " (controlled)"));
                return false;
            }
            var param = new InstanceUnit.LaunchSkillParam { TargetUnitID = target.mUnit.ID };
            foreach (var h in mTryLaunchSkill.Snapshot())
            {
                if (!h.Key(ref ss, this, ref param))
                {
                    InstanceZone.Log(mUnit.Name + " refused to launch " + skillID);
                    return false;
                }
            }
            foreach (var s in mUnit.SkillStatus)
            {
                if (!s.Script.LaunchSkillEvent(ref ss, this, ref param))
                {
                    InstanceZone.Log(mUnit.Name + " refused to launch " + skillID);
                    return false;
                }
            }
            // the unit the handlers chose, when the zone holds it
            var chosen = mUnit.Parent.getUnit(param.TargetUnitID);
            if (chosen != null) target = chosen.Virtual;
            foreach (var h in mGetAtkTarget.Snapshot()) target = h.Key(target, h.Value);
            mUnit.changeState(new InstanceUnit.StateSkill(mUnit, ss));
            // one hit per damage segment of the skill's action
            var data = XmdsDataMgr.GetInstance().GetXmdsSkillData(skillID);
            int segments = data == null ? 1 : data.GetSegments();
            for (int segment = 1; segment <= segments; segment++)
            {
                var source = new AttackSource();
                source.Attack.Properties.DamagePerID = segment;
                HitWith(ss, target, source);
            }
            int cost = 0;
            foreach (var s in mUnit.SkillStatus) cost = s.Script.LaunchSkillOver(cost, this, ss);
            foreach (var h in mLaunchSkillOver.Snapshot()) cost = h.Key(cost, this, ss);
            mUnit.AddMP(-cost);
            ss.CDPassMS = 0;
            var state = mUnit.CurrentState as InstanceUnit.StateSkill;
            mUnit.startIdle();
            foreach (var h in mStateSkillEnd.Snapshot()) h.Key(this, state, h.Value);
            InstanceZone.Log(string.Format("{0} launched {1}, MP -{2} -> {3}/{4}", mUnit.Name, skillID, cost, mUnit.CurrentMP, mUnit.MaxMP));
            return true;
        }

        #endregion

        /// <summary>One hit of a skill (or of a spell the skill launched) on a target.</summary>
        public void HitWith(InstanceUnit.SkillState ss, XmdsVirtual target, AttackSource source)
        {
            var gs = SkillHelper.GetGameSkill(ss.ID);
            source.FromSkill = ss.Data;
            source.FromExpectTarget = IsAllies(target) ? SkillTemplate.CastTarget.Friend : SkillTemplate.CastTarget.Enemy;
            foreach (var h in mGetSkillDamageInfo.Snapshot()) h.Key(this, target, ref source, gs);
            var result = new AtkResult();
            int damage = ss.Script.CallDamageProcess(this, target, source, gs, ref result);
            foreach (var h in mCalThreatValue.Snapshot()) h.Key(this, target, source, gs, ref result);
            result.ThreatValue = result.ThreatValue * (10000 + result.ThreatValueChangePer) / 10000;
            target.TakeDamage(damage, this, source, ref result, "skill " + ss.ID);
        }

        private readonly List<UnitPassiveSkill> mPassives = new List<UnitPassiveSkill>();

        /// <summary>Gives the unit a passive skill at a level: the registry's script is initialised on it.</summary>
        public GameSkill LearnPassiveSkill(int skillID, int level)
        {
            var script = XmdsBattleSkill.CreatePassiveSkill(skillID);
            if (script == null) throw new ArgumentException("no passive skill script " + skillID);
            var gs = new GameSkill { SkillID = skillID, SkillLevel = level, TalentSkillLevel = level };
            SkillHelper.AddActiveSkill(gs);
            script.Init(gs, this);
            script.InitOver(this, gs);
            mPassives.Add(script);
            return gs;
        }

        /// <summary>The zone clock runs the unit's passive skills.</summary>
        public void Update(int intervalMS)
        {
            foreach (var p in mPassives.ToArray()) p.Update(intervalMS);
        }
    }
}
