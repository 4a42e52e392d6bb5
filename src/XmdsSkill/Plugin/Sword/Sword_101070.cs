/*
 * Extends Sword_100010 with damage and threat read from row 101070. base.OnInitSkillParam still
 * runs first for the inherited values. The skill logic hook is overridden with an empty body, so
 * the base class's logic for that hook does not run here. Damage uses SkillLevel and threat uses
 * TalentSkillLevel.
 */
using XmdsCommonServer.Plugin;
using SydeTix.Plugin.Skills;
using XmdsCommon.Plugin;
using CommonAI.Zone;

using XmdsCommonServer.XLS.Data;

namespace SydeTix.Plugin.Skills.Sword
{
    /// <summary>
    /// 挑衅
    /// </summary>
    public class Sword_101070 : Sword_100010
    {
        public static int ID = 101070;

        public static XmdsSkillValue ThreatValue;

        //技能伤害
        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;

        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // Reads the DP_1 and DP_up declared in this class, which are filled from row 101070.
            int damagePer = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);

            param.SkillDamagePer = damagePer;
        }

        /// <summary>
        /// 威胁值
        /// </summary>
        /// <param name="param"></param>
        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }

        /// <summary>
        /// 技能逻辑
        /// </summary>
        /// <param name="param"></param>
        protected override void OnSkillLogicEvent(BattleParams param)
        {

        }

        //初始化锐度1挑衅
        protected override void OnInitSkillParam()
        {
            base.OnInitSkillParam();
            XmdsSkillData skillPram = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            InitData(skillPram, out DP_1, XmdsSkillData.XmdsSkillDataKey.SKILLATTR6);
            InitData(skillPram, out DP_up, XmdsSkillData.XmdsSkillDataKey.SKILLATTR7);
            // The threat column is read last, after the base class's own init has run.
            InitData(skillPram, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.SKILLATTR1);
        }
    }
}
