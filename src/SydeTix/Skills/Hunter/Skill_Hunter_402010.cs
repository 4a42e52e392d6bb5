/*
 * Variant of Hunter_400010 that can apply a two-part harmful buff on hit: a bleed sized from the
 * target's maximum HP and a cut to HP recovery speed. OnSkillLogicEvent rolls Buff_Rate at the
 * talent level. It configures index 0 of the attacker's registered buff as the bleed and index 1
 * as the property change, sets the lifetime, then adds buff 402010 to the hitter. OnInit registers
 * the template as harmful and keeps the base initialization. OnInitSkillParam loads the base
 * statics before this skill's own values.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS;
using XmdsCommonServer.XLS.Data;
using SydeTix.Plugin.Buffs;

namespace SydeTix.Plugin.Skills.Hunter
{
    public class Hunter_402010 : Hunter_400010
    {
        public new static int ID = 402010;

        public static int Buff_ID = 402010;

        public static XmdsSkillValue Buff_Rate;

        public static XmdsSkillValue BuffLifeTime;

        public static XmdsSkillValue BuffDamageHP;

        public static XmdsSkillValue BuffDamageTreat;

        public new static XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(
                param.GameSkill.TalentSkillLevel,
                ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            if (param.Attacker.RandomPercent(
                GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff_Rate)))
            {
                var buffHP = param.Attacker.GetRegisBuffVirtual(Buff_ID, 0);
                if (buffHP != null)
                {
                    var temp = buffHP as XmdsBuff_Bleed;
                    // The bleed total uses the talent level from the launcher's SkillHelper entry
                    // for this skill, while the lifetime and other values use the event's
                    // GameSkill.
                    var tempHP = GetTargetFormulaValue(
                    param.Attacker.SkillHelper.GetGameSkill(SkillID).TalentSkillLevel,
                    BuffDamageHP);
                    // Scales the formula value by XmdsDamageCalculator.PERER and multiplies by the
                    // hitter's MaxHP, giving a total in HP points.
                    tempHP = (int)(tempHP / XmdsDamageCalculator.PERER * param.Hitter.MirrorProp.MaxHP);

                    var lifetime = GetTargetFormulaValue(
                    param.GameSkill.TalentSkillLevel,
                    BuffLifeTime);

                    // Splits the total across whole seconds of lifetime: 6000 HP over 3000 ms
                    // gives 6000 / 3 = 2000. Integer division makes 2500 ms count as 2 seconds.
                    temp.ChangeValue = tempHP / (lifetime / 1000);
                }

                var buff = param.Attacker.GetRegisBuffVirtual(Buff_ID, 1) as XmdsBuff_PropChange;
                // Index 1 changes HP recovery speed as a percentage. The value is negated, so a
                // formula value of 5000 becomes -5000.
                buff.CurentChangeType = (int)XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffAbility.HPRecoverSpeed;
                buff.IsPercent = true;
                buff.CurrentValue = -GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, BuffDamageTreat);
                var bt = param.Attacker.GetRegistBuff(Buff_ID);
                // The same BuffLifeTime value sets the template lifetime, matching the seconds
                // used to split the bleed.
                bt.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel,BuffLifeTime);
                param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
            }
        }

        protected override void OnInit(GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref SkillTemplate template)
        {
            var packBuff = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            var buff = (XmdsBuff_Bleed)packBuff.GetXmdsBuff(XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffAbility.HP_BUFF);
            var packTemp = packBuff.mBuffTemplate;
            packBuff.BindTemplateAndDispose();
            packTemp.IsHarmful = true;
            unit.RegistSendBuff(packTemp);
            // Base initialization runs after the buff template is registered.
            base.OnInit(info, unit, ref template);
        }
        protected override void OnInitSkillParam()
        {
            base.OnInitSkillParam();
            var data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            {
                InitData(data, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.FORMULA_VALUE1);

                InitData(data, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.FORMULA_VALUE2);

                InitData(data, out BuffDamageHP, XmdsSkillData.XmdsSkillDataKey.FORMULA_VALUE3);

                // The recovery cut comes from FORMULA_VALUE5; FORMULA_VALUE4 is not read.
                InitData(data, out BuffDamageTreat, XmdsSkillData.XmdsSkillDataKey.FORMULA_VALUE5);

                InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.THREATE_VALUE);
            }
        }
    }
}
