/*
 * Extends Magic_300040 with a stun and a conditional damage bonus, both keyed to buff ID 302040.
 * OnInit registers that buff's template on the unit before the base init runs. After damage is
 * calculated, a chance roll may apply the buff to the target with a lifetime taken at the talent
 * level. When a hit strikes a target that still carries buff 302040, OnSkillDamageAddEvent raises
 * the skill damage bonus. OnInitSkillParam fills all tuning values into static fields from this
 * skill's data rows.
 */
using CommonLang;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using SydeTix.Plugin.Buffs;
using static CommonAI.Zone.Instance.InstanceUnit;
using CommonAI.Zone;
using CommonAI;
using SydeTix.Plugin.Skills;

namespace SydeTix.Plugin.Skills.Magic
{
    public class Magic_302040 : Magic_300040
    {

        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        protected override void OnRegistEvent()
        {
            // The base handlers are registered first, then this class adds its damage-bonus and
            // after-damage handlers.
            base.OnRegistEvent();
            base.RegistEvent(XmdsSkillBase.EventType.SkillDamageAdd, new XmdsSkillBase.ScriptHandler(this.OnSkillDamageAddEvent));
            base.RegistEvent(XmdsSkillBase.EventType.SkillLogicAftercalDamage, new XmdsSkillBase.ScriptHandler(this.OnSkillLogicAfterCalDamage));
        }

        protected override void OnSkillDamageAddEvent(BattleParams param)
        {
            // The base bonus is computed first and this one is added to it: if the base leaves
            // 1000 and damgeUp gives 500 at the talent level, SkillDamageAdd ends at 1500.
            base.OnSkillDamageAddEvent(param);
            // 302040 is the same ID as Buff_2, so the bonus applies only to targets that still
            // carry the stun buff this skill applies.
            BuffState buffByID = param.Hitter.mUnit.GetBuffByID(302040);
            if (buffByID != null)
            {
                param.SkillDamageAdd += this.GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, damgeUp);
            }
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = this.GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            XmdsBuffPack xmdsBuffPack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_2);
            XmdsBuff_Stun xmdsBuff_Stun = (XmdsBuff_Stun)xmdsBuffPack.GetXmdsBuff(XmdsBuffAbility.BA_STUN);
            BuffTemplate mBuffTemplate = xmdsBuffPack.mBuffTemplate;
            xmdsBuffPack.BindTemplateAndDispose();
            unit.RegistSendBuff(mBuffTemplate);
            base.OnInit(info, unit, ref template);
        }

        protected void OnSkillLogicAfterCalDamage(BattleParams param)
        {
            // The roll, the lifetime and the harm flag all use TalentSkillLevel; a failed roll
            // leaves the target unchanged.
            if (param.Attacker.RandomPercent(this.GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff_2Rate)))
            {
                BuffTemplate registBuff = param.Attacker.GetRegistBuff(Buff_2);
                // The registered template is rewritten before each AddBuff, so every application
                // takes the lifetime for the current level.
                registBuff.LifeTimeMS = this.GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff_2_LifeTime);
                registBuff.IsHarmful = true;
                param.Hitter.mUnit.AddBuff(Buff_2, param.Attacker.mUnit);
            }
        }

        protected override void OnInitSkillParam()
        {
            base.OnInitSkillParam();
            XmdsSkillData xmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            base.InitData(xmdsSkillData, out Buff_2Rate, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_BUFF_RATE);
            base.InitData(xmdsSkillData, out Buff_2_LifeTime, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_BUFF_LIFT_TIME_BASIC);
            base.InitData(xmdsSkillData, out damgeUp, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_DAMAGE_MODIFY_RATIO);
            base.InitData(xmdsSkillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_THREAT_VALUE);
        }


        public static int ID = 302040;

        public static int Buff_2 = 302040;

        public static XmdsSkillValue Buff_2Rate;

        public static XmdsSkillValue Buff_2_LifeTime;

        public static XmdsSkillValue damgeUp;

        public static XmdsSkillValue ThreatValue;
    }
}
