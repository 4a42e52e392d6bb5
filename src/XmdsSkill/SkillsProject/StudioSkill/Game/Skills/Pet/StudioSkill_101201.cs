/*
 * Defines pet skill 101201 as a plain damage skill. OnInitSkillParam loads the damage percent,
 * growth, damage modifier, threat and attack type from the skill table, and the four pipeline
 * handlers copy level-scaled values onto BattleParams. There is no skill logic and no buff, so the
 * outcome of a hit rests on the battle formula reading these values.
 */
using CommonAI.Zone;



using XmdsCommonServer.XLS.Data;

namespace SydeTix.Plugin.Skills.Monster
{
    /// <summary>
    /// 亡者骑士森冷 黑死云吐息
    /// </summary>
    public class Pet_101201 : XmdsSkillBase
    {
        #region 参数(Para)
        /// <summary>
        /// 技能ID
        /// </summary>
        public static int ID = 101201;

        /// <summary>
        /// 物理攻击力
        /// </summary>
        public static XmdsSkillValue DP_1;

        /// <summary>
        /// 物理攻击力+成长值
        /// </summary>
        public static XmdsSkillValue DP_up;

        /// <summary>
        /// 伤害修正值
        /// </summary>
        public static XmdsSkillValue DM_1;

        /// <summary>
        /// 攻击方式参数
        /// </summary>
        public static XmdsCommonServer.Plugin.XmdsVirtual.AttackType AtkType_1 = XmdsCommonServer.Plugin.XmdsVirtual.AttackType.EPhy;

        /// <summary>
        /// 仇恨值
        /// </summary>
        public static XmdsSkillValue ThreatValue;
        #endregion

        #region 实现方法(Function)
        #region 技能ID

        /// <summary>
        /// 技能ID
        /// </summary>
        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        #endregion

        #region 实参赋值管线


        /// <summary>
        /// 处理物理攻击力百分比值
        /// </summary>
        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // DP_1 and DP_up at the caster's skill level give the damage percentage.
            int skillDamagePer = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = skillDamagePer;

        }

        /// <summary>
        /// 处理伤害修正值
        /// </summary>
        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            // Flat damage modifier for the level, kept apart from the percentage.
            int skillDamageModify = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = skillDamageModify;

        }


        /// <summary>
        /// 处理攻击方式
        /// </summary>
        protected override void OnAttackTypeEvent(BattleParams param)
        {
            // Reports the attack type from the table, or EPhy if OnInitSkillParam has not run.
            param.AttackType = AtkType_1;
        }

        /// <summary>
        /// 处理仇恨值
        /// </summary>
        protected override void OnThreatValueEvent(BattleParams param)
        {
            // Threat for this skill level, from the table formula.
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        #endregion

        /// <summary>
        /// 初始化技能参数
        /// </summary>
        protected override void OnInitSkillParam()
        {
            // All values come from the single table row keyed by ID.
            XmdsSkillData skillData = XmdsCommonServer.Plugin.XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            // Must run before OnAttackTypeEvent for the table value to replace the EPhy default.
            AtkType_1 = skillData.GetAtkType();

            InitData(skillData, out DP_1, XmdsSkillData.XmdsSkillDataKey.DP_1);
            // The order of these calls does not matter, since each binds its own static field from
            // its own key.
            InitData(skillData, out DM_1, XmdsSkillData.XmdsSkillDataKey.DM_1);
            InitData(skillData, out DP_up, XmdsSkillData.XmdsSkillDataKey.DP_up);
            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.THreatValue);
        }

        #endregion
    }
}
