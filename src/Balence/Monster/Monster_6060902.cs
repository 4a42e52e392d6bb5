/*
 * Defines a monster skill that summons helper units instead of dealing formula damage. A handler
 * registered in OnRegistEvent sets the formula type to None, and OnSkillLogicEvent calls
 * callMonster only when the attack's DamagePerID equals 1. callMonster first trims the caster's
 * summon list to make room. It then places each new unit near the caster, has it guard the caster
 * and records it in the caster's list. The limit, count and lifetime all come from the skill data
 * read in OnInitSkillParam.
 */
using CommonAI.RTS.Manhattan;
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.Units;

using XmdsCommonServer.Plugin.XmdsSkillTemplate;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;



using CommonLang;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using static XmdsCommon.Plugin.XmdsSkillProperties;
using XmdsCommonServer.XLS;
using CommonAI.Zone;
using CommonAI.Zone.Helper;

namespace SydeTix.Plugin.Skills.Monster
{
	public class Monster_6060902 : XmdsSkillBase
	{
		public static int ID = 6060902;
		public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.PHYSIC_ATTACK;
		public static int SummonUnit_ID = 60613;//召唤怪物 牧师

		public static XmdsSkillValue SummonLimit;//召唤频率数量
		public static XmdsSkillValue SummonUnit_LifeTime;//召唤怪物的存活时间
		public static XmdsSkillValue ThreatValue;//仇恨值 50%
		public static XmdsSkillValue SumUnitCount;//召唤数量

		public override int SkillID
		{
			get
			{
				return ID;
			}
		}

		protected override void OnAttackTypeEvent(BattleParams param)
		{
			param.AttackType = AtkType_1;
		}

		protected override void OnThreatValueEvent(BattleParams param)
		{
			param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
		}

		protected override void OnRegistEvent()
		{
			RegistEvent(EventType.UseFormluaType, OnUseFormluaTypeEvent);
			base.OnRegistEvent();
		}

		private void OnUseFormluaTypeEvent(BattleParams param)
		{
			param.UseFormulaType = BattleParams.FormulaType.None;
		}

		protected override void OnSkillLogicEvent(BattleParams param)
		{
			if (param.AtkProp.DamagePerID == 1)
			{
				callMonster( param, SummonUnit_ID);
			}
		}

		protected void callMonster(BattleParams param,int templateID)
		{
			UnitInfo unitInfo = XmdsBattleSkill.GetUnitInfo(templateID);
			int SL = GetTargetFormulaValue(param.GameSkill.SkillLevel, SummonLimit);//召唤上限
			int SC = GetTargetFormulaValue(param.GameSkill.SkillLevel, SumUnitCount);//召唤数量
			XmdsVirtual_Monster xmMonster = param.Attacker as XmdsVirtual_Monster;
			XmdsVirtual block = null;
			// Trimming and list tracking happen only when the caster is a monster; any other
			// caster summons with no limit check.
			if (xmMonster != null)//必须是魔物
			{
				int cc = xmMonster.GetSummonUnitListCount();
				// Kills expired summons until the new batch fits. With SL 20, SC 2 and 19 current
				// summons, 21 > 20 kills one, then 20 > 20 fails and the loop stops. If no summon
				// has expired, the loop breaks and the batch is still added.
				while (cc+SC > SL)//删掉超额的
				{
					block = xmMonster.GetFirstTimesupSummonUnit();					
					if (block  != null)//找到一個了時間到的
					{
						block.mUnit.kill(null);
						cc--;
					}
					else
					{
						break;
					}
				}								
			}
			for (int i = 0; i < SC; i++) //召唤数量
			{
				// A random walkable node within radius 2 of the caster is found for each summon,
				// so units of one batch can land on different spots.
				AstarManhattan.MMapNode mapNode = param.Attacker.mUnit.Parent.PathFinder.FindNearRandomMoveableNode(param.Attacker.mUnit.RandomN, param.Attacker.mUnit.X, param.Attacker.mUnit.Y, 2f, true);//从释放怪物技能的对象附近找一个可以移动的坐标点
				AddUnitEvent addUnitEvent = null;
				// LifeTimeMS is written into the UnitInfo before AddUnit. The new unit joins the
				// caster's force at the caster's level and direction, with the caster passed as
				// its summoner.
				unitInfo.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, SummonUnit_LifeTime);
				XmdsInstanceMonster monsterNew = param.Attacker.mUnit.Parent.AddUnit(unitInfo, unitInfo.Name, param.Attacker.mUnit.Force, param.Attacker.GetUnitLv(), mapNode.PosX, mapNode.PosY, param.Attacker.mUnit.Direction, out addUnitEvent, param.Attacker.mUnit) as XmdsInstanceMonster;//传一个当前怪物召唤对象当召唤者
				XmdsVirtual monsterVTL = monsterNew.Virtual as XmdsVirtual;
				monsterNew.guardUnit(param.Attacker.mUnit);//守护当前怪物
				if (xmMonster != null)//必须是魔物
				{
					xmMonster.AddSummonUnitList(monsterNew.Virtual as XmdsVirtual);
				}
			}
		}

		protected override void OnInitSkillParam()
		{
			XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
			AtkType_1 = data.GetAtkType();

			
			//召唤频率数量 20 召唤数量 2
			InitData(data, out SummonLimit, XmdsSkillData.XmdsSkillDataKey.BulletSpeed);
			//持续时间60
			InitData(data, out SummonUnit_LifeTime, XmdsSkillData.XmdsSkillDataKey.BuffLifeTime);
			//召唤数量
			InitData(data, out SumUnitCount, XmdsSkillData.XmdsSkillDataKey.ConsumeHP);

			//仇恨值50
			InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
		}
	}
}
