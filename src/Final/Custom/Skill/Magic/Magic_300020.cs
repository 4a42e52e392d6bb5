/*
 * Defines a magic attack skill with no extra effect. Each battle event fills param from static
 * values loaded for ID: a damage percentage, a flat damage modifier, the attack type and threat,
 * all at the cast's skill level. OnInitSkillParam must run before these events, because they read
 * the static fields it assigns.
 */
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommon.Plugin;
using SydeTix.Plugin.Skills;
using XmdsCommonServer.XLS.Data;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommonServer.Plugin;

namespace SydeTix.Plugin.Skills.Magic
{
    public class Magic_300020:XmdsSkillBase
    {

        public static int ID = 300020;
        //伤害
        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;

        /// <summary>
        /// The flat damage modifier comes from the DamageModify column. Magic_301020 also reads it
        /// for its first damage part.
        /// </summary>
        public static XmdsSkillValue DM_1;
        public static XmdsSkillValue ThreatValue;
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Magic;

        
        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            int hurtper = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = hurtper;
        }

        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int value = 0;
            // The level's value is assigned to param, replacing whatever modifier param held
            // before.
            value = GetTargetFormulaValue(param.GameSkill.SkillLevel,DM_1);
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
            XmdsSkillData mXmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            // The attack type from the skill data replaces the Magic default given at declaration.
            AtkType_1 = mXmdsSkillData.GetAtkType();
            InitData(mXmdsSkillData, out DP_1, XmdsSkillData.XmdsSkillDataKey.DamagePer);
            InitData(mXmdsSkillData, out DP_up, XmdsSkillData.XmdsSkillDataKey.DamagePerIncrement);
            InitData(mXmdsSkillData, out DM_1, XmdsSkillData.XmdsSkillDataKey.DamageModify);
            InitData(mXmdsSkillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }
}
