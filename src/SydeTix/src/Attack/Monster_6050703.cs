/*
 * Monster skill 6050703 drops percent damage and instead deals a share of the hit unit's maximum
 * HP as flat damage. The share is read per skill level from the table and divided by
 * XmdsDamageCalculator.PERER in OnskillDamageModifyEvent. OnInitSkillParam loads only that share
 * and the threat value.
 */
using CommonAI.Zone;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using static XmdsCommonServer.Plugin.XmdsVirtual;
using XmdsCommonServer.XLS.Data;

namespace SydeTix.Plugin.Skills.Monster
{
    public class Monster_6050703 : XmdsSkillBase
    {
        public static int ID = 6050703;
        public static AttackType AtkType_1 = AttackType.magic;

        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        //最大生命值百分比伤害
        public static XmdsSkillValue Damage_Value_Pec;
        //仇恨值
        public static XmdsSkillValue ThreatValue;

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // Zero, so the hit's damage comes only from the max-HP modifier below.
            param.SkillDamagePer = 0;
        }

        //最大生命值的百分比
        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            // Held in a float so the division by PERER keeps its fraction instead of truncating to
            // zero.
            float modify = GetTargetFormulaValue(param.GameSkill.SkillLevel, Damage_Value_Pec);
            // For example, a table value equal to half of PERER against a target with 10000 MaxHP
            // gives 5000.
            modify = modify / XmdsDamageCalculator.PERER * param.Hitter.MirrorProp.MaxHP;
            // The cast drops any fraction, rounding toward zero.
            param.SkillDamageModify = (int)modify;
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        /// <summary>
        /// 初始化技能参数
        /// </summary>
        protected override void OnInitSkillParam()
        {
            XmdsSkillData skillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            InitData(skillData, out Damage_Value_Pec, XmdsSkillData.XmdsSkillDataKey.Value_4);
            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }
}
