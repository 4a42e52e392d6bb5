// Stand-in for the XMDS game server (XmdsCommonServer): the script bases that the server calls into.
using System;
using CommonAI.Zone;
using CommonAI.Zone.Formula;
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;

namespace XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills
{
    public enum AbstractSkillType { INTERVAL, TRIGGERING, RELEASEDONESPELL, PARAM }

    /// <summary>What active and passive skill scripts share.</summary>
    public abstract class AbstractSkill
    {
        /// <summary>A value the skill reports to the server (interval, whether it triggers, ...).</summary>
        public virtual int GetSkillValue(AbstractSkillType type) { return 0; }

        /// <summary>Another skill (skillID) that changed this one is gone.</summary>
        public virtual void DoSkillDispose(int skillID) { }
    }

    /// <summary>An active skill script; the server keeps one instance per unit that has the skill.</summary>
    public abstract class UnitSkill : AbstractSkill
    {
        public virtual int SkillID { get { return -1; } }

        /// <summary>Once per script type, when the registry loads it: reads the skill table.</summary>
        public void InitSkillParam() { OnInitSkillParam(); }

        /// <summary>When a unit gets the skill.</summary>
        public SkillTemplate Init(GameSkill info, XmdsVirtual unit)
        {
            OnRegistEvent();
            OnBaseDataInit();
            var template = new SkillTemplate { ID = SkillID, Name = GetType().Name };
            OnBaseInit(info, unit, ref template);
            return template;
        }

        /// <summary>When all of the unit's skills are initialised.</summary>
        public virtual void InitOver(XmdsVirtual unit)
        {
            OnInitOVer(unit);
            OnInitOver(unit, unit.SkillHelper.GetGameSkill(SkillID));
        }

        /// <summary>When the unit's skill data (e.g. its level) changes.</summary>
        public void SkillDataChange(GameSkill gs, XmdsVirtual unit, ref InstanceUnit.SkillState skill)
        {
            OnSkillDataChange(gs, unit, ref skill);
            OnSkillDataChange(gs, unit);
        }

        protected virtual void OnInitOVer(XmdsVirtual unit) { }
        protected virtual void OnInitOver(XmdsVirtual unit, GameSkill info) { }
        protected virtual void OnSkillDataChange(GameSkill gs, XmdsVirtual unit, ref InstanceUnit.SkillState skill) { }
        protected virtual void OnSkillDataChange(GameSkill gs, XmdsVirtual unit) { }

        /// <summary>The server's log for skill scripts.</summary>
        public static readonly CommonLang.Log.Logger log = new CommonLang.Log.Logger("UnitSkill");

        public int CallDamageProcess(XmdsVirtual attacker, XmdsVirtual hitter, AttackSource source, GameSkill gs, ref XmdsVirtual.AtkResult result)
        {
            return OnCallDamageProcess(attacker, hitter, source, gs, ref result);
        }

        public bool LaunchSkillEvent(ref InstanceUnit.SkillState skill, XmdsVirtual launcher, ref InstanceUnit.LaunchSkillParam param)
        {
            return OnUnitLaunchSkillEvent(ref skill, launcher, ref param);
        }

        public int LaunchSkillOver(int costEnergy, XmdsVirtual attacker, InstanceUnit.SkillState state)
        {
            return OnUnitLaunchSkillOver(costEnergy, attacker, state);
        }

        public virtual bool SkillAutoLaunchTest(InstanceUnit.SkillState ss, XmdsVirtual launcher) { return true; }

        protected virtual void OnInitSkillParam() { }
        protected virtual void OnRegistEvent() { }
        protected virtual void OnBaseDataInit() { }
        protected virtual void OnBaseInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template) { }

        protected virtual int OnCallDamageProcess(XmdsVirtual attacker, XmdsVirtual hitter, AttackSource source, GameSkill gs,
            ref XmdsVirtual.AtkResult result)
        {
            return 0;
        }

        protected virtual bool OnUnitLaunchSkillEvent(ref InstanceUnit.SkillState skill, XmdsVirtual launcher,
            ref InstanceUnit.LaunchSkillParam param)
        {
            return true;
        }

        protected virtual int OnUnitLaunchSkillOver(int costEnergy, XmdsVirtual attacker, InstanceUnit.SkillState state)
        {
            return costEnergy;
        }

        protected void LogError(string msg) { XmdsBattleHelper.LogError(msg); }

