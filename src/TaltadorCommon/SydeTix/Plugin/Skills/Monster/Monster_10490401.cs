/*
 * Produces the damage figures for a monster skill with no extra effect. OnInitSkillParam loads the
 * table row for ID into static fields. The damage, modifier, attack-type and threat hooks then
 * evaluate those fields at the caster's skill level and write the results into BattleParams. The
 * fields are shared by all instances and stay unset until OnInitSkillParam runs.
 */
using CommonAI.Zone;



using XmdsCommon.Plugin;

using XmdsCommonServer.Plugin;

using XmdsCommonServer.Plugin.XmdsSkillTemplate;

using XmdsCommonServer.XLS.Data;



namespace SydeTix.Plugin.Skills.Monster

{
    public class Monster_10490401 : XmdsSkillBase

    {

        #region Public

        /// <summary>
        /// Serves both as the table key and as the value SkillID reports.
        /// </summary>
        public static int ID = 10490401;

        #endregion



        #region Public Property

        /// <summary>

        /// 1魔法2物理

        /// </summary>

        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.MAGIC;



        /// <summary>

        /// 伤害百分比

        /// </summary>

        public static XmdsSkillValue DP_1;



        /// <summary>

        /// 伤害百分比

        /// </summary>

        public static XmdsSkillValue DP_up;



        /// <summary>

        /// 属性伤害修正值

        /// </summary>

        public static XmdsSkillValue DM_1;

        #region 来自于技能
        /// <summary>
        /// 威胁值系数1
        /// </summary>
        public static XmdsSkillValue ThreatValue;
        #endregion

        #endregion

        public override int SkillID

        {

            get { return ID; }

        }



        #region Protected Function

        /// <summary>

        /// 伤害

        /// </summary>

        /// <param name="param"></param>

        protected override void OnSkillDamagePerEvent(BattleParams param)

        {

            // Combines the base percentage and its per-level growth at the current level into an
            // int percentage.
            int p = this.CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);



            param.SkillDamagePer = p;

        }



        /// <summary>

        /// 攻防公式

        /// </summary>

        /// <param name="param"></param>

        protected override void OnskillDamageModifyEvent(BattleParams param)

        {

            // Evaluates the DM_1 formula column at the current skill level.
            int modify =GetTargetFormulaValue(param.GameSkill.SkillLevel,

                                        DM_1);

            param.SkillDamageModify = modify;

        }



        /// <summary>

        /// 伤害类型

        /// </summary>

        /// <param name="param"></param>

        protected override void OnAttackTypeEvent(BattleParams param)

        {

            param.AttackType = AtkType_1;

        }

        #region 来自于技能
        /// <summary>
        /// 威胁值系数
        /// </summary>
        /// <param name="param"></param>
        protected override void OnThreatValueEvent(BattleParams param)
        {
            // Threat is read from its own formula column, independent of the damage values.
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }
        #endregion

        /// <summary>

        /// 该方法指用于初始化要进行计算的量

        /// </summary>

        protected override void OnInitSkillParam()

        {

            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);



            // Overwrites the MAGIC default, so after initialization the table sets the attack
            // type.
            AtkType_1 = data.GetAtkType();



            // The InitData calls each write a separate static field, so their order here does not
            // affect the values loaded.
            InitData(data, out DP_1, XmdsSkillData.XmdsSkillDataKey.XDSK_AD_1);

            #region 来自于技能
            InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XDSK_TD_Formula1);
            #endregion

            InitData(data, out DM_1, XmdsSkillData.XmdsSkillDataKey.XDSK_DM_Formula1);



            InitData(data, out DP_up, XmdsSkillData.XmdsSkillDataKey.XDSK_AD_2);

        }

        #endregion

    }

}
