/*
 * Raises the MP cost of the Magic_300050 skill by a talent-level percentage and sets talent-level
 * threat; both values are static and loaded from this skill's row after the base parameters.
 */
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using XmdsCommonServer.XLS.Data;
using SydeTix.Plugin.Buffs;
namespace SydeTix.Plugin.Skills.Magic
{
    public class Magic_302050 : Magic_300050
    {
        public static int ID = 302050;

        //MP消耗提升百分比
        public static XmdsSkillValue MPCostUp;

        public static XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get { return ID; }
        }
        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }

        protected override void OnInitSkillParam()
        {
            base.OnInitSkillParam();
            XmdsSkillData Data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            InitData(Data, out MPCostUp, XmdsSkillData.XmdsSkillDataKey.ADDSUCCESSRATE);
            InitData(Data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.DAMAGECOEFFICIENT);
        }

        protected override int GetMPCost(int skillid, int skilllv, XmdsVirtual launcher)
        {
            // The base cost for this skill id and level is the starting point, and the talent
            // bonus is applied on top of it.
            int cost = base.GetMPCost(skillid, skilllv, launcher);
            GameSkill gameSkill = launcher.SkillHelper.GetGameSkill(skillid);
            // If the launcher has no such skill, the base cost is returned unscaled.
            if (gameSkill != null)
            {
                int upValue = GetTargetFormulaValue(gameSkill.TalentSkillLevel, MPCostUp);
                float upRate = upValue / XmdsDamageCalculator.PERER;
                // Scaled and truncated toward zero, e.g. a base of 100 with an upRate of 0.25
                // gives 125.
                cost = (int)(cost * (1.0f + upRate));
            }
            return cost;
        }
    }
}
