/*
 * Monster skill 6100101 deals plain damage and applies no buff. The base passes a BattleParams to
 * each override, which sets damage percent, flat modifier, attack type and threat from the static
 * fields that OnInitSkillParam fills from the skill table.
 */
using CommonAI.Zone;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using static XmdsCommonServer.Plugin.XmdsVirtual;
using XmdsCommonServer.XLS.Data;

namespace SydeTix.Plugin.Skills.Monster
{
    public class Monster_6100101 : XmdsSkillBase
    {
        public static int ID = 6100101;
        /// <summary>
        /// Default only; OnInitSkillParam overwrites it with the attack type from the table.
        /// </summary>
        public static AttackType AtkType_1 = AttackType.physics;

        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        /// <summary>
        /// Static, so all instances share these values and each load overwrites them.
        /// </summary>
        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;
        public static XmdsSkillValue DM_1;
        public static XmdsSkillValue ThreatValue;

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // Percent damage combining the DP_1 base, the DP_up growth and the skill level.
            int dp = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = dp;
        }

        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            // Flat damage modifier at this level.
            int dm = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = dm;
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            // Threat produced by the hit at this level.
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        /// <summary>
        /// 初始化技能参数
        /// </summary>
        protected override void OnInitSkillParam()
        {
            XmdsSkillData skillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = skillData.GetAtkType();
            InitData(skillData, out DP_1, XmdsSkillData.XmdsSkillDataKey.DP_1);
            InitData(skillData, out DM_1, XmdsSkillData.XmdsSkillDataKey.DM_1);
            InitData(skillData, out DP_up, XmdsSkillData.XmdsSkillDataKey.DP_Up);
            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }


    }
}
