/*
 * Defines a magic attack skill that sets a hit bonus of PERER and, on a successful roll, slows the
 * target. OnInit registers the slow buff template with the caster. On each successful roll,
 * OnSkillLogicEvent rewrites that registered buff's speed change, lifetime and harmful flag for
 * the current skill level, then adds it to the hitter. The hit handler is wired through
 * OnRegistEvent, while the other events override base hooks. All of them read static values set in
 * OnInitSkillParam.
 */
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommon.Plugin;
using SydeTix.Plugin.Skills;
using SydeTix.Plugin.Buffs;
using XmdsCommonServer.XLS.Data;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using XmdsCommonServer.Plugin.XmdsSkillTemplate;
using XmdsCommonServer;
using XmdsCommonServer.XLS;
using XmdsCommonServer.Plugin;

namespace SydeTix.Plugin.Skills.Magic
{
    public class Magic_300030:XmdsSkillBase
    {
        public static int ID = 300030;
        //伤害
        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;

        public static XmdsSkillValue ThreatValue;

        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Magic;

        //Buff 减速
        public static int Buff_1 = 300030;

        public static XmdsSkillValue Buff_1Rate;
        public static XmdsSkillValue BuffLifeTime;
        public static XmdsSkillValue BuffDamage;
        
        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        protected override void OnRegistEvent()
        {
            // The HitRateAdd handler is added before the base class registers its own events.
            RegistEvent(EventType.HitRateAdd, OnHitRateAddEvent);
            base.OnRegistEvent();
        }

        private void OnHitRateAddEvent(BattleParams param)
        {
            // This assigns rather than adds, so any HitAdd already on param is overwritten with
            // PERER.
            param.HitAdd = (int)XmdsDamageCalculator.PERER;
        }

        protected override void OnInit(GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref SkillTemplate template)
        {
            var mBuffPack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_1);
            var mTemplate = mBuffPack.mBuffTemplate;
            // The template reference is kept after BindTemplateAndDispose and registered with the
            // caster. OnSkillLogicEvent then fetches it by Buff_1.
            mBuffPack.BindTemplateAndDispose();

            unit.RegistSendBuff(mTemplate);
        }

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            int hurtper = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = hurtper;
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {

            if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_1Rate)))
            {
                // Both the registered template and its move-speed ability are edited in place, so
                // the values set here apply to the buff added below.
                var bufftempl = param.Attacker.GetRegistBuff(Buff_1);
                var buff = (param.Attacker.GetRegisBuffVirtual(Buff_1)) as XmdsBuff_MoveSpeedChange;

                // The table value is negated so that it slows: a value of 3000 becomes a change of
                // -3000.
                buff.ChangePercent = -GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffDamage);
                bufftempl.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);
                // The harmful flag is set on every successful roll, whereas Magic_300010 and
                // Magic_301020 set it once in OnInit.
                bufftempl.IsHarmful = true;
                
                

                param.Hitter.mUnit.AddBuff(Buff_1, param.Attacker.mUnit);
            }
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }



        protected override void OnInitSkillParam()
        {
            XmdsSkillData mXmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            AtkType_1 = mXmdsSkillData.GetAtkType();
            InitData(mXmdsSkillData, out DP_1, XmdsSkillData.XmdsSkillDataKey.DamagePer);
            InitData(mXmdsSkillData, out DP_up, XmdsSkillData.XmdsSkillDataKey.DamagePerIncrement);
            // This uses the same column layout as Magic_300010: SkillExclusive holds the slow
            // amount, SkillMaxEnergyRateModify the lifetime in milliseconds and SkillMaxEnergy the
            // proc rate.
            InitData(mXmdsSkillData, out BuffDamage, XmdsSkillData.XmdsSkillDataKey.SkillExclusive);
            InitData(mXmdsSkillData, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.SkillMaxEnergyRateModify);
            InitData(mXmdsSkillData, out Buff_1Rate, XmdsSkillData.XmdsSkillDataKey.SkillMaxEnergy);
            InitData(mXmdsSkillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }
}
