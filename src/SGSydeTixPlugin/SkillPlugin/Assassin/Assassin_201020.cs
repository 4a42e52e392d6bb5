/*
 * Builds a physical damage skill whose bonus damage grows with the caster's stacks of buff 200010,
 * the buff Assassin_200030 grants. OnRegistEvent adds a SkillDamageAdd handler, and it reads the
 * stack count on each damage calculation. OnInit registers only a state-skill-end handler, which
 * removes that buff when this skill's state ends. Damage percent, modifier, attack type, threat
 * and per-stack bonus are loaded per level from this skill's data.
 */
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using SydeTix.Plugin.Buffs;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;

namespace SydeTix.Plugin.Skills.Assassin
{
    /// <summary>
    /// 刺客之王晓予2阶技能类
    /// </summary>
    public class Assassin_201020 : XmdsSkillBase
	{
		//晓予
		public static int ID = 201020;
		/// <summary>
		/// 0级伤害系数
		/// </summary>
		public static XmdsSkillValue DP_1;
		/// <summary>
		/// 伤害系数增量
		/// </summary>
		public static XmdsSkillValue DP_up;
		/// <summary>
		/// 伤害附加
		/// </summary>
		public static XmdsSkillValue DM_1;

		public static XmdsSkillValue ThreatValue;
		/// <summary>
		/// 技能伤害的攻击类型，默认的
		/// </summary>
		public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Phy;
		/// <summary>
		/// 目标BUFF的ID
		/// </summary>
		public static int TargetBuffID = 200010;
		/// <summary>
		/// 重写SkillID属性
		/// </summary>
		public override int SkillID
		{
			get
			{
				return Assassin_201020.ID;
			}
		}
		//额外伤害
        public static XmdsSkillValue Damage_up;
		/// <summary>
		/// 重写OnRegistEvent处理函数
		/// </summary>
		protected override void OnRegistEvent()
		{
			// The damage-add handler is registered before the base class registers its own events.
			RegistEvent(XmdsSkillBase.EventType.SkillDamageAdd, new XmdsSkillBase.ScriptHandler(this.OnSkillDamageAddEvent));
			base.OnRegistEvent();
		}
		/// <summary>
		/// 重写OnSkillDamagePerEvent处理函数
		/// </summary>
		/// <param name="param">战斗参数对象</param>  
		protected override void OnSkillDamagePerEvent(BattleParams param)
		{
			// Combines the base coefficient DP_1 with the per-level increment DP_up at the current
			// skill level.
			int result = CalDamagePer(Assassin_201020.DP_1, Assassin_201020.DP_up, param.GameSkill.SkillLevel);
			param.SkillDamagePer = result;
		}
		/// <summary>
		/// 重写OnskillDamageModifyEvent处理函数
		/// </summary>
		/// <param name="param">战斗参数对象</param>  
		protected override void OnskillDamageModifyEvent(BattleParams param)
		{
			int num = 0;
			num = GetTargetFormulaValue(param.GameSkill.SkillLevel, Assassin_201020.DM_1);
			param.SkillDamageModify = num;
		}
		/// <summary>
		/// 重写OnAttackTypeEvent处理函数
		/// </summary>
		/// <param name="param">战斗参数对象</param> 
		protected override void OnAttackTypeEvent(BattleParams param)
		{
			param.AttackType = Assassin_201020.AtkType_1;
		}
        
        protected override void OnThreatValueEvent(BattleParams param)
        {
                param.ThreatValue = base.GetTargetFormulaValue(param.GameSkill.SkillLevel, Assassin_201020.ThreatValue);
        }
		private void OnSkillDamageAddEvent(BattleParams param)
		{
			// Looks on the attacker, not the target, for the stacking buff.
			InstanceUnit.BuffState buffState = param.Attacker.mUnit.GetBuffByID(Assassin_201020.TargetBuffID);
			if (buffState != null)
			{
				// OverlayLevel starts from zero, so an OverlayLevel of 2 counts as 3 stacks. With
				// a Damage_up of 100 this gives a SkillDamageAdd of 300. Without the buff,
				// SkillDamageAdd is left as it was.
				int num = buffState.OverlayLevel + 1;
				int num1 = GetTargetFormulaValue(param.GameSkill.SkillLevel, Assassin_201020.Damage_up);
				param.SkillDamageAdd = num1 * num;
			}
		}
        private void OnStateEndEvent(XmdsVirtual owner, InstanceUnit.StateSkill state, GameSkill gs)
		{
			// The handler is registered on the unit, so only the end of this skill's own state
			// clears the stacks.
			if (state.SkillData.ID == Assassin_201020.ID)
			{
				owner.mUnit.removeBuff(Assassin_201020.TargetBuffID, "code");
			}
		}


		/// <summary>
		/// Registers only the end handler and does not call base.OnInit.
		/// </summary>
		protected override void OnInit(GameSkill info, XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
		{
			unit.RegistStateSkillEndEvent(new IStateSkillEnd(this.OnStateEndEvent), info, false);
		}
		/// <summary>
		/// 重写初始化技能参数处理函数
		/// </summary>
		protected override void OnInitSkillParam()
        {
            XmdsSkillData xmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(Assassin_201020.ID);
            Assassin_201020.AtkType_1 = xmdsSkillData.GetAtkType();
            base.InitData(xmdsSkillData, out Assassin_201020.DP_1, XmdsSkillData.XmdsSkillDataKey.Skill_DP_Value_First);
            base.InitData(xmdsSkillData, out Assassin_201020.DP_up, XmdsSkillData.XmdsSkillDataKey.DP_Per_Continuous);
            base.InitData(xmdsSkillData, out Assassin_201020.DM_1,  XmdsSkillData.XmdsSkillDataKey.Skill_DM_Mod_First);
            // Param2 supplies the bonus damage for each stack.
            base.InitData(xmdsSkillData, out Assassin_201020.Damage_up, XmdsSkillData.XmdsSkillDataKey.Param2);
             base.InitData(xmdsSkillData, out Assassin_201020.ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
		}
	}
}
