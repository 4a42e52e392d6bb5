/*
 * Defines a monster skill that deals table-driven damage and may stun the target. Its static
 * values come from the skill data entry in OnInitSkillParam. OnInit registers buff 1080 on the
 * casting unit as a harmful buff it can send. On each hit, OnSkillLogicEvent rolls the buff rate
 * and, on success, sets the lifetime on the attacker's registered template and adds the buff to
 * the hitter. The template itself is changed, so it keeps the lifetime from the latest successful
 * roll.
 */
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin;
using SydeTix.Plugin.Buffs;
using CommonAI.Zone;
namespace SydeTix.Plugin.Skills.Monster
{
	public class Monster_6060803 : XmdsSkillBase
    {
		public static int ID = 6060803;
		public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.ENERGY_ATTACK;
		public static int Buff_ID = 1080; //昏迷1秒
                
        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;
        public static XmdsSkillValue DM_1;//伤害修正

		public static XmdsSkillValue Buff_Rate;//Buff触发几率 35%
		public static XmdsSkillValue BuffLifeTime;//Buff持续时间 1秒

		public static XmdsSkillValue ThreatValue;//仇恨值 50%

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
			int dm = GetTargetFormulaValue(param.GameSkill.SkillLevel,DM_1);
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

		protected override void OnSkillLogicEvent(BattleParams param)
		{
			// Buff_Rate at the skill level is the percent passed to RandomPercent; when the roll
			// fails, no stun is applied.
			if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate)))
			{
				XmdsBuff_Stun buffSlow = (XmdsBuff_Stun)param.Attacker.GetRegisBuffVirtual(Buff_ID, 0) ;
				BuffTemplate bt = param.Attacker.GetRegistBuff(Buff_ID);
				// The lifetime is set on the template before AddBuff so that the call follows this
				// cast's skill level; BuffLifeTime is in milliseconds.
				bt.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);
				param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
			}
		}

		protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
		{
			XmdsBuffPack bp = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
			BuffTemplate bt = bp.mBuffTemplate;
			// The template is taken from the pack and marked harmful before
			// BindTemplateAndDispose, and it is registered on the unit afterwards.
			bt.IsHarmful = true;										
			bp.BindTemplateAndDispose();	
			unit.RegistSendBuff(bt);			
		}

		protected override void OnInitSkillParam()
        {
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = data.GetAtkType(); 

            InitData(data, out DP_1, XmdsSkillData.XmdsSkillDataKey.DamagePer);
            InitData(data, out DM_1, XmdsSkillData.XmdsSkillDataKey.DamageMax);
            InitData(data, out DP_up, XmdsSkillData.XmdsSkillDataKey.DamagePerClb);
			InitData(data, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.BuffLifeTime);
			InitData(data, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.BuffRate);

			InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }
}
