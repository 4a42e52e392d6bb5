/*
 * Defines a monster skill that deals formula damage and, on a successful roll, applies a stacking
 * harmful property reduction from buff 1070. The damage, attack type and threat handlers each read
 * a static table value for the skill level. OnInit marks the buff template harmful and stackable
 * and registers it with the casting unit. OnSkillLogicEvent rolls Buff_Rate and configures the
 * attacker's registered copy with change type 2, a negative percentage, the level's lifetime and
 * its stack cap. It then adds the buff to the hitter.
 */
using CommonAI.Zone;
using CommonLang;
using XmdsCommon.Plugin;
using XmdsCommonServer.XLS.Data;
using SydeTix.Plugin.Buffs;
using XmdsCommonServer.Plugin;
using SydeTix.Plugin.Buffs;
using XmdsCommonServer.Plugin;
using CommonAI.Zone;


namespace SydeTix.Plugin.Skills.Monster
{
    public class Monster_10310401 : XmdsSkillBase
    {
        public static int ID = 10310401;
        /// <summary>
        /// Buff key shared by OnInit registration and the per-hit lookups on the attacker.
        /// </summary>
        public static int Buff_ID = 1070;

        #region 属性
        //伤害类型 0:物理攻击 1:魔法攻击 2:固定伤害 
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.PHYSICS;
        //伤害系数(MIN)[‰]
        public static XmdsSkillValue DP_1;
        //伤害系数(MAX)[‰]
        public static XmdsSkillValue DP_up;
        //追加伤害
        public static XmdsSkillValue DM_1;
        //Buff触发概率[‰]
        public static XmdsSkillValue Buff_Rate;
        //Buff类型持续时间
        public static XmdsSkillValue BuffLifeTime;
        //buffValue
        public static XmdsSkillValue Buff_Value;
        //Max
        public static XmdsSkillValue Maxlay;
        //仇恨值
        public static XmdsSkillValue ThreatValue;
        #endregion

        public override int SkillID
        {
            get { return ID; }
        }

	    protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            int damagePer = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = damagePer;
		
        }
	
	    protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }
    	
	    protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int damageModify = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = damageModify;
        }
	
	    protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // Nothing is configured or applied unless RandomPercent accepts the level's Buff_Rate.
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate)))
		    {
                // The attacker's registered copy is reconfigured on every successful roll, so its
                // type, sign and value follow the current skill level.
                XmdsBuff_PropChange buffEffectVirtual = param.Attacker.GetRegisBuffVirtual(Buff_ID, 0) as XmdsBuff_PropChange;
                buffEffectVirtual.CurentChangeType=2;
                buffEffectVirtual.IsPercent=true;
                // The table value is negated: a level value of 150 gives a CurrentValue of -150,
                // applied as a percentage.
                buffEffectVirtual.CurrentValue=-GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Value);
                BuffTemplate buffen = param.Attacker.GetRegistBuff(Buff_ID);
                buffen.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);
                // The cast keeps only the low byte: a level value of 5 gives 5 stacks, while 300
                // gives 44.
                buffen.MaxOverlay = (byte)GetTargetFormulaValue(param.GameSkill.SkillLevel, Maxlay);
                param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
            } 			                	
        }

        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            //私有技能缓存
            XmdsBuffPack packen = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            XmdsBuff_PropChange buffProp = (XmdsBuff_PropChange)packen.GetXmdsBuff(XmdsBuffProperties.XmdsBuffAbility.PROP_CHANGE);
            BuffTemplate buffen = packen.mBuffTemplate;
            buffen.IsHarmful = true;
            // IsOverlay is set once at registration. The stack cap itself is set per cast through
            // MaxOverlay in OnSkillLogicEvent.
            buffen.IsOverlay = true;
            packen.BindTemplateAndDispose();
            unit.RegistSendBuff(buffen);
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData dataInfo = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = dataInfo.GetAtkType();
            InitData(dataInfo, out DP_1, XmdsSkillData.XmdsSkillDataKey.XMD_SKILL_D_PDP_MIN);
            InitData(dataInfo, out DP_up, XmdsSkillData.XmdsSkillDataKey.XMD_SKILL_D_PDP_MAX);
            InitData(dataInfo, out DM_1, XmdsSkillData.XmdsSkillDataKey.XMD_SKILL_D_PDM_MIN);
            InitData(dataInfo, out Buff_Value, XmdsSkillData.XmdsSkillDataKey.XMD_SKILL_D_2NIGHT);
            // Maxlay comes from the POWER_MIN key.
            InitData(dataInfo, out Maxlay, XmdsSkillData.XmdsSkillDataKey.XMD_SKILL_D_POWER_MIN);
            InitData(dataInfo, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.XMD_SKILL_D_KEEPTIME);
            InitData(dataInfo, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.XMD_SKILL_D_BRUSH_RATE);
            InitData(dataInfo, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XMD_SKILL_D_THREAT_TYPE);
        }
    }   
}
