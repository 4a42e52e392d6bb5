/*
 * Extends Hunter_400020 and overrides its threat with a talent-level value read from the data row
 * of skill 401020.
 */
using static CommonAI.Zone.Instance.InstanceUnit;
using XmdsCommon.Plugin;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using CommonAI.Zone.Instance;
using SydeTix.Plugin.Skills;
using SydeTix.Plugin.Skills.Hunter;
namespace SydeTix.Plugin.Skills.Hunter
{
    public class Hunter_401020 : Hunter_400020
    {
        public static int ID = 401020;

        /// <summary>
        ///  仇恨点值
        /// </summary>
        public static XmdsSkillValue ThreatValue;
        public override int SkillID
        {
            get { return ID; }
        }
        protected override void OnThreatValueEvent(BattleParams param)
        {
            // The threat value is picked by the talent level, not the plain skill level.
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }

        protected override void OnInitSkillParam()
        {
            // Base parameters load first, then ThreatValue is filled from this skill's
            // DAMAGECOEFFICIENT column; the static field is shared by every instance.
            base.OnInitSkillParam();
            XmdsSkillData Data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            InitData(Data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.DAMAGECOEFFICIENT);
        }
    }
}
