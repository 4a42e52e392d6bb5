/*
 * Defines a monster skill whose hooks set a damage percentage from DP_1 and DP_up, a flat damage
 * modifier from DM_1, the attack type and a threat amount on BattleParams. All are evaluated at
 * the skill's level. OnInitSkillParam loads the inputs from the table entry for ID into static
 * fields. All instances share those fields, and the hooks expect them to be loaded first.
 */
using CommonAI.Zone;
using XmdsCommon.Plugin;
using static XmdsCommonServer.Plugin.XmdsVirtual;
using XmdsCommonServer.XLS.Data;
using SydeTix;
using SydeTix.Plugin.Buffs;
using SydeTix.Plugin.Skills.Monster;

namespace SydeTix.Plugin.Skills.Monster
{
    public class Monster_2053 : XmdsSkillBase
    {
        public static int ID = 2053;
        /// <summary>
        /// Starting attack type; the table's attack type replaces it in OnInitSkillParam.
        /// </summary>
        public static AttackType AtkType_1 = (AttackType)1;

        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;
        public static XmdsSkillValue DM_1;
        public static XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // The damage percentage is base DP_1 with per-level growth DP_up, evaluated by
            // CalDamagePer.
            int value = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = value;
        }

        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int value = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = value;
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
            XmdsSkillData data = XmdsCommonServer.Plugin.XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            AtkType_1 = data.GetAtkType();
            // InitData links SE_Value_7 to DP_1, SE_Value_10 to DM_1, SE_Value_8 to DP_up, and
            // mReactionScore to ThreatValue.
            InitData(data, out DP_1, XmdsSkillData.XmdsSkillDataKey.SE_Value_7);
            InitData(data, out DM_1, XmdsSkillData.XmdsSkillDataKey.SE_Value_10);
            InitData(data, out DP_up, XmdsSkillData.XmdsSkillDataKey.SE_Value_8);
            InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.mReactionScore);
        }
    }
}
