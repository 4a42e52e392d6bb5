/*
 * Implements a monster skill that sets the formula type to None and, on a random roll, changes the
 * hit unit's movement speed by the negated level-based percentage for a level-based time. OnInit
 * registers buff 502030 as harmful. Each successful roll rewrites the attacker's registered
 * instance of that buff and its template, then adds the buff to the hitter with the attacker as
 * source. All numbers are static values loaded by OnInitSkillParam.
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
//改变敌方移动速度20%，持续5秒，出现概率100%。
namespace SydeTix.Plugin.Skills.Monster
{
    public class Monster_10620102 : XmdsSkillBase
    {
        public static int ID = 10620102;

        public override int SkillID { get { return ID; } }

        public static int Buff_ID = 502030;

        public static XmdsSkillValue Buff_Rate;
        public static XmdsSkillValue Buff_Value;
        public static XmdsSkillValue BuffLifeTime;
        public static XmdsSkillValue ThreatValue;

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }
        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // The formula type is set inside the logic step, before the roll, so it applies
            // whether or not the buff lands.
            param.UseFormulaType = BattleParams.FormulaType.None;
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate)))
            {
                // Index 0 selects the first buff of the registered pack, which is cast to the
                // move-speed type.
                XmdsBuff_MoveSpeedChange _buff = (XmdsBuff_MoveSpeedChange)param.Attacker.GetRegisBuffVirtual(Buff_ID, 0);
                // The value is negated, so a data value of 20 becomes a ChangePercent of -20.
                _buff.ChangePercent = -GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Value);
                BuffTemplate bt = param.Attacker.GetRegistBuff(Buff_ID);
                // The duration for the current level is read from the HarmfulTime column.
                bt.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);
                param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
            }
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            XmdsBuffPack buffPack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            BuffTemplate bt = buffPack.mBuffTemplate;
            bt.IsHarmful = true;
            buffPack.BindTemplateAndDispose();
            unit.RegistSendBuff(bt);
        }
        protected override void OnInitSkillParam()
        {
            XmdsSkillData xsd = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            // The chance comes from NormalHitBuff_ID, the amount from EffectType_M and the
            // duration from HarmfulTime.
            InitData(xsd, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.NormalHitBuff_ID);
            InitData(xsd, out Buff_Value, XmdsSkillData.XmdsSkillDataKey.EffectType_M);
            InitData(xsd, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.HarmfulTime);
            InitData(xsd, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }
}
