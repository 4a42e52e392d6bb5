/*
 * Sets up one monster skill with physical damage by default. Damage percent, flat modifier and
 * threat are read from the skill data row for ID into static fields by OnInitSkillParam. Each
 * battle hook then reads those fields at the caster's skill level.
 */
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.XLS.Data;

namespace SydeTix.Plugin.Skills.Monster
{
    public class Monster_10510403 : XmdsSkillBase
    {
        public static int ID = 10510403;
        /// <summary>
        /// This is only a default; OnInitSkillParam replaces it with the data row's attack type.
        /// </summary>
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Phy;

        /// <summary>
        /// These are static and shared across instances. They are not assigned until
        /// OnInitSkillParam runs.
        /// </summary>
        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;
        public static XmdsSkillValue DM_1;
        public static XmdsSkillValue ThreatValue;

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // Combines the base percent and the per-level increase through CalDamagePer at the
            // current skill level.
            int Damage = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = Damage;
        }
        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int Damage = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = Damage;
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
            // Each InitData call below maps one column of this row into the matching static field.
            XmdsSkillData sdata = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = sdata.GetAtkType();
            InitData(sdata, out DP_1, XmdsSkillData.XmdsSkillDataKey.DamageBasePercent);
            InitData(sdata, out DM_1, XmdsSkillData.XmdsSkillDataKey.ModifyDamage);
            InitData(sdata, out DP_up, XmdsSkillData.XmdsSkillDataKey.DamageUpPercent);
            InitData(sdata, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.AddHatredValue);
        }

        public override int SkillID
        {
            get { return ID; }
        }
    }
}
