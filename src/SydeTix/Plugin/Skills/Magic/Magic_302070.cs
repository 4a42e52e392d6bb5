/*
 * Gives the struck unit a property-change buff instead of dealing formula damage. OnRegistEvent
 * hooks a fixed hit bonus and switches the damage formula to None, then lets the base register its
 * own events. OnInit prepares the buff template once per unit. On each hit, OnSkillLogicEvent sets
 * the amount and lifetime from the skill level and then adds the buff. OnInitSkillParam loads the
 * attack type and three tuning rows into static fields.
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
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using SydeTix.Plugin.Skills;

namespace SydeTix.Plugin.Skills.Magic
{
    public class Magic_302070 : XmdsSkillBase
    {
        
        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = this.GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnRegistEvent()
        {
            // This skill's handlers are registered before base.OnRegistEvent runs.
            base.RegistEvent(XmdsSkillBase.EventType.HitRateAdd, new XmdsSkillBase.ScriptHandler(this.OnHitRateAddEvent));
            base.RegistEvent(XmdsSkillBase.EventType.UseFormluaType, new XmdsSkillBase.ScriptHandler(this.OnUseDamageFormulaEvent));
            base.OnRegistEvent();
        }

        private void OnHitRateAddEvent(BattleParams param)
        {
            // The value is assigned rather than added, so this handler replaces any earlier hit
            // bonus with the PERER constant cast to int.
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

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            XmdsBuffPack xmdsBuffPack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            XmdsBuff_PropChange xmdsBuff_PropChange = (XmdsBuff_PropChange)xmdsBuffPack.GetXmdsBuff(XmdsBuffAbility.XMDS_BA_PROPCHANGE);
            // These fields are set once per unit here; CurrentValue is left for OnSkillLogicEvent
            // to fill on each hit.
            xmdsBuff_PropChange.IsPercent = false;
            xmdsBuff_PropChange.CurentChangeType = 5;
            BuffTemplate mBuffTemplate = xmdsBuffPack.mBuffTemplate;
            mBuffTemplate.IsHarmful = false;
            xmdsBuffPack.BindTemplateAndDispose();
            unit.RegistSendBuff(mBuffTemplate);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // The cast is direct, so the buff at index 0 must be the XmdsBuff_PropChange prepared
            // in OnInit, or InvalidCastException is thrown.
            XmdsBuff_PropChange xmdsBuff_PropChange = (XmdsBuff_PropChange)param.Attacker.GetRegisBuffVirtual(Buff_ID, 0);
            // The amount comes from the DAMAGE_MODIFY_RATIO row at SkillLevel, not the talent
            // level, and is rewritten on every hit before AddBuff.
            xmdsBuff_PropChange.CurrentValue = this.GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Value);
            BuffTemplate registBuff = param.Attacker.GetRegistBuff(Buff_ID);
            registBuff.LifeTimeMS = this.GetTargetFormulaValue(param.GameSkill.SkillLevel, BUff_LifeTime);
            param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
        }

        protected override void OnInitSkillParam()
        {
            // There is no base.OnInitSkillParam call, so only this skill's row is read.
            XmdsSkillData xmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            // This replaces the Magic default in AtkType_1 with the type from the data row.
            AtkType_1 = xmdsSkillData.GetAtkType();
            base.InitData(xmdsSkillData, out Buff_Value, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_DAMAGE_MODIFY_RATIO);
            base.InitData(xmdsSkillData, out BUff_LifeTime, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_BUFF_LIFT_TIME_BASIC);
            base.InitData(xmdsSkillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_THREAT_VALUE);
        }


        public static int ID = 302070;

        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Magic;

        public static int Buff_ID = 302070;

        public static XmdsSkillValue BUff_LifeTime;

        public static XmdsSkillValue Buff_Value;

        public static XmdsSkillValue ThreatValue;
    }
}