        /// <summary>Moves pos by distance along the direction (radians).</summary>
        protected static void MoveLinear(InstanceUnit unit, ref CommonLang.Vector.Vector2 pos, float distance, float direction)
        {
            pos.X += (float)Math.Cos(direction) * distance;
            pos.Y += (float)Math.Sin(direction) * distance;
        }
    }

    /// <summary>A passive skill script; the server keeps one instance per unit and updates it with the zone clock.</summary>
    public abstract class UnitPassiveSkill : AbstractSkill
    {
        public virtual int SkillID { get { return -1; } }

        public void InitSkillParam() { OnInitSkillParam(); }

        /// <summary>When a unit gets the passive, then when all its skills are initialised.</summary>
        public void Init(GameSkill info, XmdsVirtual owner) { OnInit(info, owner); }

        public void InitOver(XmdsVirtual owner, GameSkill info) { OnInitOver(owner, info); }

        public void SkillDataChange(GameSkill gs, XmdsVirtual owner) { OnSkillDataChange(gs, owner); }

        public void Update(int intervalMS) { OnUpdate(intervalMS); }

        /// <summary>When the unit loses the passive.</summary>
        public void Dispose(XmdsVirtual owner) { OnDispose(owner); }

        protected virtual void OnInitSkillParam() { }
        protected virtual void OnInit(GameSkill info, XmdsVirtual owner) { }
        protected virtual void OnInitOver(XmdsVirtual owner, GameSkill info) { }
        protected virtual void OnSkillDataChange(GameSkill gs, XmdsVirtual owner) { }
        protected virtual void OnUpdate(int intervalMS) { }
        protected virtual void OnDispose(XmdsVirtual owner) { }

        public virtual int GetCDPassTime() { return 0; }
        public virtual int GetCDTotalTime() { return 0; }
        public virtual void SetCDPassTime(int timeMS) { }
        public virtual void SetDecreaseTotalTimeMS(int timeMS) { }
        public virtual int GetDecreaseTotalTimeMS() { return 0; }
    }

    /// <summary>What a buff state holds for each of its buff scripts (its Tag lists them).</summary>
    public class XmdsBuffVirtual
    {
    }

    /// <summary>A buff script bound to a buff template; each buff state on a unit runs its own copy.</summary>
    public class UnitBuff : XmdsBuffVirtual
    {
        protected bool mInvalid;
        public int BindBuffID;

        public virtual int GetAbilityID() { return 0; }

        public virtual void BuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state) { }
        public virtual void BuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state) { }

        /// <summary>What the server calls when the buff ends; replace is set when a new buff takes its place.</summary>
        public virtual void BuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state, bool replace) { BuffEnd(hitter, state); }
        public virtual void BuffUpdate(XmdsVirtual unit, InstanceUnit.BuffState state) { }

        /// <summary>One tick of the buff; what it returns hurts (or, below zero, heals) the unit.</summary>
        public virtual int BuffHit(XmdsVirtual hitter, XmdsVirtual attacker, AttackSource source, ref XmdsVirtual.AtkResult result)
        {
            return 0;
        }

        protected virtual void OnBindTemplate(ref BuffTemplate buffTemplate) { }

        /// <summary>Binds this script to the template: its flags are set and a copy of it is kept in the template.</summary>
        public void OverrideTemplate(ref BuffTemplate buffTemplate)
        {
            OnBindTemplate(ref buffTemplate);
            BindBuffID = buffTemplate.ID;
            var keep = (UnitBuff)Activator.CreateInstance(GetType(), true);
            CopyTo(keep);
            buffTemplate.UnitBuffs.Add(keep);
        }

        public virtual void CopyTo(UnitBuff other) { other.BindBuffID = BindBuffID; }

        public bool IsInvaild() { return mInvalid; }

        public void Dispose() { OnDispose(); }

        protected virtual void OnDispose() { }

        internal UnitBuff CloneForState() { return (UnitBuff)MemberwiseClone(); }
    }

    /// <summary>A battle function event that a scene triggers on a unit.</summary>
    public abstract class BattleFunctionEvent
    {
        public virtual int GetEventID() { return -1; }
        public virtual void Init() { }
        public virtual void TriggerEvent(XmdsVirtual target, object data) { }
        public virtual object CreateParams() { return null; }

        /// <summary>Set when Init failed.</summary>
        public string InitError;

        protected void LogError(object msg)
        {
            InitError = "event " + GetEventID() + " init failed" + (msg == null ? "" : ": " + msg);
            XmdsBattleHelper.LogError(InitError);
        }
    }
}
