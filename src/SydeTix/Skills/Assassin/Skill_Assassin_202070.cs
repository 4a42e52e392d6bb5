/*
 * Variant of Assassin_200020 that may also slow the target on its first damage segment.
 * OnSkillLogicEvent runs the base buff logic first. It then rolls Buff_Rate2 at the talent level
 * and applies buff 502030 with a negative speed change and a set lifetime. OnInit registers both
 * the inherited buff and this one. OnInitSkillParam reloads the base statics before reading the
 * slow values from this skill's row.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS;
using XmdsCommonServer.XLS.Data;
using SydeTix.Plugin.Buffs;

namespace SydeTix.Plugin.Skills.Assassin
{
    public class Assassin_202070 : Assassin_200020
    {
        public new static int ID = 202070;

        public static int Buff_ID = 502030;

        public static XmdsSkillValue Buff_Rate2;

        public static XmdsSkillValue BuffLifeTime2;

        public static XmdsSkillValue BuffValue2;

        /// <summary>
        /// Hides the base ThreatValue; OnThreatValueEvent reads this field at the talent level.
        /// </summary>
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

        protected override void OnInit(GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref SkillTemplate template)
        {
            base.OnInit(info, unit, ref template);
            var packBuff = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            var packTemp = packBuff.mBuffTemplate;
            packBuff.BindTemplateAndDispose();
            unit.RegistSendBuff(packTemp);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            base.OnSkillLogicEvent(param);
            if (param.AtkProp.DamagePerID == 1 &&
                param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff_Rate2)))
            {
                // Index 0 of the registered buff is treated as a move-speed change. Its percent is
                // the negated BuffValue2, so a value of 2000 becomes -2000.
                var buff = param.Attacker.GetRegisBuffVirtual(Buff_ID, 0) as
                    XmdsBuff_MoveSpeedChange;
                buff.ChangePercent = -GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, BuffValue2);
                // Lifetime and harmful flag go onto the registered template just before the buff
                // is added to the hitter.
                var bt = param.Attacker.GetRegistBuff(Buff_ID);
                bt.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, BuffLifeTime2);
                bt.IsHarmful = true;
                param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
            }
        }

        protected override void OnInitSkillParam()
        {
            // The base call uses Assassin_200020.ID, so the shared base statics are loaded from
            // row 200020, not from this skill's row.
            base.OnInitSkillParam();
            var data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            {
                 InitData(data, out BuffLifeTime2, XmdsSkillData.XmdsSkillDataKey.FORMULA_VALUE2);

                InitData(data, out Buff_Rate2, XmdsSkillData.XmdsSkillDataKey.FORMULA_VALUE1);

                InitData(data, out BuffValue2, XmdsSkillData.XmdsSkillDataKey.FORMULA_VALUE3);

                InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.THREATE_VALUE);
            }
        }
    }
}
