/*
 * Defines a plain melee skill with no extra logic. OnInitSkillParam loads attack type, damage
 * percent, per-level value and threat from the table row for ID into static fields shared by every
 * instance. The event overrides read these at the current skill level. Hunter_401010 and
 * Hunter_402010 extend this class.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS;
using XmdsCommonServer.XLS.Data;

namespace SydeTix.Plugin.Skills.Hunter
{
    public class Hunter_400010 : XmdsSkillBase
    {
        public new static int ID = 400010;
        public static XmdsCommonServer.Plugin.XmdsVirtual.AttackType AtkType_1 = XmdsCommonServer.Plugin.XmdsVirtual.AttackType.NEAR_ATTACK;
        
        public static XmdsSkillValue DP_1;

        public static XmdsSkillValue DP_up;

        public static XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // Damage percent from DP_1 and DP_up at the current skill level.
            var dp = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = dp;

        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(
                param.GameSkill.SkillLevel,
                ThreatValue);
        }
     
        protected override void OnInitSkillParam()
        {
            var data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            // Overwrites the NEAR_ATTACK default with the table's attack type.
            AtkType_1 = data.GetAtkType();
            InitData(data, out DP_1, XmdsSkillData.XmdsSkillDataKey.DP1_VALUE);

            InitData(data, out DP_up, XmdsSkillData.XmdsSkillDataKey.DP1_LVL_VALUE);

            InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.THREATE_VALUE);

        }
    }
}
