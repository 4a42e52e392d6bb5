//#########################################################################
// 文件更新说明。
// 文件名称：Monster_6061103.cs
// 更新时间：2014.12.27
//#########################################################################
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using static XmdsCommonServer.Plugin.XmdsVirtual;

namespace SydeTix.Plugin.Skills.Monster {
    /// <summary>
	/// 描述：雾范围爆发瞬间的主动技能
	/// </summary>
    public class Monster_6061103 : XmdsSkillBase {
        /// <summary>
        /// 技能ID
        /// </summary>
        public static int ID = 6061103;
        /// <summary>
        /// 方式
        /// </summary>
        public static AttackType AtkType_1 = AttackType.Physical;
        /// <summary>
        /// 攻守之势（作为乘数底数）
        /// </summary>
        public static XmdsSkillValue DP_1;
        /// <summary>
        /// 攻守之势1级每级增幅(万分比/级）
        /// </summary>
        public static XmdsSkillValue DP_up;
        /// <summary>
        /// 攻守之势（作为加数）
        /// </summary>
        public static XmdsSkillValue DM_1;
        /// <summary>
        /// 目标血量比例阈值(万分比)
        /// </summary>
        public static XmdsSkillValue Buff_Value;
        /// <summary>
        /// 低于阈值时的伤害增幅(万分比)
        /// </summary>
        public static XmdsSkillValue Buff_Value2;
        /// <summary>
        /// 仇恨值
        /// </summary>
        public static XmdsSkillValue ThreatValue;

        /// <summary>
        /// Returns the static ID, which is also the key OnInitSkillParam uses to load this skill's
        /// data.
        /// </summary>
        public override int SkillID {
            get {
                return ID;
            }
        }

        //------------------------------------------
        //一次造成技能伤害时触发———技能伤害倍率 ，PER
        //-------------------------------------------
        protected override void OnSkillDamagePerEvent(BattleParams param) {
            // The base multiplier comes from DP_1 and DP_up at the level of the skill being cast,
            // and is boosted when the target's health is low.
            int skillDamagePer = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            // The target's health ratio is put on the same PERER scale as Buff_Value. The float
            // cast keeps the fraction: 300 of 1000 HP gives 0.3 × PERER.
            float hitConditionsValue = (float)param.Hitter.mUnit.CurrentHP / param.Hitter.mUnit.MaxHP * XmdsDamageCalculator.PERER;
            // The comparison is strict, so a target at exactly the threshold gets the unboosted
            // value. For example, at 0.3 × PERER against a threshold of 0.5 × PERER, the boost
            // applies.
            if (hitConditionsValue < GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Value)) {
                // The multiplier is scaled by one plus Buff_Value2 on the PERER scale, then cast
                // back to int.
                param.SkillDamagePer = (int)(skillDamagePer * (1f + GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Value2) / XmdsDamageCalculator.PERER));
            }
            else {
                param.SkillDamagePer = skillDamagePer;
            }

        }

        //-------------------------------------------
        //一次造成技能伤害时触发———技能伤害加成
        //-------------------------------------------
        protected override void OnskillDamageModifyEvent(BattleParams param) {
            // The flat addend DM_1 gets the same health check and the same Buff_Value2 boost as
            // the multiplier. The ratio is recomputed here rather than shared between the two
            // handlers.
            int skillDamageModify = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            float hitConditionsValue = (float)param.Hitter.mUnit.CurrentHP / param.Hitter.mUnit.MaxHP * XmdsDamageCalculator.PERER;
            if (hitConditionsValue < GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Value)) {
                param.SkillDamageModify = (int)(skillDamageModify * (1f + GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Value2) / XmdsDamageCalculator.PERER));
            }
            else {
                param.SkillDamageModify = skillDamageModify;
            }
        }

        //-----------------------------
        //攻击类型触发
        //-----------------------------
        protected override void OnAttackTypeEvent(BattleParams param) {
            // AtkType_1 starts as Physical but is overwritten from the data in OnInitSkillParam.
            param.AttackType = AtkType_1;
        }
        //------------------------------------------------------------
        //仇恨值
        //------------------------------------------------------------
        protected override void OnThreatValueEvent(BattleParams param) {
            // Threat per hit is ThreatValue at the current level.
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        //------------------------------
        //技能初始化配置文件参数表
        //-------------------------------
        protected override void OnInitSkillParam() {
            // All fields are static and shared by every instance of this skill. Buff_Value holds
            // the health threshold and Buff_Value2 the boost, so both damage handlers depend on
            // this having run.
            XmdsSkillData Data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = Data.GetAtkType();
            InitData(Data, out DP_1, XmdsSkillData.XmdsSkillDataKey.DP_1);
            InitData(Data, out DM_1, XmdsSkillData.XmdsSkillDataKey.DM_1);
            InitData(Data, out DP_up, XmdsSkillData.XmdsSkillDataKey.DP_up);
            InitData(Data, out Buff_Value, XmdsSkillData.XmdsSkillDataKey.Buff_Value);
            InitData(Data, out Buff_Value2, XmdsSkillData.XmdsSkillDataKey.Buff_Value2);
            InitData(Data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }
}
