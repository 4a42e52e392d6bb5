/*
 * Defines a monster skill that deals no formula damage and instead lowers a property of the target
 * through buff 1090. OnInit takes that buff's pack from the factory, marks its template harmful,
 * binds it and registers it with the owning unit. On each hit, OnSkillLogicEvent fetches the
 * attacker's registered copy, sets change type 14, a negative percentage and the level's lifetime,
 * then adds the buff to the hitter. OnInitSkillParam loads the value, lifetime and threat from the
 * skill table.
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
    public class Monster_10240202 : XmdsSkillBase
    {
        public static int ID = 10240202;
        /// <summary>
        /// Key shared by the factory lookup in OnInit and by the attacker's registered-buff lookups
        /// in OnSkillLogicEvent.
        /// </summary>
        public static int Buff_ID = 1090;

        #region 属性
        //Buff类型持续时间
        public static XmdsSkillValue Buff_LifeTime;
        //仇恨值
        public static XmdsSkillValue ThreatValue;
        //buffValue
        public static XmdsSkillValue Buff_Value;
        #endregion

        public override int SkillID
        {
            get { return ID; }
        }

	    protected override void OnThreatValueEvent(BattleParams param)
        {
            // Threat is the only combat number this skill supplies through an event handler.
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }
	
	    protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            //私有技能缓存
            XmdsBuffPack packen = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            XmdsBuff_PropChange buffProp = (XmdsBuff_PropChange)packen.GetXmdsBuff(XmdsBuffProperties.XmdsBuffAbility.PROP_CHANGE);
            BuffTemplate buffen = packen.mBuffTemplate;
            buffen.IsHarmful = true;
            packen.BindTemplateAndDispose();
            unit.RegistSendBuff(buffen);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // The formula type is set to None, and no damage-percent or modifier handlers exist
            // here, so the hit works only through the buff below.
            param.UseFormulaType = BattleParams.FormulaType.None;

            // Index 0 selects the registered virtual for buff 1090 on the attacker. It is
            // reconfigured on each hit.
            XmdsBuff_PropChange buffEffectVirtual = param.Attacker.GetRegisBuffVirtual(Buff_ID, 0) as XmdsBuff_PropChange;
            buffEffectVirtual.CurentChangeType=14;
            buffEffectVirtual.IsPercent=true;
            // The table value is negated so the property is lowered: a level value of 200 becomes
            // -200, taken as a percentage because IsPercent is set.
            buffEffectVirtual.CurrentValue=-GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Value);
            BuffTemplate buffen = param.Attacker.GetRegistBuff(Buff_ID);
            // The lifetime is written onto the attacker's registered template before AddBuff runs
            // on the next line.
            buffen.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_LifeTime);
            param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);                	
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData dataInfo = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            InitData(dataInfo, out Buff_Value, XmdsSkillData.XmdsSkillDataKey.XMD_SKILL_D_2NIGHT);
            InitData(dataInfo, out Buff_LifeTime, XmdsSkillData.XmdsSkillDataKey.XMD_SKILL_D_KEEPTIME);
            InitData(dataInfo, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XMD_SKILL_D_THREAT_TYPE);
        }
    }   
}
