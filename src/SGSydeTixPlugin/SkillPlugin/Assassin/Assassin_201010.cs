/*
 * Extends Assassin_200010 with a second chance roll that bleeds the target. OnSkillLogicEvent
 * first rolls the base Buff_Rate at the skill level, then rolls Buff_2_Rate at the talent level.
 * On success it computes a damage-over-time amount from the attacker's average physical attack,
 * sets it on the bleed buff and adds the bleed to the hit unit. OnInit registers the combo buff
 * Assassin_200010.Buff_1 as not harmful and the bleed as harmful. Threat and bleed values use
 * TalentSkillLevel instead of SkillLevel.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using SydeTix.Plugin.Buffs;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;

namespace SydeTix.Plugin.Skills.Assassin
{
    /// <summary>
    /// 刺客之王晓予1阶技能类
    /// </summary>
	public class Assassin_201010 : Assassin_200010
	{
		public static int ID = 201010;
		/// <summary>
		/// 出血buffID
		/// </summary>
		public static int Buff_2 = 201010;

        public static XmdsSkillValue Buff_2_Value;
        public static XmdsSkillValue Buff_2_LifeTime;
        public static XmdsSkillValue Buff_2_Rate;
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
            // Threat scales with the talent level rather than the base skill level.
            param.ThreatValue = base.GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Assassin_201010.ThreatValue);
        }
        /// <summary>
        /// 重写OnSkillLogicEvent处理函数
        /// </summary>
        /// <param name="param">战斗参数对象</param>  
        protected override void OnSkillLogicEvent(BattleParams param)
		{
            // The first roll uses the base class's rate and level, followed by its addLianJiDian.
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, SydeTix.Plugin.Skills.Assassin.Assassin_200010.Buff_Rate)))
			{
				addLianJiDian(param);
			}
			// An independent second roll, so one hit can grant both effects or only one of them.
			if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Assassin_201010.Buff_2_Rate)))
			{
                BuffTemplate buffTemplate = param.Attacker.GetRegistBuff(Assassin_201010.Buff_2);
				// The bleed lifetime is written into the registered template before the hitter
				// gets the buff.
				buffTemplate.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel,Assassin_201010.Buff_2_LifeTime);
                UnitBuff unitBuff = param.Attacker.GetRegisBuffVirtual(Assassin_201010.Buff_2, 0);
				XmdsBuff_Bleed buff = unitBuff as XmdsBuff_Bleed;

                // The level comes from the attacker's copy of this skill by SkillID, not from
                // param.GameSkill.
                int tempvalue = GetTargetFormulaValue(param.Attacker.SkillHelper.GetGameSkill(SkillID).TalentSkillLevel, Assassin_201010.Buff_2_Value);
				// Integer average, so MaxPhy 301 and MinPhy 200 give 250.
				int damage = (param.Attacker.MirrorProp.MaxPhy + param.Attacker.MirrorProp.MinPhy) / 2;
				// Scales the average attack by Buff_2_Value relative to
				// XmdsDamageCalculator.PERER, then passes it through GetDamage as physical damage
				// from attacker to hitter.
				tempvalue = (int)((tempvalue / XmdsDamageCalculator.PERER) * damage);
				tempvalue = XmdsDamageCalculator.GetDamage(tempvalue, XmdsVirtual.AttackType.Phy, param.Attacker, param.Hitter);

				// Splits the total over whole seconds of the lifetime. For example, 900 damage
				// with LifeTimeMS 3500 gives 900 / 3 = 300.
				buff.ChangeValue = tempvalue / (buffTemplate.LifeTimeMS/1000);//掉血加在buffer里面
                // The bleed goes onto the hit unit with the attacker as its source.
                param.Hitter.mUnit.AddBuff(Assassin_201010.Buff_2, param.Attacker.mUnit);
			}
		}
		/// <summary>
		/// 重写OnInit处理函数
		/// </summary> 
		protected override void OnInit(GameSkill info, XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
		{
			//设置buffer效果--连击点
            XmdsBuffPack buffPack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(SydeTix.Plugin.Skills.Assassin.Assassin_200010.Buff_1);
            // OnInit registers the base class's combo buff itself instead of calling base.OnInit.
            BuffTemplate buffTem = buffPack.mBuffTemplate;
			buffTem.IsHarmful = false;
			buffPack.BindTemplateAndDispose();
			unit.RegistSendBuff(buffTem);
			//设置buffer效果--中招时buff
            XmdsBuffPack buffPack1 = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Assassin_201010.Buff_2);
            XmdsBuff_Bleed buff = (XmdsBuff_Bleed)buffPack1.GetXmdsBuff(XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffAbility.Bleed);

			// The bleed template is marked harmful after binding, and the same template object is
			// then registered.
			buffTem = buffPack1.mBuffTemplate;
			buffPack1.BindTemplateAndDispose();
			buffTem.IsHarmful = true;
			unit.RegistSendBuff(buffTem);
		}
		/// <summary>
		/// 重写初始化技能参数处理函数
		/// </summary>
		protected override void OnInitSkillParam()
        {
            // Base parameters load first, since the first roll reads Assassin_200010.Buff_Rate.
            base.OnInitSkillParam();
            XmdsSkillData xmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(Assassin_201010.ID);

            base.InitData(xmdsSkillData, out Assassin_201010.Buff_2_Value, XmdsSkillData.XmdsSkillDataKey.Param2);
            base.InitData(xmdsSkillData, out Assassin_201010.Buff_2_LifeTime, XmdsSkillData.XmdsSkillDataKey.Effect_Value_First);
            base.InitData(xmdsSkillData, out Assassin_201010.Buff_2_Rate, XmdsSkillData.XmdsSkillDataKey.Probability);
             base.InitData(xmdsSkillData, out Assassin_201010.ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
		}
        
	}
}
