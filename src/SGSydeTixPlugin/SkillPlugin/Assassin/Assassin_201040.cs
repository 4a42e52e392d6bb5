/*
 * Extends Assassin_200040 by adding crit rate, scaled by talent level, to each damage calculation
 * through a CritRateAdd event. It overrides the state-end handler so that the end of this skill's
 * state removes Assassin_200040.TargetBuffID from the owner. OnInit registers only that handler.
 * Parameters load after the base class's own.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using SydeTix.Plugin.Buffs;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;

namespace SydeTix.Plugin.Skills.Assassin
{
    /// <summary>
    /// 刺客之王潇然2阶技能类
    /// </summary>
	public class Assassin_201040 : Assassin_200040
	{
		public static int ID = 201040;
		/// <summary>
		/// 暴击增加
		/// </summary>
		public static XmdsSkillValue CritAddPer;

        public static XmdsSkillValue ThreatValue;
		/// <summary>
		/// 重写SkillID属性
		/// </summary>
		public override int SkillID
		{
			get
			{
				return Assassin_201040.ID;
			}
		}

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = base.GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Assassin_201040.ThreatValue);
        }
		/// <summary>
		/// 重写OnRegistEvent处理函数
		/// </summary>
		protected override void OnRegistEvent()
		{
			// The crit handler is registered before the base events.
			RegistEvent(XmdsSkillBase.EventType.CritRateAdd, new XmdsSkillBase.ScriptHandler(this.OnCritAddEvent));
			base.OnRegistEvent();
		}
		/// <summary>
		/// 暴击增加
		/// </summary>
		/// <param name="param">战斗参数对象</param>
		private void OnCritAddEvent(BattleParams param)
		{
			// Overwrites CritAdd with the CritAddPer value at the talent level.
			param.CritAdd = GetTargetFormulaValue(
                param.GameSkill.TalentSkillLevel,
                Assassin_201040.CritAddPer);
		}
		/// <summary>
		/// 重写OnStateEndEvent处理函数
		/// </summary>
		/// <param name="owner">技能施放者</param>
		/// <param name="state">技能状态对象</param>
		/// <param name="gs">技能对象</param>
		protected override void OnStateEndEvent(XmdsVirtual owner, InstanceUnit.StateSkill state, GameSkill gs)
		{
			// Only the end of this skill's state, matched by its own ID, removes the buff.
			if (state.SkillData.ID == Assassin_201040.ID)
			{
				owner.mUnit.removeBuff(Assassin_200040.TargetBuffID, "code");
			}
		}
		/// <summary>
		/// 重写OnInit处理函数
		/// </summary>
		protected override void OnInit(GameSkill info, XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
		{
			//注册技能状态结束事件处理函数
			unit.RegistStateSkillEndEvent(new IStateSkillEnd(this.OnStateEndEvent), info, false);			
		}
		/// <summary>
		/// 重写初始化技能参数处理函数
		/// </summary>
		protected override void OnInitSkillParam()
		{
			// Base parameters load first, and this skill's Param2 and threat are added after them.
			base.OnInitSkillParam();
			XmdsSkillData xmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(Assassin_201040.ID);
			base.InitData(xmdsSkillData, out Assassin_201040.CritAddPer, XmdsSkillData.XmdsSkillDataKey.Param2);
            base.InitData(xmdsSkillData, out Assassin_201040.ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
		}
	}
}
