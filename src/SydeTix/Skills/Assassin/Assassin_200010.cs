/*
 * Defines a melee skill that, on a random roll, adds stacks of a self-applied buff to the caster.
 * OnInitSkillParam fills the static tuning values from the table row for ID. The battle events
 * read those values at the current skill level to set damage percent, attack type and threat.
 * OnSkillLogicEvent rolls Buff_Rate and, on success, addLianJiDian reconfigures the registered
 * Buff_1 template and adds it to the attacker. OnInit registers that template as non-harmful, and
 * Assassin_200040 reads the stacks of the same buff ID.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS;
using XmdsCommonServer.XLS.Data;
using SydeTix.Plugin.Buffs;

namespace SydeTix.Plugin.Skills.Assassin
{
    public class Assassin_200010 : XmdsSkillBase
    {
        public new static int ID = 200010;
        public static XmdsCommonServer.Plugin.XmdsVirtual.AttackType AtkType_1 = XmdsCommonServer.Plugin.XmdsVirtual.AttackType.NEAR_ATTACK;
        /// <summary>
        /// The same ID 200010 is looked up by Assassin_200040 to size its stack-based damage bonus.
        /// </summary>
        public static int Buff_1 = 200010;
        
        public static XmdsSkillValue DP_1;

        public static XmdsSkillValue DP_up;

        public static XmdsSkillValue Buff_Rate;

        public static XmdsSkillValue BuffLifeTime;

        public static XmdsSkillValue BuffCreateNum;

        /// <summary>
        /// Cap copied into the template's MaxOverlay each time addLianJiDian runs.
        /// </summary>
        public static byte BuffMaxNum = 5;

        public static XmdsSkillValue ThreatValue;
      
        public override int SkillID
        {
            get { return ID; }

        }
        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            var dp = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = dp;
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(
                param.GameSkill.SkillLevel,
                ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // The chance is the Buff_Rate formula value at the current skill level; a failed roll
            // adds no stacks.
            if (param.Attacker.RandomPercent(
                                            GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate)))
            {
                addLianJiDian(param);
            }
        }

        protected void addLianJiDian(BattleParams param)
        {
            // Lifetime and overlay cap are written into the attacker's registered template right
            // before adding, so each application uses the values for the current skill level.
            var bt = param.Attacker.GetRegistBuff(Buff_1);
            bt.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);
            bt.MaxOverlay = BuffMaxNum;

            // AddBuff is called once per count: a formula value of 2 adds the buff twice, and zero
            // or a negative value adds nothing. The attacker is both holder and source.
            var num = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffCreateNum);
            for (int i = 0; i < num; i++)
            {
                param.Attacker.mUnit.AddBuff(Buff_1, param.Attacker.mUnit);
            }
        }

        protected override void OnInitSkillParam()
        {
            var data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            // Replaces the NEAR_ATTACK default with the table's attack type; these statics are
            // shared by every instance of the class.
            AtkType_1 = data.GetAtkType();
            InitData(data, out DP_1, XmdsSkillData.XmdsSkillDataKey.DP1_VALUE);

            InitData(data, out DP_up, XmdsSkillData.XmdsSkillDataKey.DP1_LVL_VALUE);

            InitData(data, out BuffCreateNum, XmdsSkillData.XmdsSkillDataKey.FORMULA_VALUE3);

            InitData(data, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.FORMULA_VALUE2);

            InitData(data, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.FORMULA_VALUE1);

            InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.THREATE_VALUE);
        }
   
        protected override void OnInit(GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref SkillTemplate template)
        {
            var packBuff = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_1);
            var packTemp = packBuff.mBuffTemplate;
            // Marked non-harmful before binding and registration; addLianJiDian adds this buff to
            // the caster itself.
            packTemp.IsHarmful = false;
            packBuff.BindTemplateAndDispose();
            unit.RegistSendBuff(packTemp);
        }
    }
}
