/*
 * Standalone magic skill, with its attack type taken from its data row, that applies
 * property-change buff 301070 to the target on each skill logic event with no chance roll. The
 * buff is set to a flat, non-percent change of the stun property. The skill also adds a hit bonus,
 * turns off the damage formula through UseFormluaType, and sets threat, with every level-scaled
 * value read at the plain skill level. OnInitSkillParam loads the static fields, OnInit prepares
 * and registers the buff on the caster, and OnSkillLogicEvent writes level values into the
 * registered copy before adding the buff to the hitter.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using XmdsCommonServer.XLS.Data;
using static CommonAI.Zone.Instance.InstanceUnit;
using SydeTix.Plugin.Buffs;

namespace SydeTix.Plugin.Skills.Magic
{
    public class Magic_301070 : XmdsSkillBase
    {
        public static int ID = 301070;
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Magic;//小招
        public static int Buff_ID = 301070;
        public static XmdsSkillValue Buff_Value; //BUFF属性值
        public static XmdsSkillValue Buff_LifeTime; //BUFF持续时间
        public static XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get { return ID; }
        }
        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnRegistEvent()
        {
            // Both handlers are registered before the base class adds its own registrations.
            RegistEvent(EventType.HitRateAdd, OnHitRateAddEvent);
            RegistEvent(EventType.UseFormluaType, OnUseDamageFormulaEvent);
            base.OnRegistEvent();
        }

        private void OnHitRateAddEvent(BattleParams param)
        {
            // The bonus equals one full PERER unit, the same base the skills here divide
            // percentages by.
            param.HitAdd = (int)XmdsDamageCalculator.PERER;
        }

        private void OnUseDamageFormulaEvent(BattleParams param)
        {
            param.UseFormulaType = BattleParams.FormulaType.None;
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }
        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            XmdsBuffPack Pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            XmdsBuff_PropChange Buff = Pack.GetXmdsBuff(XmdsBuffAbility.Property) as XmdsBuff_PropChange;
            // These two settings are fixed once at registration; only the amount and the lifetime
            // are rewritten per cast.
            Buff.IsPercent = false;
            Buff.CurentChangeType = (int)XmdsCommon.Plugin.BattleProperties.PropertyEnum.BattlePropertyEnum.stun;
            //Buff初始化参数
            CommonAI.Zone.BuffTemplate temp = Pack.mBuffTemplate;
            temp.IsHarmful = false;
            Pack.BindTemplateAndDispose();
            unit.RegistSendBuff(temp);
        }
        protected override void OnSkillLogicEvent(BattleParams param)
        {

            XmdsBuff_PropChange _Buff = param.Attacker.GetRegisBuffVirtual(Buff_ID, 0) as XmdsBuff_PropChange;
            // A flat amount for the current skill level, since IsPercent was cleared in OnInit.
            _Buff.CurrentValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Value);

            BuffTemplate buff0Temp = param.Attacker.GetRegistBuff(Buff_ID);
            buff0Temp.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_LifeTime);

            // Applied to the hitter with the attacker as source, and with no roll.
            param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData Data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            {
                // Replaces the Magic default from the field initializer with the data row's attack
                // type, which OnAttackTypeEvent hands out.
                AtkType_1 = Data.GetAtkType();
                //初始化属性附加值数据
                InitData(Data, out Buff_Value, XmdsSkillData.XmdsSkillDataKey.ADDSUCCESSRATE);
                //属性持续时间
                InitData(Data, out Buff_LifeTime, XmdsSkillData.XmdsSkillDataKey.PVPLIFETIME);
                //仇恨值
                InitData(Data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.DAMAGECOEFFICIENT);
            }
        }
    }
}
