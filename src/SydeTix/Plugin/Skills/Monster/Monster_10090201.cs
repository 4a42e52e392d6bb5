/*
 * Defines a monster skill that deals far-attack damage scaled by skill level and, on a random
 * roll, puts a harmful flat reduction of the DP_4 property on the hit unit. OnInit registers buff
 * 1060 with the casting unit, so each successful hit can fetch that registered buff and its
 * template, rewrite them, and add the buff to the hitter. All tuning numbers are static values
 * that OnInitSkillParam fills from this ID's skill data row, so that method must run before any
 * battle event reads them.
 */
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using SydeTix.Plugin.Buffs;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin.Units;
using CommonAI.Zone;
using CommonAI.Zone.Instance;

//统帅 昆虫连斩	
namespace SydeTix.Plugin.Skills.Monster
{
    public class Monster_10090201 : XmdsSkillBase
    {
        public static int ID = 10090201;

        public override int SkillID { get { return ID; } }

        /// <summary>
        /// This is only a default; OnInitSkillParam replaces it with the attack type read from
        /// data.
        /// </summary>
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.FarAtk;
        public static int Buff_ID = 1060;

        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;
        public static XmdsSkillValue Buff_Value;
        public static XmdsSkillValue Buff_Rate;
        public static XmdsSkillValue Buff_LifeTime;
        public static XmdsSkillValue ThreatValue;

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }
        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // CalDamagePer combines the base percentage with the per-level growth for the current
            // skill level.
            int per = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = per;
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }
        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            XmdsBuffPack buffPack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            BuffTemplate bt = buffPack.mBuffTemplate;
            // The harmful flag is set before binding so that the registered template carries it.
            bt.IsHarmful = true;
            buffPack.BindTemplateAndDispose();
            unit.RegistSendBuff(bt);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // Buff_Rate is a percent chance, and the buff is applied only when the attacker's
            // RandomPercent roll with that value returns true.
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate)))
            {
                //属性改变BUFF
                XmdsBuff_PropChange _buff = (XmdsBuff_PropChange)param.Attacker.GetRegisBuffVirtual(Buff_ID, 0);
                // IsPercent is false and the data value is negated below, so a positive number in
                // data becomes a flat reduction.
                _buff.IsPercent = false;
                _buff.CurentChangeType = (int)XmdsBuffProperties.XmdsBuffAbility.DP_4;
                _buff.CurrentValue = -GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Value);
                // This is the template registered in OnInit, and its lifetime is overwritten on
                // each successful hit with the duration for the current level.
                BuffTemplate bt = param.Attacker.GetRegistBuff(Buff_ID);
                bt.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_LifeTime);
                param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
            }
        }
        protected override void OnInitSkillParam()
        {
            XmdsSkillData xsd = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = xsd.GetAtkType();
            InitData(xsd, out DP_1, XmdsSkillData.XmdsSkillDataKey.DamagePer);
            InitData(xsd, out DP_up, XmdsSkillData.XmdsSkillDataKey.DamagePer_Up);
            // The apply chance is read from the NormalHitBuff_ID column of the data row.
            InitData(xsd, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.NormalHitBuff_ID);
            InitData(xsd, out Buff_Value, XmdsSkillData.XmdsSkillDataKey.EffectType_M);
            InitData(xsd, out Buff_LifeTime, XmdsSkillData.XmdsSkillDataKey.HarmfulTime);
            InitData(xsd, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }
}
