/*
 * Defines monster skill 9142102, whose hit can slow the target with buff 1240, a move-speed
 * change. OnInit registers that buff on the casting unit as harmful. OnInitSkillParam loads the
 * damage values, buff strength, lifetime, rate and threat from the skill table into shared static
 * values. On a successful rate roll, OnSkillLogicEvent sets the registered buff's speed change and
 * lifetime for the current skill level, then applies the buff to the target.
 */
using XmdsCommonServer.Plugin;
using XmdsCommonServer.XLS.Data;
using XmdsCommon.Plugin;
using CommonAI.Zone;
using SydeTix.Plugin.Buffs;

namespace SydeTix.Plugin.Skills.Monster
{
    public class Monster_9142102 : XmdsSkillBase
    {
        public static int ID = 9142102;
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.ATTACK_TYPE_MAG;
        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;

        public static XmdsSkillValue DM_1;
        public static XmdsSkillValue Buff_Value;
        public static XmdsSkillValue BuffLifeTime;
        public static XmdsSkillValue Buff_Rate;
        public static XmdsSkillValue ThreatValue;
        public static int Buff_ID = 1240;

        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            int value = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = value;
        }
        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int value = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = value;
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            XmdsBuffPack pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            // The pack's move-speed ability is looked up as the speed-change type.
            XmdsBuff_MoveSpeedChange buff = pack.GetXmdsBuff(XmdsBuffProperties.XmdsBuffAbility.AbilityMoveSpeed) as XmdsBuff_MoveSpeedChange;
            var template2 = pack.mBuffTemplate;
            template2.IsHarmful = true;
            pack.BindTemplateAndDispose();
            unit.RegistSendBuff(template2);     
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            int lv = param.GameSkill.SkillLevel;
            // The chance to apply is Buff_Rate evaluated at the skill level, read as a percent;
            // when the roll fails, no buff is changed or applied.
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(lv, Buff_Rate)))
            {
                XmdsBuff_MoveSpeedChange buff = param.Attacker.GetRegisBuffVirtual(Buff_ID, 0) as XmdsBuff_MoveSpeedChange;

                // The table stores the slow as a positive number and the code negates it; for
                // example, a Buff_Value of 30 becomes a ChangePercent of -30.
                buff.ChangePercent = -GetTargetFormulaValue(lv, Buff_Value);

                var template = param.Attacker.GetRegistBuff(Buff_ID);
                // The lifetime is set on the attacker's registered template before AddBuff, so it
                // matches this cast's level.
                template.LifeTimeMS = GetTargetFormulaValue(lv, BuffLifeTime);

                param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
            }      
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = data.GetAtkType();

            InitData(data, out DP_1, XmdsSkillData.XmdsSkillDataKey.MasterValue1);
            InitData(data, out DM_1, XmdsSkillData.XmdsSkillDataKey.SlaveValue2);

            InitData(data, out DP_up, XmdsSkillData.XmdsSkillDataKey.MasterValue2);

            // Buff_Value comes from SlaveValue6, lifetime from SlaveValue4 and rate from
            // SlaveValue3, the same columns skills 1508003 and 9143101 use.
            InitData(data, out Buff_Value, XmdsSkillData.XmdsSkillDataKey.SlaveValue6);

            InitData(data, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.SlaveValue4);
            InitData(data, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.SlaveValue3);


            InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.OurProperty1);

        }
    }
}
