/*
 * Variant of Hunter_400010 with a second damage segment scaled by the talent level. DamagePerID 1
 * uses the base percent at the skill level. DamagePerID 2 uses DP_2 and DP_2_up from this skill's
 * row at the talent level. Any other segment id leaves SkillDamagePer as it was.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS;
using XmdsCommonServer.XLS.Data;

namespace SydeTix.Plugin.Skills.Hunter
{
    public class Hunter_401010 : Hunter_400010
    {
        public new static int ID = 401010;

        public static XmdsSkillValue DP_2;

        public static XmdsSkillValue DP_2_up;

        /// <summary>
        /// Hides Hunter_400010.ThreatValue, which the base threat handler reads.
        /// </summary>
        public new static XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get { return ID; }
        }
        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(
                param.GameSkill.TalentSkillLevel,
                ThreatValue);
        }

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            if (param.AtkProp.DamagePerID == 1)
            {
                base.OnSkillDamagePerEvent(param);
                return;
            }
            else if (param.AtkProp.DamagePerID == 2)
            {
                var dp = CalDamagePer(DP_2, DP_2_up, param.GameSkill.TalentSkillLevel);
                param.SkillDamagePer = dp;
            }

        }

   

        protected override void OnInitSkillParam()
        {
            // Loads the base statics from row 400010 first, because segment 1 still uses them.
            base.OnInitSkillParam();
            var data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            {

                InitData(data, out DP_2, XmdsSkillData.XmdsSkillDataKey.DP1_VALUE);

                InitData(data, out DP_2_up, XmdsSkillData.XmdsSkillDataKey.DP1_LVL_VALUE);

                InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.THREATE_VALUE);
            }
        }
    }
}
