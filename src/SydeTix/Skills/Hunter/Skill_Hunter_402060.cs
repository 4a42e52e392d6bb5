/*
 * Defines a skill that deals no formula damage and removes a buff from its caster when its launch
 * finishes. OnInit registers OnLaunchSkillOver, which acts only when the finished skill matches
 * SkillID and passes the energy cost through unchanged. OnSkillAutoLaunchTest lets the skill
 * auto-launch only while the launcher's ContainBuff(true) check succeeds.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS;
using XmdsCommonServer.XLS.Data;
using SydeTix.Plugin.Buffs;

namespace SydeTix.Plugin.Skills.Hunter
{
    public class Hunter_402060 : XmdsSkillBase
    {
        public new static int ID = 402060;
        public static XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // Turns off the damage formula for every hit of this skill.
            param.UseFormulaType = BattleParams.FormulaType.None;
        }

        protected override void OnInit(GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref SkillTemplate template)
        {
            unit.RegistLaunchSkillOver(OnLaunchSkillOver, info, false);

            base.OnInit(info, unit, ref template);
        }

        protected virtual int OnLaunchSkillOver(int costEnergy,
        XmdsCommonServer.Plugin.XmdsVirtual attacker,
                                                InstanceUnit.SkillState state)
        {
            // Uses the virtual SkillID, so a subclass matches its own ID.
            if (state.Data.ID == this.SkillID)
            {
                attacker.RemoveBuff(0,true);
            }
            // Returning costEnergy unchanged keeps the launch cost as it was passed in.
            return costEnergy;
        }

        protected override void OnInitSkillParam()
        {
            var data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            {
                InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.THREATE_VALUE);
            }
        }

        protected override bool OnSkillAutoLaunchTest(InstanceUnit.SkillState ss,
                                                     XmdsCommonServer.Plugin.XmdsVirtual launcher)
        {
            return launcher.ContainBuff(true);
        }
    }
}
