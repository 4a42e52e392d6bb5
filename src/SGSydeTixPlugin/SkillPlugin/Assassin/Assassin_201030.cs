/*
 * Extends Assassin_200030, keeping its damage and chance-based buff grant. It also adds a flat
 * property buff, 301040, to the caster after each launch of this skill. OnInit configures and
 * registers that buff and the launch-over handler, then calls base.OnInit, which registers the
 * parent's buff too. At each launch the handler writes the value and lifetime from the talent
 * level into the registered buff before adding it. Threat uses the talent level and this class's
 * own ThreatValue.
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
    /// 刺客之王予空2阶技能类
    /// </summary>
	public class Assassin_201030 : Assassin_200030
	{
		public static int ID = 201030;
        public static XmdsSkillValue Buff_2_Value;
        public static XmdsSkillValue Buff_2_Life_Time;
        public static XmdsSkillValue ThreatValue;
		public static int Buff_2 = 301040;
		/// <summary>
		/// 重写SkillID属性
		/// </summary>
		public override int SkillID
		{
			get
			{
				return Assassin_201030.ID;
			}
		}

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = base.GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Assassin_201030.ThreatValue);
        }

		protected override void OnInit(GameSkill info, XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
		{
			//额外加成buff
            XmdsBuffPack buffPack1 = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Assassin_201030.Buff_2);
            XmdsBuff_PropChange dbuff = (XmdsBuff_PropChange)buffPack1.GetXmdsBuff(XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffAbility.PropChange);

            // Marks the change as a flat amount, not a percentage, and stores change type 7 on the
            // buff.
            dbuff.IsPercent = false;
            dbuff.CurentChangeType = 7;

            BuffTemplate buffTem = buffPack1.mBuffTemplate;
            buffTem.IsHarmful = false;
            buffPack1.BindTemplateAndDispose();
            unit.RegistSendBuff(buffTem);

			// Registered after the buff so that the handler can find it when a launch finishes.
			unit.RegistLaunchSkillOver(new ILaunchSkillOver(this.OnLaunchSkillOver), info, false);

			base.OnInit(info, unit, ref template);
		}

		private int OnLaunchSkillOver(int costEnergy, XmdsVirtual attacker, InstanceUnit.SkillState state)
		{
			// Only a finished launch of this skill triggers the buff.
			if (state.Data.ID == this.SkillID)
			{
                UnitBuff buff = attacker.GetRegisBuffVirtual(Assassin_201030.Buff_2, 0);
				GameSkill gs = attacker.SkillHelper.GetGameSkill(this.SkillID);
				// If the buff or the skill is missing, the values are not updated, but the buff is
				// still added with whatever the template holds.
				if (buff != null && gs != null)
				{
                    XmdsBuff_PropChange buffTemp = buff as XmdsBuff_PropChange;
                    // The flat amount comes from Buff_2_Value at the talent level.
                    buffTemp.CurrentValue = GetTargetFormulaValue(gs.TalentSkillLevel,Assassin_201030.Buff_2_Value);

                    BuffTemplate buffTem = attacker.GetRegistBuff(Assassin_201030.Buff_2);
                    buffTem.LifeTimeMS = GetTargetFormulaValue(gs.TalentSkillLevel, Assassin_201030.Buff_2_Life_Time);
				}

                attacker.mUnit.AddBuff(Assassin_201030.Buff_2, attacker.mUnit);
			}

			return costEnergy;
		}

		/// <summary>
		/// 重写初始化技能参数处理函数
		/// </summary>
		protected override void OnInitSkillParam()
		{
			// The base load fills Assassin_200030's statics, which the inherited damage and logic
			// handlers read.
			base.OnInitSkillParam();
			XmdsSkillData xmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(Assassin_201030.ID);
            base.InitData(xmdsSkillData, out Assassin_201030.Buff_2_Value, XmdsSkillData.XmdsSkillDataKey.Param2);
            base.InitData(xmdsSkillData, out Assassin_201030.Buff_2_Life_Time, XmdsSkillData.XmdsSkillDataKey.Effect_Value_First);
            base.InitData(xmdsSkillData, out Assassin_201030.ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
		}
	}
}
