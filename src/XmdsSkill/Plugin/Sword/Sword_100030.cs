/*
 * Defines a single-target sword skill that reads its tuning values from the skill data table row
 * for ID at init, then answers battle events from them. OnInitSkillParam must run before the event
 * handlers, because they read the static values it fills. Damage percent comes from DP_1 and DP_up
 * scaled by the skill level, the attack type comes from the row, and threat comes from another
 * column.
 */
using SydeTix.Plugin.Skills;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;

using XmdsCommonServer.XLS.Data;

namespace SydeTix.Plugin.Skills.Sword
{
    /// <summary>
    /// 横扫
    /// </summary>
    public class Sword_100030 : XmdsSkillBase
    {
        public static int ID = 100030;

        /// <summary>
        /// Default only; OnInitSkillParam overwrites it with the table's attack type.
        /// </summary>
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Swords;

        //锐度1技能变量
        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;

        public static XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get { return ID; }
        }

        /// <summary>
        /// 技能伤害变量
        /// </summary>
        /// <param name="param"></param>
        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // Uses the plain SkillLevel. Sword_101030 and Sword_101080 inherit this handler, and
            // these fields are static on this class, so both keep reading the values from row
            // 100030.
            int damagePer = CalDamagePer(DP_1,DP_up,param.GameSkill.SkillLevel);

            param.SkillDamagePer = damagePer;

        }

        /// <summary>
        /// 攻击类型
        /// </summary>
        /// <param name="param"></param>
        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        /// <summary>
        /// 威胁值
        /// </summary>
        /// <param name="param"></param>
        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }


        //初始化锐度1横扫（单体）
        protected override void OnInitSkillParam()
        {
            XmdsSkillData skillPram = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = skillPram.GetAtkType();
            InitData(skillPram, out DP_1, XmdsSkillData.XmdsSkillDataKey.SKILLATTR6);
            InitData(skillPram, out DP_up, XmdsSkillData.XmdsSkillDataKey.SKILLATTR7);
            InitData(skillPram, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.SKILLATTR1);
        }

      
    }
}
