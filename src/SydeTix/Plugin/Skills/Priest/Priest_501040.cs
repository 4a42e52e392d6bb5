/*
 * Extends Priest_500040 with a harmful debuff that, on a chance, lowers the target's resistance by
 * a flat amount derived from that target's own resistance. OnInit registers both spells of
 * SpellGroup, a hook that caps how many units the second spell can affect, and the debuff
 * template. OnSkillLogicEvent then rolls the chance on the hit with DamagePerID 1 and configures
 * and applies the buff. All tuning values are statics loaded by OnInitSkillParam and read at the
 * talent level, except the cap, which uses the base skill level and Priest_500040.Max_Count.
 */
using XmdsCommonServer.XLS.Data;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using CommonAI.Zone;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using CommonAI.Zone.Instance;
using CommonLang;
using SydeTix.Plugin.Buffs;

namespace SydeTix.Plugin.Skills.Priest
{
    public class Priest_501040 : Priest_500040
    {
        public static int ID = 501040;
        public static int Buff_ID = 501040;
        /// <summary>
        /// Both entries are registered as spells; only the second has its affected-unit count set
        /// at send time.
        /// </summary>
        public static int[] SpellGroup = new int[] { 501040, 501041 };

        public static XmdsSkillValue Buff_LifeTime;
        public static XmdsSkillValue Buff_Percent;
        public static XmdsSkillValue Buff_Rate;
        public static XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }

        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            unit.RegistSendSpell(XmdsBattleSkill.GetSpellTemplate(SpellGroup[0]));
            unit.RegistSendSpell(XmdsBattleSkill.GetSpellTemplate(SpellGroup[1]));
            unit.RegistTrySendSpellEvent(OnTrySendSpell, info);

            XmdsBuffPack buffP = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            BuffTemplate bt = buffP.mBuffTemplate;
            bt.IsHarmful = true;
            buffP.BindTemplateAndDispose();

            unit.RegistSendBuff(bt);
        }

        private void OnTrySendSpell(ref SpellTemplate spell, XmdsVirtual launcher)
        {
            // Only the second spell is limited, and the level is read from the launcher's own copy
            // of this skill.
            if (spell.TemplateID == SpellGroup[1])
            {
                int level = launcher.SkillHelper.GetGameSkill(SkillID).SkillLevel;
                spell.MaxAffectUnit = GetTargetFormulaValue(level, Priest_500040.Max_Count);
            }
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            if (param.AtkProp.DamagePerID == 1)
            {
                // Buff_Rate is the roll's percent chance; a failed roll applies nothing.
                if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff_Rate)))
                {
                    XmdsBuff_PropChange buff = param.Attacker.GetRegisBuffVirtual(Buff_ID, 0) as XmdsBuff_PropChange;

                    // This is a flat change, not a percent; the amount is computed below from the
                    // hitter's Resist.
                    buff.IsPercent = false;
                    buff.CurentChangeType = (int)BattleParams.BonusPropType.Res;
                    int per = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff_Percent);

                    // The table value divided by PERER gives the share of the target's current
                    // Resist to remove, and the result is truncated to an integer.
                    per = (int)(per / XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator.XmdsDamageCalculator.PERER * param.Hitter.mProp.ServerData.Prop.Resist);

                    // Negated so the change lowers resistance.
                    buff.CurrentValue = -per;

                    BuffTemplate bt = param.Attacker.GetRegistBuff(Buff_ID);
                    bt.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff_LifeTime);



                    // Applied to the target with the caster as source, after the values above have
                    // been set on the registered buff.
                    param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
                }
            }
        }
        protected override void OnInitSkillParam()
        {
            base.OnInitSkillParam();
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            InitData(data, out Buff_Percent, XmdsSkillData.XmdsSkillDataKey.BuffPropType1);
            InitData(data, out Buff_LifeTime, XmdsSkillData.XmdsSkillDataKey.LifeTime1);
            InitData(data, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.BuffRate1);
            InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
       
            

        }

    }
}
