/*
 * Extends Assassin_200040 and adds a percentage property buff, 402040, to the caster after each
 * launch of this skill. OnInit registers the launch-over handler and the buff, setting the buff's
 * lifetime once from BuffLifeTime at the talent level. For that reason, OnInitSkillParam must have
 * filled BuffLifeTime before OnInit runs. At each launch the handler sets the change type, marks
 * the change as a percentage, writes Buff_Value at the current talent level and adds the buff.
 */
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
	public class Assassin_202080 : Assassin_200040
	{
		public static int ID = 202080;
		/// <summary>
		/// 晓予加攻击buffID
		/// </summary>
		public static int Buff_ID = 402040;

        /// <summary>
        ///  buff几率
        /// </summary>
        public static XmdsSkillValue Buff_Rate;

        /// <summary>
        /// buff持续时间
        /// </summary>
        public static XmdsSkillValue BuffLifeTime;

        /// <summary>
        /// buff属性值
        /// </summary>
        public static XmdsSkillValue Buff_Value;

        public static XmdsSkillValue ThreatValue;

		/// <summary>
		/// 重写SkillID属性
		/// </summary>
		public override int SkillID
		{
			get
			{
				return ID;
			}
		}
        protected override void OnThreatValueEvent(BattleParams param)
        {
            // Threat scales with the talent level.
            param.ThreatValue = base.GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Assassin_202080.ThreatValue);
        }
        /// <summary>
        /// 重写OnInit处理函数
        /// </summary>
        /// <param name="info">技能对象</param>
        /// <param name="unit">技能释放者</param>
        /// <param name="template">技能模版对象参数</param>
        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
		{
			//注册技能发动完毕事件处理函数
			unit.RegistLaunchSkillOver(new ILaunchSkillOver(this.OnLaunchSkillOver), info, false);

			//设置buffer效果
			XmdsBuffPack buffPack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            XmdsBuff_PropChange buff = (XmdsBuff_PropChange)buffPack.GetXmdsBuff(XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffAbility.PropChange);
            CommonAI.Zone.BuffTemplate buffTem = buffPack.mBuffTemplate;
            // The lifetime is fixed here from the talent level at init and is not recalculated at
            // each launch.
            buffTem.LifeTimeMS = GetTargetFormulaValue(info.TalentSkillLevel, Assassin_202080.BuffLifeTime);
			buffTem.IsHarmful = false;
			// Does not call base.OnInit; only this buff and the launch handler are registered.
			buffPack.BindTemplateAndDispose();
			unit.RegistSendBuff(buffTem);
		}
		/// <summary>
		/// 技能发动完毕
		/// </summary>
		/// <param name="costEnergy">受到影响的消费能量</param>
		/// <param name="attacker">攻击者</param>
		/// <param name="state">技能状态</param>
		/// <returns>能量值</returns>
		protected virtual int OnLaunchSkillOver(int costEnergy, XmdsVirtual attacker, CommonAI.Zone.Instance.InstanceUnit.SkillState state)
		{
			// Only a finished launch of this skill grants the buff.
			if (state.Data.ID == this.SkillID)
			{
				//获取注册的buff
                XmdsBuff_PropChange buffTemp = (XmdsBuff_PropChange)attacker.GetRegisBuffVirtual(Assassin_202080.Buff_ID, 0);
                // Change type 12 and a percentage flag are written into the registered instance on
                // every launch.
                buffTemp.CurentChangeType = 12;
                buffTemp.IsPercent = true;
				XmdsCommon.Plugin.GameSkill gs = attacker.SkillHelper.GetGameSkill(this.SkillID);
				// The value follows the talent level at the time of each launch, read from the
				// caster's copy of this skill.
				buffTemp.CurrentValue = GetTargetFormulaValue(gs.TalentSkillLevel, Assassin_202080.Buff_Value);

                attacker.mUnit.AddBuff(Assassin_202080.Buff_ID, attacker.mUnit);
			}
			// The energy cost is returned unchanged.
			return costEnergy;
		}
		/// <summary>
		/// 重写初始化技能参数处理函数
		/// </summary> 
		protected override void OnInitSkillParam()
		{
			// Base parameters load first, and this skill's lifetime, value and threat load after
			// them.
			base.OnInitSkillParam();
			XmdsSkillData xmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(Assassin_202080.ID);

            base.InitData(xmdsSkillData, out Assassin_202080.BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.Effect_Value_First);
            base.InitData(xmdsSkillData, out Assassin_202080.Buff_Value, XmdsSkillData.XmdsSkillDataKey.Param2);
            base.InitData(xmdsSkillData, out Assassin_202080.ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
		}
	}
}
