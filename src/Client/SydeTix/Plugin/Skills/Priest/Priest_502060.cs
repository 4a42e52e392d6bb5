/*
 * Implements a skill that removes buffs from what it hits instead of dealing formula damage.
 * OnRegistEvent adds handlers that set the damage formula type to None and a fixed hit bonus.
 * OnSkillLogicEvent then removes a number of buffs evaluated at the skill level, using the ally
 * count or the enemy count depending on whether the hitter is allied with the attacker. The
 * counts, threat and attack type come from this skill's table row, loaded in OnInitSkillParam.
 */
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;
using CommonAI.Zone;
using CommonAI.Zone.Instance;

namespace SydeTix.Plugin.Skills.Priest
{
    /// <summary>
    /// 驱散
    /// </summary>
    public class Priest_502060 : XmdsSkillBase
    {

        public static int ID = 502060;

        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Magic;            //攻击类型

		public static XmdsSkillValue maxCount_f;            //可作用目标（友方）
        public static XmdsSkillValue maxCount_e;            //可作用目标（敌方）
        public static XmdsSkillValue ThreatValue;           //仇恨值

        public override int SkillID
        {
            get 
            {
                return ID; 
            }
        }

		protected override void OnRegistEvent()
        {
            // Both handlers are registered before the base registration runs.
            this.RegistEvent(EventType.UseFormluaType, OnUseFormluaTypeEvent);
            this.RegistEvent(EventType.HitRateAdd, OnHitRateAddEvent);
            base.OnRegistEvent();
        }

        private void OnHitRateAddEvent(BattleParams param)
        {
            // The hit bonus is the calculator's PERER constant, the same at every skill level.
            param.HitAdd = (int)XmdsDamageCalculator.PERER;
        }

        private void OnUseFormluaTypeEvent(BattleParams param)
        {
            param.UseFormulaType = BattleParams.FormulaType.None;
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = this.GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)   //视技能表述内容而定，如果有持续时间，体力下降判定，判断可否整体作用目标都如此判定。如果有概率移除指定buff，则个体判断，不得group判定
        {
            //如果命中，则必然清空本次技能指定数量的buff
            if (param.Attacker.IsAllies(param.Hitter, true))   //指友方
            {
                int count = GetTargetFormulaValue(param.GameSkill.SkillLevel, maxCount_f);
                // A zero or negative count from the table leaves the ally's buffs untouched.
                if (count > 0)
                {
                    param.Hitter.RemoveBuff(count, true);
                }
            }
            else
            {
                int count = GetTargetFormulaValue(param.GameSkill.SkillLevel, maxCount_e);
                if (count > 0)
                {
                    // For enemies the second argument is false where allies get true, and the
                    // count comes from maxCount_e, loaded from Product_Qvl.
                    param.Hitter.RemoveBuff(count, false);
                }
            }
        }

        protected override void OnInitSkillParam()
        {
            XmdsCommonServer.XLS.Data.XmdsSkillData info = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            // The table's attack type replaces the Magic default in AtkType_1.
            AtkType_1 = info.GetAtkType();

			this.InitData(info, out maxCount_f, XmdsSkillData.XmdsSkillDataKey.Product_Qut);
            this.InitData(info, out maxCount_e, XmdsSkillData.XmdsSkillDataKey.Product_Qvl);
            this.InitData(info, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
		
    }
}
