/*
 * Defines a monster skill that deals formula damage and may also start bleed buff 1050 on the
 * target. The damage, attack type and threat handlers each turn a static table value for the skill
 * level into a BattleParams field. OnInit registers the harmful bleed template with the casting
 * unit. OnSkillLogicEvent then rolls Buff_Rate; on success it sets the bleed amount on the
 * attacker's registered copy, sets its lifetime and adds it to the hitter. OnInitSkillParam fills
 * every static value from the skill table.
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
    public class Monster_10250201 : XmdsSkillBase
    {
        public static int ID = 10250201;
        /// <summary>
        /// Buff key used both when registering the template in OnInit and when fetching it back on
        /// each hit.
        /// </summary>
        public static int Buff_ID = 1050;

        #region 属性
        //伤害类型 0:物理攻击 1:魔法攻击 2:固定伤害 
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.PHYSICS;
        //伤害系数(MIN)[‰]
        public static XmdsSkillValue DP_1;
        //伤害系数(MAX)[‰]
        public static XmdsSkillValue DP_up;
        //追加伤害
        public static XmdsSkillValue DM_1;
        //Buff触发概率[万]
        public static XmdsSkillValue Buff_Rate;
        //Buff类型持续时间
        public static XmdsSkillValue BuffLifeTime;
        //Buff血量
        public static XmdsSkillValue BuffDamageHP;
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
	
	    protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int damageModify = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = damageModify;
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
            // The level's Buff_Rate is handed to RandomPercent. When it returns false, nothing
            // below runs and the hit carries no bleed.
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate)))
            {
                XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills.UnitBuff unitbuff = param.Attacker.GetRegisBuffVirtual(Buff_ID, 0);
                // The amount is only set when a registered copy exists; the lifetime and AddBuff
                // below run either way.
                if (unitbuff != null)
                {
                    XmdsBuff_Bleed buffEffectVirtual = unitbuff as XmdsBuff_Bleed;
                    int DamageHP = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffDamageHP);
                    // The raw amount is calculated as ENERGY damage between attacker and hitter,
                    // whatever AtkType_1 holds.
                    DamageHP = XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator.XmdsDamageCalculator.GetDamage(DamageHP, XmdsVirtual.AttackType.ENERGY, param.Attacker, param.Hitter);
                    // Integer division spreads the total over whole seconds of lifetime: 900 over
                    // 3000 ms gives 300, and 3500 ms also divides by 3. The lifetime must be at
                    // least 1000 ms, or the divisor is zero.
                    buffEffectVirtual.ChangeValue = DamageHP / (GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime) / 1000);
                }
                BuffTemplate buffen = param.Attacker.GetRegistBuff(Buff_ID);
                // The lifetime used for the divisor above is also written to the template, so both
                // come from the same level value.
                buffen.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);
                param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
            }
        }

        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            //私有技能缓存
            XmdsBuffPack packen = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            XmdsBuff_Bleed buffProp=(XmdsBuff_Bleed) packen.GetXmdsBuff(XmdsBuffProperties.XmdsBuffAbility.BLEED);
            BuffTemplate buffen = packen.mBuffTemplate;
            // Here the pack is bound before IsHarmful is set; both steps still come before the
            // template is registered with the unit.
            packen.BindTemplateAndDispose();
            buffen.IsHarmful = true;
            unit.RegistSendBuff(buffen);
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData dataInfo = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = dataInfo.GetAtkType();
            InitData(dataInfo, out DP_1, XmdsSkillData.XmdsSkillDataKey.XMD_SKILL_D_PDP_MIN);
            InitData(dataInfo, out DP_up, XmdsSkillData.XmdsSkillDataKey.XMD_SKILL_D_PDP_MAX);
            InitData(dataInfo, out DM_1, XmdsSkillData.XmdsSkillDataKey.XMD_SKILL_D_PDM_MIN);
            InitData(dataInfo, out BuffDamageHP, XmdsSkillData.XmdsSkillDataKey.XMD_SKILL_D_2NIGHT);
            InitData(dataInfo, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.XMD_SKILL_D_KEEPTIME);
            // Buff_Rate, BuffDamageHP and BuffLifeTime are read back per level in
            // OnSkillLogicEvent.
            InitData(dataInfo, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.XMD_SKILL_D_BRUSH_RATE);
            InitData(dataInfo, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XMD_SKILL_D_THREAT_TYPE);
        }
    }   
}
