/*
 * Extends Magic_300010 as a talent version. Damage percentage and threat come from this skill's
 * own data at the talent skill level. The burn proc, its rate, lifetime and damage remain those of
 * the base data, because base.OnInitSkillParam loads them using Magic_300010's ID.
 */
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommon.Plugin;
using SydeTix.Plugin.Skills;
using SydeTix.Plugin.Buffs;
using XmdsCommonServer.XLS.Data;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommonServer.Plugin;

namespace SydeTix.Plugin.Skills.Magic
{
    public class Magic_301010:Magic_300010
    {

        /// <summary>
        /// This hides the base ID. SkillID returns this value, so the inherited burn code looks up
        /// this skill's level through SkillHelper.
        /// </summary>
        public new static int ID = 301010;
        //伤害
        public static XmdsSkillValue DP_2;
        public static XmdsSkillValue DP_up_2;

        public static XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            int hurtper = CalDamagePer(DP_2, DP_up_2, param.GameSkill.TalentSkillLevel);
            param.SkillDamagePer = hurtper;
        }

        protected override void OnInitSkillParam()
        {
            base.OnInitSkillParam();
            XmdsSkillData mXmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);


            InitData(mXmdsSkillData, out DP_2, XmdsSkillData.XmdsSkillDataKey.DamagePer);
            InitData(mXmdsSkillData, out DP_up_2, XmdsSkillData.XmdsSkillDataKey.DamagePerIncrement);

            InitData(mXmdsSkillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }
}
