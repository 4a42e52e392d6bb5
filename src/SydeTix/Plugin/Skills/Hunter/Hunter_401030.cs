/*
 * Defines a damaging skill that may apply buff 302030 to the target; OnInit sets that buff up as
 * harmful and registers it on the caster. OnInitSkillParam loads damage, modifier, duration,
 * chance and threat values. The damage, attack-type and threat handlers fill BattleParams.
 * OnSkillLogicEvent rolls the chance, writes the duration into the registered template and adds
 * the buff with the attacker as sender.
 */
using CommonAI.Zone;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;
using XmdsCommon.Plugin;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using XmdsBuffs = SydeTix.Plugin.Buffs;

namespace SydeTix.Plugin.Skills.Hunter
{
    /// <summary>
    /// 루샨 콜드 샷
    /// </summary>
    public class Hunter_401030 : XmdsSkillBase
    {
        public static int ID = 401030;

        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        // 조합1
        /// <summary>
        /// 초기 데미지
        /// </summary>
        public static XmdsSkillValue DP_1;
        /// <summary>
        /// 레벨당 증가하는 데미지
        /// </summary>
        public static XmdsSkillValue DP_up;
        /// <summary>
        /// 데미지 수정
        /// </summary>
        public static XmdsSkillValue DM_1;
        /// <summary>
        /// 공격 타입
        /// </summary>
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Physical;
        /// <summary>
        /// 스킬로 결정되는 지속시간
        /// </summary>
        public static XmdsSkillValue BuffLifeTime;
        /// <summary>
        /// 확률
        /// </summary>
        public static XmdsSkillValue Buff_Rate;
        /// <summary>
        /// 버프
        /// </summary>
        public static int Buff_1 = 302030;
        /// <summary>
        /// 어그로
        /// </summary>
        public static XmdsSkillValue ThreatValue;

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // The damage percent is computed from the base value and the per-level value at the
            // current skill level.
            int val = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = val;
        }
        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int val = 0;
            // The damage modifier is read at the current skill level and replaces any earlier
            // value in the params.
            val = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = val;
        }
        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }
        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }
        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // The roll uses the chance value at the current level. On a failed roll nothing is
            // applied and the template's duration is left as it was.
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate)))
            {
                CommonAI.Zone.BuffTemplate buff = param.Attacker.GetRegistBuff(Buff_1);
                // The duration is written into the caster's registered template just before
                // AddBuff, so each application reflects the caster's current level.
                buff.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);
                param.Hitter.mUnit.AddBuff(Buff_1, param.Attacker.mUnit);
            }
        }
        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            XmdsBuffs.XmdsBuffPack buff = XmdsBuffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_1);
            XmdsBuffs.XmdsBuff_Frozen frozen = (XmdsBuffs.XmdsBuff_Frozen)(buff.GetXmdsBuff(XmdsBuffAbility.Frozen));
            CommonAI.Zone.BuffTemplate buffTemp = buff.mBuffTemplate;
            // The template is marked harmful before binding, then registered on the caster so
            // OnSkillLogicEvent can fetch it through GetRegistBuff.
            buffTemp.IsHarmful = true;
            buff.BindTemplateAndDispose();
            unit.RegistSendBuff(buffTemp);
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData sd = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = sd.GetAtkType();
            InitData(sd, out DP_1, XmdsSkillData.XmdsSkillDataKey.XmdsParameterKey_6);
            InitData(sd, out DP_up, XmdsSkillData.XmdsSkillDataKey.XmdsParameterKey_7);
            InitData(sd, out DM_1, XmdsSkillData.XmdsSkillDataKey.XmdsParameterKey_9);
            InitData(sd, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.XmdsParameterKey_11);
            // The chance comes from key 10 and the duration from key 11; both are evaluated at
            // SkillLevel.
            InitData(sd, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.XmdsParameterKey_10);
            InitData(sd, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XmdsParameterKey_1);
        }
    }
}
