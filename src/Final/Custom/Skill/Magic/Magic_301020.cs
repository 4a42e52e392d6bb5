/*
 * Extends Magic_300020 into a skill whose hits carry a DamagePerID of 1 or 2. Part 1 uses the base
 * damage percentage and flat modifier at the normal skill level, and may attach buff 301020 to the
 * target. Part 2 uses this skill's own percentage at the talent level. The attached buff gets a
 * callback that runs OnDoSkillHitProcess on the hits it reports.
 */
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommon.Plugin;
using SydeTix.Plugin.Skills;
using SydeTix.Plugin.Buffs;
using XmdsCommonServer.XLS.Data;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommonServer.Plugin.XmdsSkillTemplate;
using XmdsCommonServer.Plugin;

namespace SydeTix.Plugin.Skills.Magic
{
    public class Magic_301020:Magic_300020
    {

        public new static int ID = 301020;
        //伤害
        public static XmdsSkillValue DP_2;
        public static XmdsSkillValue DP_up_2;

        public static int Buff_1 = 301020;

        public static XmdsSkillValue Buff_1Rate;
        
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
            int hurtper = 0;

            // Any DamagePerID other than 1 or 2 leaves the percentage at 0.
            if (param.AtkProp.DamagePerID == 1)
            {
                hurtper = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            }
            else if (param.AtkProp.DamagePerID == 2)
            {
                hurtper = CalDamagePer(DP_2, DP_up_2, param.GameSkill.TalentSkillLevel);
            }

            param.SkillDamagePer = hurtper;
        }

        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            // Only part 1 gets the base flat modifier. For other parts this handler does not
            // assign the property.
            if (param.AtkProp.DamagePerID == 1)
            {
                int value = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
                param.SkillDamageModify = value;
            }
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            if (param.AtkProp.DamagePerID == 1)
            {
                // The proc rate uses the talent level, even though the roll only happens on part 1
                // hits.
                if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff_1Rate)))
                {
                    var buff = (XmdsBuffBase)param.Attacker.GetRegisBuffVirtual(Buff_1);
                    // The callback is bound to this cast's GameSkill before the buff is added, so
                    // that buff's hits are routed to OnXmdsBuffHitEvent.
                    buff.SetOnHitCallBack(param.GameSkill, OnXmdsBuffHitEvent);
                    param.Hitter.mUnit.AddBuff(Buff_1, param.Attacker.mUnit);
                }
            }
        }

        private void OnXmdsBuffHitEvent(BattleParams param)
        {
            OnDoSkillHitProcess(ref param);
        }

        protected override void OnInit(GameSkill info,XmdsCommonServer.Plugin.XmdsVirtual unit, ref SkillTemplate template)
        {
            var mBuffPack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_1);
            var mTemplate = mBuffPack.mBuffTemplate;
            mBuffPack.BindTemplateAndDispose();

            // The harmful flag is set after BindTemplateAndDispose, through the template reference
            // kept from before that call.
            mTemplate.IsHarmful = true;
            unit.RegistSendBuff(mTemplate);
        }

        protected override void OnInitSkillParam()
        {
            // The base call loads DP_1, DP_up, DM_1 and the other base fields from Magic_300020's
            // data. The lines after it add this skill's own columns.
            base.OnInitSkillParam();
            XmdsSkillData mXmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            InitData(mXmdsSkillData, out DP_2, XmdsSkillData.XmdsSkillDataKey.DamagePer);
            InitData(mXmdsSkillData, out DP_up_2, XmdsSkillData.XmdsSkillDataKey.DamagePerIncrement);

            InitData(mXmdsSkillData, out Buff_1Rate, XmdsSkillData.XmdsSkillDataKey.SkillMaxEnergy);//概率
            InitData(mXmdsSkillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }
}
