/*
 * Defines monster skill 6050702, whose hit can apply buff 1220, a pack that holds both a fear and
 * a bleed ability. OnInitSkillParam loads the damage percent, damage modifier, threat, buff
 * lifetime and apply rate from the skill table into shared static values. Each battle event
 * evaluates those values at the caster's skill level. OnInit registers the buff on the casting
 * unit as harmful. On a successful roll, OnSkillLogicEvent sets the buff's lifetime and bleed
 * amount and applies it to the target. AtkType_1 keeps its magic initializer here, because
 * OnInitSkillParam does not overwrite it.
 */
using XmdsCommonServer.Plugin;
using XmdsCommonServer.XLS.Data;
using XmdsCommon.Plugin;
using CommonAI.Zone;
using SydeTix.Plugin.Buffs;

using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;

namespace SydeTix.Plugin.Skills.Monster
{
    public class Monster_6050702 : XmdsSkillBase
    {
        public static int ID = 6050702;
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.ATTACK_TYPE_MAG;

        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;

        public static XmdsSkillValue DM_1;
        public static XmdsSkillValue Buff1_LifeTime;
        public static XmdsSkillValue Buff_Rate;
        public static XmdsSkillValue ThreatValue;

        // 1220 fear
        public static int Buff_1 = 1220;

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

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // Buff_Rate at the skill level is the percent chance to apply the buff; when the roll
            // fails, nothing below runs.
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate)))
            {
                var template = param.Attacker.GetRegistBuff(Buff_1);
                template.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff1_LifeTime);

                // The registered buff's entry at index 1 is cast to the bleed type, and its
                // ChangeValue is filled in below.
                XmdsBuff_Bleed buff2 = param.Attacker.GetRegisBuffVirtual(Buff_1, 1) as XmdsBuff_Bleed;

                // The bleed amount is derived the way a hit is. First a random value is picked
                // between the attacker's MinMag and MaxMag; for example, 100 to 140 yields
                // something in that range. That value is then scaled by the SkillDamagePer and
                // SkillDamageModify already stored on param, and finally passed through the magic
                // damage formula against the hitter.
                int damage = XmdsDamageCalculator.GetValueFromRange(
                    param.Attacker.mUnit.RandomN, param.Attacker.MirrorProp.MinMag, param.Attacker.MirrorProp.MaxMag
                    );

                damage = XmdsDamageCalculator.GetSkillDamage(damage, param.SkillDamagePer, param.SkillDamageModify);

                damage = XmdsDamageCalculator.GetDamage(damage, XmdsVirtual.AttackType.ATTACK_TYPE_MAG, param.Attacker, param.Hitter);
                // The amount is recomputed on every cast, so each application reflects the
                // attacker's current magic range and the current target.
                buff2.ChangeValue = damage;

                param.Hitter.mUnit.AddBuff(Buff_1, param.Attacker.mUnit);
            }
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            XmdsBuffPack pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_1);
            XmdsBuff_Fear buff = pack.GetXmdsBuff(XmdsBuffProperties.XmdsBuffAbility.AbilityFear) as XmdsBuff_Fear;
            XmdsBuff_Bleed buff2 = pack.GetXmdsBuff(XmdsBuffProperties.XmdsBuffAbility.AbilityBleed) as XmdsBuff_Bleed;

            var template2 = pack.mBuffTemplate;
            template2.IsHarmful = true;
            pack.BindTemplateAndDispose();
            unit.RegistSendBuff(template2);      
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            InitData(data, out DP_1, XmdsSkillData.XmdsSkillDataKey.MasterValue1);
            InitData(data, out DM_1, XmdsSkillData.XmdsSkillDataKey.SlaveValue2);

            InitData(data, out DP_up, XmdsSkillData.XmdsSkillDataKey.MasterValue2);

            InitData(data, out Buff1_LifeTime, XmdsSkillData.XmdsSkillDataKey.SlaveValue4);
            InitData(data, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.SlaveValue3);

            InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.OurProperty1);
        }
    }
}
