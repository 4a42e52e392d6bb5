/*
 * Supplies the numbers for one monster skill from its skill data entry. OnInitSkillParam loads the
 * shared statics once, and the damage percent, damage modify, attack type and threat events read
 * them at the caster's skill level. The events read the statics directly, so OnInitSkillParam must
 * run before any of them.
 */
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin;
namespace SydeTix.Plugin.Skills.Monster
{
    public class Monster_6060903 : XmdsSkillBase 
    {
		public static int ID = 6060903;
		/// <summary>
		/// Only an initial value; OnInitSkillParam sets it from the data table.
		/// </summary>
		public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.PHYSIC_ATTACK;
        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;
        public static XmdsSkillValue DM_1;//伤害修正 

		public static XmdsSkillValue ThreatValue;//仇恨值 40%

		public override int SkillID
        {
            get
            {
                return ID;
            }
        }

		protected override void OnSkillDamagePerEvent(BattleParams param)
		{
			int formulaValue = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
			param.SkillDamagePer = formulaValue; ;
		}

		protected override void OnskillDamageModifyEvent(BattleParams param)
		{
			int dm = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
			param.SkillDamageModify = dm;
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
            AtkType_1 = data.GetAtkType(); 

            InitData(data, out DP_1, XmdsSkillData.XmdsSkillDataKey.DamagePer);
            // The DamageMax key fills DM_1, which the damage modify event uses.
            InitData(data, out DM_1, XmdsSkillData.XmdsSkillDataKey.DamageMax);
            InitData(data, out DP_up, XmdsSkillData.XmdsSkillDataKey.DamagePerClb);

            InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue); 
        }              
    }
}
