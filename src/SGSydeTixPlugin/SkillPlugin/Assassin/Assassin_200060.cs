/*
 * Gives the caster a movement-speed buff after this skill's own launch finishes. OnInit registers
 * a launch-over handler and the buff template. Each time this skill finishes launching, the
 * handler reads the current skill level from the caster's skill helper, writes the speed percent
 * and lifetime into the registered buff, and adds it to the caster. This skill is on
 * Assassin_200050's exempt list, so launching it does not end that skill's stealth.
 */
using XmdsCommon.Plugin;
using SydeTix.Plugin.Buffs;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
namespace SydeTix.Plugin.Skills.Assassin
{
    /// <summary>
    /// 刺客之王潇然2阶技能类
    /// </summary>
	public class Assassin_200060 : XmdsSkillBase
	{

        /// <summary>
        /// 技能ID
        /// </summary>
		public static int ID = 200060;
        /// <summary>
        /// 攻击类型p
        /// </summary>
		public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Phy;
        /// <summary>
        /// buffid
        /// </summary>
		public static int Buff_ID = 200060;

        /// <summary>
        /// buff属性改变值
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
				return Assassin_200060.ID;
			}
		}
        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = base.GetTargetFormulaValue(param.GameSkill.SkillLevel, Assassin_200060.ThreatValue);
        }
		/// <summary>
		/// 重写OnInit处理函数
		/// </summary>
        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
		{
			//注册刺客技能发动结束事件
			unit.RegistLaunchSkillOver(new ILaunchSkillOver(this.OnLaunchSkillOver), info, false);

			//注册BuffEffect效果,并创建buffer存储
            XmdsBuffPack buffPack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Assassin_200060.Buff_ID);
            // The pack's MoveSpeedChange ability is cast here; its percent is set at each launch
            // rather than at init.
            XmdsBuff_MoveSpeedChange buff = (XmdsBuff_MoveSpeedChange)buffPack.GetXmdsBuff(XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffAbility.MoveSpeedChange);


			BuffTemplate buffTem = buffPack.mBuffTemplate;
			buffTem.IsHarmful = false;
			buffPack.BindTemplateAndDispose();
			unit.RegistSendBuff(buffTem);
		}
		/// <summary>
		/// 技能发动完毕
		/// </summary>
		/// <param name="costEnergy">受到影响的消费能量</param>
		/// <param name="attacker">攻击者对象</param>
		/// <param name="state">技能状态</param>
		/// <returns>能量值</returns> 
		protected virtual int OnLaunchSkillOver(int costEnergy, XmdsVirtual attacker, CommonAI.Zone.Instance.InstanceUnit.SkillState state)
		{
			// The handler is registered on the unit, so it checks the ID and acts only when the
			// finished skill is this one.
			if (state.Data.ID == this.SkillID)
			{
				// The handler gets no BattleParams, so the level comes from the caster's own copy
				// of this skill.
				int level = attacker.SkillHelper.GetGameSkill(this.SkillID).SkillLevel;
                // Reads the speed buff instance registered in OnInit, at index 0, and casts it
                // back so the percent can be updated before each grant.
                XmdsBuff_MoveSpeedChange buffTemp = (XmdsBuff_MoveSpeedChange)(attacker.GetRegisBuffVirtual(Buff_ID, 0));
				buffTemp.ChangePercent = GetTargetFormulaValue(level, Buff_Value);
                BuffTemplate buffTem = attacker.GetRegistBuff(Buff_ID);
                buffTem.LifeTimeMS = GetTargetFormulaValue(level, BuffLifeTime);

                attacker.mUnit.AddBuff(Buff_ID, attacker.mUnit);
			}
			// The energy cost is returned unchanged.
			return costEnergy;
		}
		/// <summary>
		/// 重写初始化技能参数处理函数
		/// </summary>
		protected override void OnInitSkillParam()
        {
            XmdsSkillData xmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(Assassin_200060.ID);
            Assassin_200060.AtkType_1 = xmdsSkillData.GetAtkType();
            base.InitData(xmdsSkillData, out Assassin_200060.Buff_Value, XmdsSkillData.XmdsSkillDataKey.Param2);
            // Loads into the same static BuffLifeTime as a fully qualified call would.
            InitData(xmdsSkillData, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.Effect_Value_First);
            base.InitData(xmdsSkillData, out Assassin_200060.ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
		}
	}
}
