/*
 * Extends Priest_500010 with a harmful, stacking debuff that lowers the hit target's resistance by
 * a percent. OnInit registers the buff template as harmful and stackable. Every logic event then
 * sets the percent, stack cap and lifetime from talent-level statics and adds the buff to the
 * hitter, with the caster as source. OnInitSkillParam loads the base values before this skill's
 * own.
 */
using XmdsCommonServer.XLS.Data;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using CommonAI.Zone;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using CommonAI.Zone.Instance;
using SydeTix.Plugin.Buffs;

namespace SydeTix.Plugin.Skills.Priest
{
    public class Priest_502010 : Priest_500010
    {
        public static int ID = 502010;
        public static int Buff_ID = 502010;
        public static XmdsSkillValue Buff_1_Value;
        public static XmdsSkillValue Buff_LifeTime;
        public static XmdsSkillValue Buff_OverLay;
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
            XmdsBuffPack buffP = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            BuffTemplate bt = buffP.mBuffTemplate;
            bt.IsHarmful = true;
            bt.IsOverlay = true;
            buffP.BindTemplateAndDispose();
            unit.RegistSendBuff(bt);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // Runs on every hit, with no DamagePerID filter.
            XmdsBuff_PropChange buff = param.Attacker.GetRegisBuffVirtual(Buff_ID, 0) as XmdsBuff_PropChange;
            buff.IsPercent = true;
            buff.CurentChangeType = (int)BattleParams.BonusPropType.Res;
            // Negated, so a table value of 10 becomes a 10 percent cut to Res.
            buff.CurrentValue = -GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff_1_Value);

            BuffTemplate bt = param.Attacker.GetRegistBuff(Buff_ID);
            // The cast keeps only the low eight bits, so values above 255 wrap; for example, 300
            // becomes 44.
            bt.MaxOverlay = (byte)GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff_OverLay);
            // Lifetime is set on each hit, before AddBuff is called.
            bt.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff_LifeTime);

            param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
        }
        protected override void OnInitSkillParam()
        {
            base.OnInitSkillParam();
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            InitData(data, out Buff_1_Value, XmdsSkillData.XmdsSkillDataKey.BuffValue1);
            InitData(data, out Buff_OverLay, XmdsSkillData.XmdsSkillDataKey.BuffOverLap1);
            InitData(data, out Buff_LifeTime, XmdsSkillData.XmdsSkillDataKey.LifeTime1);
            InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
            

           
        }
    }
}
