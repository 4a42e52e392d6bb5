/*
 * Defines a monster skill that replaces direct damage with a stun-and-bleed buff keyed by its own
 * skill ID. OnInit takes both the stun and bleed abilities from that buff pack, marks the template
 * harmful and registers it with the unit. On each hit, OnSkillLogicEvent sets the formula type to
 * None and rolls Buff_Rate. On success it computes the bleed amount from the damage coefficients
 * plus the flat bonus, passes it through PHYSICS damage calculation, sets the lifetime and adds
 * the buff to the hitter.
 */
using XmdsCommon.Plugin;
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin;
using CommonAI.Zone;
using CommonLang;
using SydeTix.Plugin.Buffs;

namespace SydeTix.Plugin.Skills.Monster
{
	public class Monster_10760402 : XmdsSkillBase
	{
		public static int ID = 10760402;

	    #region 属性
	    //伤害类型 0:物理攻击 1:魔法攻击 2:固定伤害 
	    public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.PHYSICS;
	    //伤害系数(MIN)[‰]
	    public static XmdsSkillValue DP_1;
	    //伤害系数(MAX)[‰]
	    public static XmdsSkillValue DP_up;
	    //追加伤害
	    public static XmdsSkillValue DM_1;
	    //触发Buffa与BuffB概率[万]
	    public static XmdsSkillValue Buff_Rate;
	    //Buff效果持续时间[ms]
	    public static XmdsSkillValue BuffLifeTime;
	    //仇恨值
	    public static XmdsSkillValue ThreatValue;
	    #endregion

        /// <summary>
        /// Same number as ID. It is used for the buff pack lookup and for the attacker's
        /// registered-buff lookups.
        /// </summary>
        public static int Buff_ID = 10760402;

        public override int SkillID
        {
            get { return ID; }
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
			// No damage-percent or modifier handlers are defined, so the coefficients below feed
			// only the bleed.
			param.UseFormulaType = BattleParams.FormulaType.None;
			
			if(param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate)))
            {
				    // Index 1 is passed here, where the single-ability skills pass 0.
				    XmdsBuff_Bleed unitbuffBleed = param.Attacker.GetRegisBuffVirtual(Buff_ID, 1) as XmdsBuff_Bleed;
				    // The coefficient result and the flat bonus are summed: for example, 1200 plus
				    // 300 gives a raw 1500.
				    unitbuffBleed.ChangeValue = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel) + GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
				    // The raw sum is replaced by the PHYSICS damage calculator's result for this
				    // attacker and hitter, regardless of AtkType_1.
				    unitbuffBleed.ChangeValue = XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator.XmdsDamageCalculator.GetDamage(unitbuffBleed.ChangeValue, XmdsVirtual.AttackType.PHYSICS, param.Attacker, param.Hitter);
				    BuffTemplate buffen = param.Attacker.GetRegistBuff(Buff_ID);
                    // The lifetime is set on the attacker's registered template before the buff is
                    // added.
                    buffen.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);
                    param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
            }
		}

		protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
		{
		    XmdsBuffPack packen = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            XmdsBuff_Stun buffStun = (XmdsBuff_Stun)packen.GetXmdsBuff(XmdsBuffProperties.XmdsBuffAbility.STUN);
            XmdsBuff_Bleed buffProp = (XmdsBuff_Bleed)packen.GetXmdsBuff(XmdsBuffProperties.XmdsBuffAbility.BLEED);
            BuffTemplate buffen = packen.mBuffTemplate;
            buffen.IsHarmful = true;
            packen.BindTemplateAndDispose();
            unit.RegistSendBuff(buffen);
		}
		
	    protected override void OnInitSkillParam()
        {			
			XmdsSkillData dataInfo = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);			
            AtkType_1 = dataInfo.GetAtkType();
            InitData(dataInfo, out DP_1, XmdsSkillData.XmdsSkillDataKey.XMD_SKILL_D_PDP_MIN);
            InitData(dataInfo, out DM_1, XmdsSkillData.XmdsSkillDataKey.XMD_SKILL_D_PDM_MIN);
            InitData(dataInfo, out DP_up, XmdsSkillData.XmdsSkillDataKey.XMD_SKILL_D_PDP_MAX);
            // BuffLifeTime and Buff_Rate are read per level only in OnSkillLogicEvent.
            InitData(dataInfo, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.XMD_SKILL_D_KEEPTIME);
            InitData(dataInfo, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.XMD_SKILL_D_BRUSH_RATE);
            InitData(dataInfo, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XMD_SKILL_D_THREAT_TYPE);
        }
	}	
}	
