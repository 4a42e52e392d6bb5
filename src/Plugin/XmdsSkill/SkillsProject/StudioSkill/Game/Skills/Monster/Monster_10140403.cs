/*
 * Supplies the battle pipeline with three values per cast for skill 10140403: a damage percentage
 * built from DP_1 and DP_up, an attack type, and a threat value, each scaled by the caster's skill
 * level. OnInitSkillParam has to run first, because it fills every static field from the skill
 * data table and replaces the EPhy default attack type. The event handlers only read those fields
 * and write their results onto the shared BattleParams.
 */
using CommonAI.Zone;



using XmdsCommonServer.XLS.Data;

namespace SydeTix.Plugin.Skills.Monster
{
    /// <summary>
    /// 亡者骑士森冷死亡寒流
    /// </summary>
    public class Monster_10140403 : XmdsSkillBase
    {
        /// <summary>
        /// 技能ID
        /// </summary>
        public static int ID = 10140403;

        /// <summary>
        /// 魔化攻
        /// </summary>
        public static XmdsSkillValue DP_1;

        /// <summary>
        /// 魔化攻加成
        /// </summary>
        public static XmdsSkillValue DP_up;

        /// <summary>
        /// 仇恨值
        /// </summary>
        public static XmdsSkillValue ThreatValue;

        /// <summary>
        /// 攻击方式参数
        /// </summary>
        public static XmdsCommonServer.Plugin.XmdsVirtual.AttackType AtkType_1 = XmdsCommonServer.Plugin.XmdsVirtual.AttackType.EPhy;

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

        /// <summary>
        /// 处理魔化攻百分比值
        /// </summary>
        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // CalDamagePer combines the base DP_1 with the growth DP_up at the caster's current
            // skill level. The result is stored on param rather than returned.
            int SkillDamagePer = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = SkillDamagePer;
        }

        /// <summary>
        /// 处理攻击方式
        /// </summary>
        protected override void OnAttackTypeEvent(BattleParams param)
        {
            // Reports whatever OnInitSkillParam loaded. EPhy is used only if that load never ran.
            param.AttackType = AtkType_1;
        }

        /// <summary>
        /// 处理仇恨值
        /// </summary>
        protected override void OnThreatValueEvent(BattleParams param)
        {
            // Threat is computed from the table formula at the same skill level as the damage
            // percentage.
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        /// <summary>
        /// 初始化技能参数
        /// </summary>
        protected override void OnInitSkillParam()
        {
            // All parameters of this skill come from the single table row keyed by ID.
            XmdsSkillData skillData = XmdsCommonServer.Plugin.XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            // Overwrites the EPhy default, so the table's attack type is the one OnAttackTypeEvent
            // hands to the pipeline.
            AtkType_1 = skillData.GetAtkType();

            // Each InitData call binds one static field to one table key. Every field filled here
            // is read by exactly one of the handlers above.
            InitData(skillData, out DP_1, XmdsSkillData.XmdsSkillDataKey.DP_1);
            InitData(skillData, out DP_up, XmdsSkillData.XmdsSkillDataKey.DP_up);
            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.THreatValue);
        }

    }
}
