/*
 * A plain attack-type skill whose damage percent grows with skill level. OnInitSkillParam loads
 * the attack type, the base and per-level damage values and the threat. The battle events then
 * hand these to the hit through BattleParams.
 */
using XmdsCommon.Plugin;
using CommonAI.Zone.Instance;
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin;

namespace SydeTix.Plugin.Skills.Sword
{
    public class Sword_100010 : XmdsSkillBase
    {
        public static int ID = 100010;

        public override int SkillID
        {
            get { return ID; }
        }

        /// <summary>
        /// The default attack type until OnInitSkillParam replaces it with the type from the skill
        /// data.
        /// </summary>
        public static XmdsCommonServer.Plugin.XmdsVirtual.AttackType AtkType_1 = XmdsCommonServer.Plugin.XmdsVirtual.AttackType.Atk;


        public static XmdsCommonServer.XLS.Data.XmdsSkillValue DP_1;

        public static XmdsCommonServer.XLS.Data.XmdsSkillValue DP_up;


        public static XmdsCommonServer.XLS.Data.XmdsSkillValue ThreatValue;


        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // CalDamagePer combines the base and growth values at the caster's skill level.
            int dp = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = dp;
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            // Threat scales with the plain skill level.
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }


        protected override void OnInitSkillParam()
        {
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = data.GetAtkType();
            InitData(data, out DP_1, XmdsSkillData.XmdsSkillDataKey.DP_1);
            InitData(data, out DP_up, XmdsSkillData.XmdsSkillDataKey.DP_up);
            InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }





    }
}
