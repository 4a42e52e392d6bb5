/*
 * Implements a monster skill that sets the formula type to None and, on a random roll, puts a
 * harmful flat reduction on change type 2 of the hit unit. OnInit registers buff 1070 as harmful.
 * Each successful roll rewrites the registered instance's change type, percent flag, value and
 * lifetime, then adds the buff to the hitter with the attacker as source. Threat is computed from
 * TalentSkillLevel, while the roll, the value and the lifetime use SkillLevel, so the two can
 * follow different levels.
 */
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using SydeTix.Plugin.Buffs;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin.Units;
using CommonAI.Zone;
using CommonAI;

//科学家 枪声凑乐曲
//二重奏确率让命中率减少5%，其效果持续3秒、。
namespace SydeTix.Plugin.Skills.Monster
{
    public class Monster_10620103 : XmdsSkillBase
    {
        public static int ID = 10620103;

        public override int SkillID { get { return ID; } }

        public static int Buff_ID = 1070;

        public static XmdsSkillValue Buff_Value;
        public static XmdsSkillValue Buff_LifeTime;
        public static XmdsSkillValue Buff_Rate;
        public static XmdsSkillValue ThreatValue;

        protected override void OnThreatValueEvent(BattleParams param)
        {
            //二重奏不是主动技能需要读取主动技能等级攻击
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }
        
        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            XmdsBuffPack buffPack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            XmdsBuff_PropChange buff = (XmdsBuff_PropChange)buffPack.GetXmdsBuff(XmdsBuffProperties.XmdsBuffAbility.HITCount);
            BuffTemplate bt = buffPack.mBuffTemplate;
            bt.IsHarmful = true;
            buffPack.BindTemplateAndDispose();
            unit.RegistSendBuff(bt);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            param.UseFormulaType = BattleParams.FormulaType.None;
            // Buff_Rate, read from the NormalHitBuff_ID column, is the percent chance; when the
            // roll fails the hit gets no buff.
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate)))
            {
                XmdsBuff_PropChange _buff = _buff = param.Attacker.GetRegisBuffVirtual(Buff_ID, 0) as XmdsBuff_PropChange;
                _buff.CurentChangeType = 2;
                _buff.IsPercent = false;
                // Example: a data value of 5 at this level becomes -5, which is a flat change
                // because IsPercent is false.
                _buff.CurrentValue = -GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Value);
                BuffTemplate bt = param.Attacker.GetRegistBuff(Buff_ID);
                // The lifetime is written into the shared registered template, so it applies to
                // this addition and to later ones until it is rewritten.
                bt.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_LifeTime);
                param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
            }
        }
        protected override void OnInitSkillParam()
        {
            XmdsSkillData xsd = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            // The amount comes from EffectType_M and the duration from HarmfulTime.
            InitData(xsd, out Buff_Value, XmdsSkillData.XmdsSkillDataKey.EffectType_M);
            InitData(xsd, out Buff_LifeTime, XmdsSkillData.XmdsSkillDataKey.HarmfulTime);
            InitData(xsd, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.NormalHitBuff_ID);
            InitData(xsd, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }
}
