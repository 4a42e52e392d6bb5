/*
 * Puts a stealth buff on the caster for a lifetime taken from skill data. When the skill is
 * initialised, it registers the buff with its Stealth change set to the negative of Buff_Value. It
 * also registers two handlers that remove the buff: one fires when a hit deals positive damage,
 * and the other fires when the caster tries to launch any skill outside an exempt list.
 * OnSkillLogicEvent sets the lifetime on the registered template and adds the buff. The stealth
 * percent is computed only once, in OnInit, from the skill level at that time.
 */
using XmdsCommon.Plugin;
using SydeTix.Plugin.Buffs;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
namespace SydeTix.Plugin.Skills.Assassin
{
    /// <summary>
    /// 刺客之王潇然1阶技能类
    /// </summary>
    public class Assassin_200050 : XmdsSkillBase
	{
		public static int ID = 200050;
		public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Phy;

		public static int Buff_ID = 200050;
		/// <summary>
		/// 隐蔽度改变值
		/// </summary>
		public static XmdsSkillValue Buff_Value;
        /// <summary>
        /// buff持续时间
        /// </summary>
        public static XmdsSkillValue BuffLifeTime;

        public static XmdsSkillValue ThreatValue;
        /// <summary>
        /// 重写SkillID属性
        /// </summary>
		public override int SkillID
		{
			get
			{
				return Assassin_200050.ID;
			}
		}
		/// <summary>
		/// 重写OnThreatValueEvent处理函数
		/// </summary>
		/// <param name="param">战斗参数对象</param>
        protected override void OnThreatValueEvent(BattleParams param)
        {
            // Unlike the sibling skills, this handler also switches the params to FormulaType.None
            // before it sets the threat value.
            param.UseFormulaType = BattleParams.FormulaType.None;
 
            param.ThreatValue = base.GetTargetFormulaValue(param.GameSkill.SkillLevel, Assassin_200050.ThreatValue);
        }
		/// <summary>
		/// 重写OnInit处理函数
		/// </summary>
		/// <param name="info">技能对象</param>
		/// <param name="unit">技能释放者</param>
		/// <param name="template">技能模版对象参数</param> 
		protected override void OnInit(GameSkill info, XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
		{   
			//注册技能发动尝试事件处理函数
			unit.RegistTryLaunchSkillEvent(new ITryLaunchSkillEvent(this.OnTryLaunchSkillEventHandle), info, true);
			//注册技能攻击处理函数
			unit.RegistOnHitDamage(new IOnHit(this.OnUnitHitEvent), info);

			//设置buffer效果
			XmdsBuffPack buffPack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Assassin_200050.Buff_ID);
            // The pack's Stealth ability is cast to XmdsBuff_Stealth so that its change percent
            // can be set before the template is bound.
            XmdsBuff_Stealth buff = (XmdsBuff_Stealth)buffPack.GetXmdsBuff(XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffAbility.Stealth);
            // The sign is negated, so a Buff_Value of 30 at this level gives a ChangePercent of
            // -30.
            buff.ChangePercent = -GetTargetFormulaValue(info.SkillLevel, Buff_Value);
            BuffTemplate buffTem = buffPack.mBuffTemplate;
            buffTem.IsHarmful = false;
			buffPack.BindTemplateAndDispose();
			unit.RegistSendBuff(buffTem);
		}
		/// <summary>
		/// 攻击处理函数
		/// </summary>
		/// <param name="damage">伤害值</param>
		/// <param name="hitted">被击中者</param>
		/// <param name="attacker">攻击者</param>
		/// <param name="source">伤害来源</param>
		/// <param name="sk">技能对象</param>
		/// <param name="result">攻击结果</param>
		/// <returns>伤害值</returns>
		protected virtual float OnUnitHitEvent(float damage, XmdsVirtual hitted, XmdsVirtual attacker, CommonAI.Zone.Formula.AttackSource source, GameSkill sk, ref XmdsVirtual.AtkResult result)
		{
			// Hits of zero or less leave the buff in place. Any positive damage removes it from
			// the hit unit, and the damage passes through unchanged.
			if (damage > 0f)
			{
                hitted.mUnit.removeBuff(Assassin_200050.Buff_ID, "code");
			}
			return damage;
		}
		/// <summary>
		/// 处理试图发动技能的动作
		/// </summary>
		/// <param name="skill">技能状态对象</param>
		/// <param name="launcher">施法者</param>
		/// <param name="param">发动参数对象</param>
		/// <returns>试图发动技能动作的返回值</returns>
		protected virtual bool OnTryLaunchSkillEventHandle(ref InstanceUnit.SkillState skill, XmdsVirtual launcher, ref InstanceUnit.LaunchSkillParam param)
		{
            // Launching this skill, or one of Assassin_200060, Assassin_201060 or Assassin_202060,
            // keeps the buff; launching any other skill removes it.
            if (skill.Data.ID != this.SkillID && (skill.Data.ID != Assassin_200060.ID && skill.Data.ID != Assassin_201060.ID && skill.Data.ID != Assassin_202060.ID))
			{
				launcher.mUnit.removeBuff(Assassin_200050.Buff_ID, "code");
			}
			// Always returns true, so this handler never blocks a launch.
			return true;
		}

		/// <summary>
		/// 重写OnSkillLogicEvent处理函数
		/// </summary>
		/// <param name="param">战斗参数对象</param>
		protected override void OnSkillLogicEvent(BattleParams param)
		{
            //获取buff对象
            BuffTemplate buff = param.Attacker.GetRegistBuff(Assassin_200050.Buff_ID);
            // 重置buff对象
            buff.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);
            // The attacker adds the buff to itself and is also named as its source.
            param.Attacker.mUnit.AddBuff(Assassin_200050.Buff_ID, param.Attacker.mUnit);
		}
		/// <summary>
		/// 重写初始化技能参数处理函数
		/// </summary>
		protected override void OnInitSkillParam()
        {
            XmdsSkillData xmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(Assassin_200050.ID);
            Assassin_200050.AtkType_1 = xmdsSkillData.GetAtkType();

            // Param2 gives the stealth change, Effect_Value_First the lifetime in milliseconds and
            // ThreatValue the threat.
            base.InitData(xmdsSkillData, out Assassin_200050.Buff_Value, XmdsSkillData.XmdsSkillDataKey.Param2);
            base.InitData(xmdsSkillData, out Assassin_200050.BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.Effect_Value_First);
            base.InitData(xmdsSkillData, out Assassin_200050.ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
		}
	}
}
