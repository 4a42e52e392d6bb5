/*
 * Defines a plain damaging skill with no buffs. OnInitSkillParam loads its static values once from
 * skill data, and the per-hit handlers copy the damage percent, attack type and threat value for
 * the current skill level into BattleParams.
 */
using CommonAI.Zone;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;
using XmdsCommon.Plugin;

namespace SydeTix.Plugin.Skills.Hunter
{
    /// <summary>
    /// 루샨 콜드 샷
    /// </summary>
    public class Hunter_400030 : XmdsSkillBase
    {
        public static int ID = 400030;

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
        /// 공격 타입
        /// </summary>
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Physical;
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
        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }
        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnInitSkillParam()
        {
            // These fields are static, so every unit using this skill reads the same loaded
            // values. The data also replaces the Physical default of AtkType_1.
            XmdsSkillData sd = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = sd.GetAtkType();
            InitData(sd, out DP_1, XmdsSkillData.XmdsSkillDataKey.XmdsParameterKey_6);
            InitData(sd, out DP_up, XmdsSkillData.XmdsSkillDataKey.XmdsParameterKey_7);
            InitData(sd, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XmdsParameterKey_1);
        }
    }
}
