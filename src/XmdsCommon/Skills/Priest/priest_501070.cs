/*
 * A variant of Priest_500020 that shortens the cooldown and raises the MP cost, both by
 * level-scaled values from its skill data. The cooldown on the skill state is rewritten once
 * initialisation is over and again whenever the skill data changes, so a level change keeps it
 * current.
 */
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using CommonAI.Zone;
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;


namespace SydeTix.Plugin.Skills.Priest
{
    public class Priest_501070 : Priest_500020
    {
        public static int ID = 501070;

        public override int SkillID
        {
            get { return ID; }
        }

        public static XmdsCommonServer.XLS.Data.XmdsSkillValue TimeValue;

        /// <summary>
        /// Loaded from the BuffValue key but used as the MP cost increase.
        /// </summary>
        public static XmdsCommonServer.XLS.Data.XmdsSkillValue MPCost;



        protected override void OnInitSkillParam()
        {
            // The base parameters are loaded first, then this skill's own values.
            base.OnInitSkillParam();

            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            InitData(data, out TimeValue, XmdsSkillData.XmdsSkillDataKey.TimeValue);
            InitData(data, out MPCost, XmdsSkillData.XmdsSkillDataKey.BuffValue);
        }

        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {

            base.OnInit(info, unit, ref template);
        }

        protected override void OnInitOVer(XmdsCommonServer.Plugin.XmdsVirtual unit)
        {
            XmdsCommon.Plugin.GameSkill info = unit.SkillHelper.GetGameSkill(SkillID);

            InstanceUnit.SkillState state = unit.mUnit.getSkillState(SkillID);

            if (state != null && info != null)
            {
                // Skipped when the unit lacks this game skill or its skill state.
                ChangeSkillCDtime(info, ref state);
            }
            base.OnInitOVer(unit);
         }


        protected override int GetMPCost(int skillid, int skilllv, XmdsCommonServer.Plugin.XmdsVirtual launcher)
        {
            int mpcost=base.GetMPCost(skillid, skilllv, launcher);

            // This percentage is scaled by PERER into a rate. For example, a base cost of 100 with
            // a rate of 0.2 gives 120 after the cast to int.
            int addper=GetTargetFormulaValue(skilllv, MPCost);

            float
                rate
                =
                addper/ XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator.XmdsDamageCalculator.PERER;

            mpcost = (int)(mpcost * (1 + rate));

            return mpcost;
        }


        protected override void OnSkillDataChange(XmdsCommon.Plugin.GameSkill gs, XmdsCommonServer.Plugin.XmdsVirtual unit, ref InstanceUnit.SkillState skill)
        {
            ChangeSkillCDtime(gs, ref skill);
        }


        private void ChangeSkillCDtime(XmdsCommon.Plugin.GameSkill gs ,ref InstanceUnit.SkillState skill)
        {
            int value = GetTargetFormulaValue(gs.TalentSkillLevel, TimeValue);

            // The cooldown is the base from mSkillCD at the skill level minus the TimeValue
            // reduction at the talent level; for example, 10000 minus 2000 gives 8000.
            skill.Data.CoolDownMS= GetTargetFormulaValue(gs.SkillLevel, mSkillCD) - value;
        }
    }
}
