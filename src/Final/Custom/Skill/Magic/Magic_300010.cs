/*
 * Defines a magic attack skill whose hits may put a burning buff on the target. OnInitSkillParam
 * fills the static table values from the skill data for ID. OnInit prepares the burn buff
 * template, marks it harmful and registers it with the casting unit. The battle events then read
 * those static values at the cast's skill level. Each time the proc roll succeeds, the burn's
 * change value is worked out again from the caster's magic attack.
 */
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommon.Plugin;
using SydeTix.Plugin.Skills;
using XmdsCommonServer.XLS.Data;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using SydeTix.Plugin.Buffs;

namespace SydeTix.Plugin.Skills.Magic
{
    public class Magic_300010:XmdsSkillBase
    {

        public static int ID = 300010;
        //伤害
        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;

        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Magic;


        /// <summary>
        /// The buff id equals the skill id. Static fields are not overridden, so Magic_301010 runs
        /// this same logic with this same buff id.
        /// </summary>
        public static int Buff_1 = 300010;

        public static XmdsSkillValue Buff_1Rate;
        public static XmdsSkillValue BuffLifeTime;
        public static XmdsSkillValue BuffDamage;


        public static XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // The damage percentage comes from DP_1 and DP_up at this cast's skill level and is
            // passed on to the damage calculation through param.
            int hurtper = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);

            param.SkillDamagePer = hurtper;
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // If the roll for this level's rate fails, no buff is touched and nothing is added to
            // the target.
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_1Rate)))
            {
                // The registered buff is read as a burn. If it is not one, the value setup is
                // skipped but the buff is still applied below.
                var buff = (param.Attacker.GetRegisBuffVirtual(Buff_1)) as XmdsBuff_Burn;

                if (buff != null)
                {
                    // The level is looked up through the virtual SkillID. A subclass with its own
                    // SkillID therefore reads its own skill level here instead of the level in
                    // param.GameSkill.
                    int damage = GetTargetFormulaValue(param.Attacker.SkillHelper.GetGameSkill(SkillID).SkillLevel, BuffDamage);

                    // This averages the caster's maximum and minimum magic attack: 200 and 100
                    // give 150.
                    int mid = (param.Attacker.MirrorProp.MaxMag + param.Attacker.MirrorProp.MinMag) / 2;

                    // The table value is used as a fraction of PERER of that average. A value
                    // equal to half of PERER with mid 150 gives 75.
                    damage = (int)(damage / XmdsDamageCalculator.PERER * mid);

                    // The raw amount goes through the magic damage formula between attacker and
                    // hitter before it is spread over the buff's lifetime.
                    damage = XmdsDamageCalculator.GetDamage(damage, XmdsVirtual.AttackType.Magic, param.Attacker, param.Hitter);
                    // The lifetime is integer-divided by 1000, so the total is spread over whole
                    // seconds. For example, 300 over 5000 ms gives 60, and 5500 ms also counts as
                    // 5.
                    buff.ChangeValue = damage / (GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime) / 1000);
                }
                var bufftempl = param.Attacker.GetRegistBuff(Buff_1);
                // The lifetime is written onto the registered template before AddBuff, so the buff
                // added next gets this level's duration.
                bufftempl.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);
                param.Hitter.mUnit.AddBuff(Buff_1, param.Attacker.mUnit);
            }
        }

        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref SkillTemplate template)
        {
            var mBuffPack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_1);
            var buff = (XmdsBuff_Burn)mBuffPack.GetXmdsBuff(XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffAbility.BSP_BURN);
            var mTemplate = mBuffPack.mBuffTemplate;
            // The harmful flag is set before the template is bound and registered.
            // OnSkillLogicEvent later fetches the template from the unit by Buff_1.
            mTemplate.IsHarmful = true;
            mBuffPack.BindTemplateAndDispose();
            unit.RegistSendBuff(mTemplate);
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData mXmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            AtkType_1 = mXmdsSkillData.GetAtkType();
            
            // DamagePer and DamagePerIncrement feed OnSkillDamagePerEvent. The remaining columns
            // are reused for burn damage, lifetime in milliseconds and proc rate.
            InitData(mXmdsSkillData, out DP_1, XmdsSkillData.XmdsSkillDataKey.DamagePer);
            InitData(mXmdsSkillData, out DP_up, XmdsSkillData.XmdsSkillDataKey.DamagePerIncrement);

            InitData(mXmdsSkillData, out BuffDamage, XmdsSkillData.XmdsSkillDataKey.SkillExclusive);
            InitData(mXmdsSkillData, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.SkillMaxEnergyRateModify);
            InitData(mXmdsSkillData, out Buff_1Rate, XmdsSkillData.XmdsSkillDataKey.SkillMaxEnergy);
            InitData(mXmdsSkillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
            
        }
    }

}
