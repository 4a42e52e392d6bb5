/*
 * Defines a damage skill with no extra logic. OnInitSkillParam loads the damage coefficient,
 * per-level increment, flat bonus, threat and attack type from the skill's data row into static
 * fields, and each battle handler evaluates them at the caster's skill level.
 */
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin;
using static XmdsCommonServer.Plugin.XmdsVirtual;

using CommonAI.Zone.Instance;
using CommonAI.Zone;

using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;


using XmdsCommon.Plugin;
using XmdsCommon;

namespace SydeTix.Plugin.Skills.Monster
{
    //------------------------------------------------
    //  特殊战技
    //
    //  敏捷一闪     6060801
    //
    //------------------------------------------------
    public class Monster_6060801 : XmdsSkillBase
    {
        //---------------------------------------
        //  战技初始参数
        //
        public static int ID = 6060801;
        /// <summary>
        /// Default only; OnInitSkillParam overwrites it with the attack type from the data row.
        /// </summary>
        public static AttackType AtkType_1 = AttackType.PHYSICAL;

        public static XmdsSkillValue DP_1;          //伤害系数
        public static XmdsSkillValue DP_up;         //每级递增
        public static XmdsSkillValue DM_1;         //附加伤害

        public static XmdsSkillValue ThreatValue;   //仇恨值加成


        public override int SkillID
        {
            get
            {
                return ID;
            }
        }


        /// <summary>
        /// CalDamagePer combines the base coefficient DP_1 with the per-level increment DP_up for
        /// the current skill level.
        /// </summary>
        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            int val = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = val;
        }


        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int val = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = val;
        }


        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            //争对目标的公式计算
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }


        /// <summary>
        /// Must run before any cast, because the handlers read the statics it fills; they are
        /// shared by every instance of this class.
        /// </summary>
        protected override void OnInitSkillParam()
        {
            XmdsSkillData info = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            AtkType_1 = info.GetAtkType();

            InitData(info, out DP_1, XmdsSkillData.XmdsSkillDataKey.AttackPer_1);
            InitData(info, out DM_1, XmdsSkillData.XmdsSkillDataKey.AttackChange_1);
            InitData(info, out DP_up, XmdsSkillData.XmdsSkillDataKey.AttackPer_Up);
            InitData(info, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.hate_val);
        }
    }
}
