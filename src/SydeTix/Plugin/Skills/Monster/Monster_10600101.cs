/*
 * Defines a monster skill that only deals damage, with no buff or special branch. OnInitSkillParam
 * reads the attack type and four values from the data row keyed by ID into static fields. Each hit
 * then sets the damage percent, flat damage modifier, attack type and threat from those values at
 * the skill's level. All instances share the static fields.
 */
using XmdsCommonServer.Plugin;
using XmdsCommonServer.XLS.Data;
using XmdsCommon.Plugin;
using CommonAI.Zone;
using SydeTix.Plugin.Buffs;

namespace SydeTix.Plugin.Skills.Monster
{
    public class Monster_10600101 : XmdsSkillBase
    {
        /// <summary>
        /// Used both as SkillID and as the key of the data row.
        /// </summary>
        public static int ID = 10600101;
        /// <summary>
        /// Magic is only the starting value; the data row's attack type overwrites it.
        /// </summary>
        public static XmdsCommonServer.Plugin.XmdsVirtual.AttackType AtkType_1 = XmdsCommonServer.Plugin.XmdsVirtual.AttackType.e_magic_atk;

        public static XmdsCommonServer.XLS.Data.XmdsSkillValue DP_1;
        public static XmdsCommonServer.XLS.Data.XmdsSkillValue DP_up;
        public static XmdsCommonServer.XLS.Data.XmdsSkillValue DM_1;
        public static XmdsCommonServer.XLS.Data.XmdsSkillValue ThreatValue;
        public override int SkillID
        {
            get
            {
                return ID;
            }
        }
        protected override void OnSkillDamagePerEvent(BattleParams param)
        {

            // Set on every hit from DP_1 and DP_up at this level; there is no DamagePerID check.
            int value = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = value;
        }
        protected override void OnskillDamageModifyEvent(BattleParams param)
        {

            int value = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            // Flat modifier from DM_1 at this level.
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
            // Reloading updates the static fields for all instances of this skill.
            XmdsSkillData xmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            AtkType_1 = xmdsSkillData.GetAtkType();

            InitData(xmdsSkillData, out DP_1, XmdsSkillData.XmdsSkillDataKey.SkillValue_6);
            InitData(xmdsSkillData, out DM_1, XmdsSkillData.XmdsSkillDataKey.SkillValue_9);
            InitData(xmdsSkillData, out DP_up, XmdsSkillData.XmdsSkillDataKey.SkillValue_7);
            InitData(xmdsSkillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.SkillValue_1);
        }
    }
}
