/*
 * Defines a monster skill that picks a random target from its hate list, deals table-driven
 * damage, may apply buff 202030 to the hitter, and then wipes its own threat. OnInit registers the
 * buff as harmful and hooks two unit events. One hook chooses the target before launch, and the
 * other clears the caster's threat once this skill finishes. OnSkillLogicEvent rolls Buff_Rate on
 * each hit and writes the buff lifetime into the attacker's registered template before adding the
 * buff.
 */
using System;
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.Units;
using XmdsCommonServer.Plugin.XmdsSkillTemplate;
using CommonLang;
using CommonAI.Zone.Helper;
using CommonAI.Zone;
using SydeTix.Plugin.Buffs;
namespace SydeTix.Plugin.Skills.Monster
{
    public class Monster_6061002 : XmdsSkillBase 
    {
		public static int ID = 6061002;
		public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.ENERGY_ATTACK;
		public static int Buff_ID = 202030;//1替身Buff技能编号

        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;
        public static XmdsSkillValue DM_1;//伤害修正

		public static XmdsSkillValue Buff_LifeTime;//持续时间 2s 
		public static XmdsSkillValue Buff_Rate;//Buff触发几率 25%

		public static XmdsSkillValue ThreatValue;//仇恨值 10%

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

		protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
		{
			XmdsBuffPack bp = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
			XmdsBuff_Silent sb = (XmdsBuff_Silent)bp.GetXmdsBuff(XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffAbility.Silent);
			BuffTemplate bt = bp.mBuffTemplate;
			bt.IsHarmful = true;
			bp.BindTemplateAndDispose();

			unit.RegistSendBuff(bt);
			unit.RegistTryLaunchSkillEvent(OnTryLaunchSkillEventHandle, info, false);
			unit.RegistLaunchSkillOver(OnLaunchSkillOver, info, false);
		}

		/// <summary>
		/// 手动选择要攻击的目标
		/// </summary>
		protected virtual bool OnTryLaunchSkillEventHandle(ref InstanceUnit.SkillState skill, XmdsVirtual launcher, ref InstanceUnit.LaunchSkillParam param)
		{
			// The list is taken from a pool and returned to it when the using block ends, so it
			// must not be kept past this method.
			using (ListObjectPool<HateSystem.HateInfo>.AutoReleaseList unitList = ListObjectPool<HateSystem.HateInfo>.AllocAutoRelease())
			{
				launcher.mHateSystem.GetHateList(unitList);
				// N is drawn with Next(1, 5) and clamped to the last index once it reaches the
				// list size; with three entries, a draw of 4 becomes index 2. Because the draw
				// starts at 1, index 0 is chosen only when the list has a single entry.
				int N = ((InstanceZoneObject)launcher.mUnit).RandomN.Next(1, 5);
				// With an empty list, or an entry without a unit, TargetUnitID stays as it was and
				// the launch still goes ahead, because the handler always returns true.
				if (unitList != null && unitList.Count > 0)
				{
					if (N >= unitList.Count)
					{
						N = unitList.Count - 1;
						N = Math.Max(0,N);
					}

					HateSystem.HateInfo info = unitList[N];
					if (info != null && info.Unit != null)
					{
						param.TargetUnitID = info.Unit.ID;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// 消除自身的仇恨值
		/// </summary>
		protected virtual int OnLaunchSkillOver(int costEnergy, XmdsVirtual attacker, InstanceUnit.SkillState state)
		{
			// The finished skill's ID is compared with SkillID, so only this skill clears threat;
			// costEnergy is returned unchanged.
			if (state.Data.ID == SkillID)
			{
				attacker.mHateSystem.ClearAllThreatValue();
			}
			return costEnergy;
		}

		protected override void OnSkillLogicEvent(BattleParams param)
        {
			if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate)))
			{
				BuffTemplate bt = param.Attacker.GetRegistBuff(Buff_ID);
				bt.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_LifeTime);
				param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
			}
		}

		protected override void OnInitSkillParam()
        {
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = data.GetAtkType();

            InitData(data, out DP_1, XmdsSkillData.XmdsSkillDataKey.DamagePer);
            InitData(data, out DM_1, XmdsSkillData.XmdsSkillDataKey.DamageMax);
            InitData(data, out DP_up, XmdsSkillData.XmdsSkillDataKey.DamagePerClb);
            InitData(data, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.BuffRate);
            InitData(data, out Buff_LifeTime, XmdsSkillData.XmdsSkillDataKey.BuffLifeTime);

            InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }
}
