/*
 * Turns table data into battle parameters for a pet skill. OnInitSkillParam loads the row for ID
 * once and stores the attack type and four values in static fields, so every instance of the class
 * uses the same data. Each battle event override writes one BattleParams value: the attack type as
 * stored, and the damage share, damage modifier and threat after evaluating the stored value at
 * the level of the skill being cast. Initialisation must come before the first event.
 */
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;
using CommonAI.Zone;
using CommonAI.RTS.Manhattan;
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;

namespace SydeTix.Plugin.Skills.Pet
{
    /// <summary>
    /// 蛮力3阶
    /// </summary>
    public class Pet_101602 : XmdsSkillBase
    {

        //伤害类型，对应表 CommonServer/XLS/Relation/link_damagetype.xml
        public static int ID = 101602;

        /// <summary>
        /// Physics is a starting value only; the table's attack type replaces it during
        /// OnInitSkillParam.
        /// </summary>
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Physics;            //攻击类型
        public static XmdsSkillValue DP_1;                  //伤害比例
        public static XmdsSkillValue DP_up;                 //升级加成
        public static XmdsSkillValue DM_1;                  //技能伤害常数修正
        public static XmdsSkillValue ThreatValue;           //仇恨值

        public override int SkillID
        {
            get 
            {
                return ID; 
            }
        }

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // The damage share is derived from the base and upgrade values at the current skill
            // level by CalDamagePer.
            int per = this.CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = per;
        }

        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int result = this.GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = result;
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = this.GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnInitSkillParam()
        {
            // The single lookup by ID feeds the attack type and all four values.
            XmdsCommonServer.XLS.Data.XmdsSkillData info = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = info.GetAtkType();
            this.InitData(info, out DP_1, XmdsSkillData.XmdsSkillDataKey.DamageProportion);
            this.InitData(info, out DM_1, XmdsSkillData.XmdsSkillDataKey.Modifier);
            this.InitData(info, out DP_up, XmdsSkillData.XmdsSkillDataKey.DamageProportionUP);
            this.InitData(info, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }
}
