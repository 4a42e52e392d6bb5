/*
 * Defines monster skill 6100103, a damaging skill with no buff. OnInitSkillParam reads its table
 * row once into the static values shared by every instance, and the battle events turn those
 * values into level-specific results. The damage percent comes from DP_1 and DP_up through
 * CalDamagePer, the damage modifier from DM_1, and the threat from ThreatValue.
 */
using XmdsCommonServer.Plugin;
using XmdsCommonServer.XLS.Data;
using XmdsCommon.Plugin;
using CommonAI.Zone;
using SydeTix.Plugin.Buffs;

using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;

namespace SydeTix.Plugin.Skills.Monster
{
    public class Monster_6100103 : XmdsSkillBase
    {
        public static int ID = 6100103;
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.ATTACK_TYPE_MAG;

        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;

        public static XmdsSkillValue DM_1;
        public static XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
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
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            // The attack type comes from the table row; until then, AtkType_1 holds the magic
            // default.
            AtkType_1 = data.GetAtkType();

            InitData(data, out DP_1, XmdsSkillData.XmdsSkillDataKey.MasterValue1);
            InitData(data, out DM_1, XmdsSkillData.XmdsSkillDataKey.SlaveValue2);

            InitData(data, out DP_up, XmdsSkillData.XmdsSkillDataKey.MasterValue2);

            // Threat is stored per skill level and evaluated at cast time, like the damage
            // modifier.
            InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.OurProperty1);
        }
    }
}
