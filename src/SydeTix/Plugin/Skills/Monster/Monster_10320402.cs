/*
 * Implements a monster heal that restores a share of each hit unit's own maximum HP and deals no
 * damage. OnRegistEvent adds a handler that sets the formula type to Modify. OnSkillLogicEvent
 * divides the level-based ChangeValue by PERER and by longTime, multiplies the result by the
 * hitter's MaxHP, records the amount as FinalSkillDamage, and adds it to the hitter's HP with the
 * attacker as source.
 */
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using SydeTix.Plugin.Buffs;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin.Units;
using CommonAI.Zone;
using CommonAI;

//普通辅助   二重奏 回复
//以自身5秒的最大HP的10%回复时间、用群体(自身中心)回复。
namespace SydeTix.Plugin.Skills.Monster
{
    public class Monster_10320402 : XmdsSkillBase
    {
        public static int ID = 10320402;

        public override int SkillID { get { return ID; } }

        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.FarAtk;

        public static XmdsSkillValue ChangeValue;
        public static XmdsSkillValue ThreatValue;
        /// <summary>
        /// The heal amount is divided by this number, and the value is treated as seconds.
        /// </summary>
        public static int longTime = 5; //秒
        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }
        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }
        private void OnUseFormluaTypeEvent(BattleParams param)
        {
            param.UseFormulaType = BattleParams.FormulaType.Modify;
        }
        protected override void OnSkillLogicEvent(BattleParams param)
        {
            param.Source.OutClientState = 0;
            // The float math keeps the fraction from being truncated: a ChangeValue of one tenth
            // of PERER gives 0.1 / 5 = 0.02, so a hitter with 50000 max HP regains 1000.
            float magic = GetTargetFormulaValue(param.GameSkill.SkillLevel, ChangeValue) * 1.0f / XmdsDamageCalculator.PERER / longTime;
            int modifyValue = (int)(param.Hitter.mUnit.MaxHP * magic);
            // A result of zero, such as one rounded down from a low max HP, skips both the
            // recorded value and the heal.
            if (modifyValue > 0)
            {
                param.FinalSkillDamage = modifyValue;
                param.Hitter.AddHP(modifyValue, param.Attacker.mUnit, true);
            }

        }
        protected override void OnRegistEvent()
        {
            RegistEvent(EventType.UseFormluaType, OnUseFormluaTypeEvent);
            base.OnRegistEvent();
        }
        protected override void OnInitSkillParam()
        {
            XmdsSkillData xsd = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            InitData(xsd, out ChangeValue, XmdsSkillData.XmdsSkillDataKey.EffectType_M);
            InitData(xsd, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }
}
