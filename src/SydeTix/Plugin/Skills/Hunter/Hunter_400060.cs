/*
 * Defines a self-buff skill. OnInit marks buff 400060 as not harmful and registers it on the
 * caster. On each use, OnSkillLogicEvent fetches that registration, sets it to an AddPercent
 * increase taken from data at the current level, writes its lifetime and applies it to the caster
 * itself. No damage handlers are defined.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;
using XmdsCommon.Plugin;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using XmdsBuffs = SydeTix.Plugin.Buffs;

namespace SydeTix.Plugin.Skills.Hunter
{
    /// <summary>
    /// 주력개선
    /// </summary>
    public class Hunter_400060 : XmdsSkillBase
    {
        public static int ID = 400060;

        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        /// <summary>
        /// 지속시간
        /// </summary>
        public static XmdsSkillValue BuffLifeTime;
        /// <summary>
        /// 속도증가량
        /// </summary>
        public static XmdsSkillValue Buff_Value;
        /// <summary>
        /// 어그로
        /// </summary>
        public static XmdsSkillValue ThreatValue;
        /// <summary>
        /// 버프
        /// </summary>
        public static int Buff_1 = 400060;

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // The formula type is set to None before the buff work, since this skill supplies no
            // damage values.
            param.UseFormulaType = BattleParams.FormulaType.None;
            //不良状態 0 で固定
            XmdsBuffs.XmdsBuff_PropChange buff = param.Attacker.GetRegisBuffVirtual(Buff_1, 0) as XmdsBuffs.XmdsBuff_PropChange;
            // The change type, percent flag and value are rewritten on every use, so the caster's
            // current skill level always decides the amount.
            buff.CurentChangeType = XmdsBuffs.XmdsBuffChangeType.AddPercent;
            buff.IsPercent = true;
            buff.CurrentValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Value);
            // The lifetime is written into the registered template before AddBuff, so the applied
            // buff takes this use's duration.
            BuffTemplate buffTemp = param.Attacker.GetRegistBuff(Buff_1);
            buffTemp.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);
            param.Attacker.mUnit.AddBuff(Buff_1, param.Attacker.mUnit);
        }
        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            XmdsBuffs.XmdsBuffPack buff = XmdsBuffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_1);
            XmdsBuffs.XmdsBuff_PropChange b = (XmdsBuffs.XmdsBuff_PropChange)(buff.GetXmdsBuff(XmdsBuffAbility.AttackSpeed));
            BuffTemplate buffTemp = buff.mBuffTemplate;
            // The template is flagged as not harmful before binding and registration.
            buffTemp.IsHarmful = false;
            buff.BindTemplateAndDispose();
            unit.RegistSendBuff(buffTemp);
        }
        protected override void OnInitSkillParam()
        {
            XmdsSkillData sd = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            // The lifetime comes from key 11 and the increase from key 13; threat is read from key
            // 1.
            InitData(sd, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.XmdsParameterKey_11);
            InitData(sd, out Buff_Value, XmdsSkillData.XmdsSkillDataKey.XmdsParameterKey_13);
            InitData(sd, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XmdsParameterKey_1);
        }
    }
}
