/*
 * Reuses the 100030 sweep's damage and attack type from row 100030. It adds a hit rate handler and
 * reads its own threat value from row 101080 at TalentSkillLevel.
 */
using SydeTix.Plugin.Skills;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using CommonAI.Zone;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

using XmdsCommonServer.XLS.Data;

namespace SydeTix.Plugin.Skills.Sword
{
    /// <summary>
    /// 必中技
    /// </summary>
    public class Sword_101080 : Sword_100030
    {
        public static int ID = 101080;
        public static XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnRegistEvent()
        {
            // The hit rate handler is registered before the base class registers its own events.
            RegistEvent(EventType.HitRateAdd, OnHitRateAddEvent);
            base.OnRegistEvent();
        }
        /// <summary>
        /// 必中
        /// </summary>
        /// <param name="param"></param>
        void OnHitRateAddEvent(BattleParams param)
        {
            // On every hit rate event for this skill, sets the hit bonus to
            // XmdsDamageCalculator.PERER converted to int.
            param.HitAdd = (int)XmdsDamageCalculator.PERER;
        }
        /// <summary>
        /// 威胁值
        /// </summary>
        /// <param name="param"></param>
        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }

        protected override void OnInitSkillParam()
        {
            base.OnInitSkillParam();
            XmdsSkillData skillPram = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            InitData(skillPram, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.SKILLATTR1);
        }
       
    }
}
