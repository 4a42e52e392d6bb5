/*
 * Adds to Magic_300020 a talent-level chance to stun the target with buff 1080, plus talent-level
 * threat. OnInit registers the stun buff on the caster. On each skill logic event, a successful
 * roll sets the registered template's lifetime and harmful flag and adds the buff to the hitter.
 * Rate, lifetime and threat are static values loaded from this skill's data row after the base
 * parameters.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using XmdsCommonServer.XLS.Data;
using static CommonAI.Zone.Instance.InstanceUnit;
using SydeTix.Plugin.Buffs;
namespace SydeTix.Plugin.Skills.Magic
{ 
   public class Magic_302020 : Magic_300020
    {
        public static int ID = 302020;
        /// <summary>
        /// Buff pack loaded in OnInit, whose Stun part is requested there, and applied on a
        /// successful roll.
        /// </summary>
        public static int Buff_ID = 1080;
        //BUFF持续时间
        public static XmdsSkillValue Buff_LifeTime;
        //BUFF生效概率
        public static XmdsSkillValue Buff_Rate;

        public static XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get { return ID; }
        }
        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }
      
        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {

            XmdsBuffPack Pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            XmdsBuff_Stun buff = Pack.GetXmdsBuff(XmdsBuffAbility.Stun) as XmdsBuff_Stun;
            CommonAI.Zone.BuffTemplate temp = Pack.mBuffTemplate;
            Pack.BindTemplateAndDispose();
            unit.RegistSendBuff(temp);
           

        }
        protected override void OnSkillLogicEvent(BattleParams param)
        {

            // On a failed roll nothing is applied, and the registered template keeps the last
            // values written.
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff_Rate)))
            {
                BuffTemplate temp = param.Attacker.GetRegistBuff(Buff_ID);
                //持续时间
                temp.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff_LifeTime);
                // Harmful is set on every application rather than at registration.
                temp.IsHarmful = true;
                param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
            }
        }
        protected override void OnInitSkillParam()
        {

            base.OnInitSkillParam();
            XmdsSkillData Data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            InitData(Data, out Buff_LifeTime, XmdsSkillData.XmdsSkillDataKey.PVPLIFETIME);
            InitData(Data, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.QUERYID); //触发概率

            InitData(Data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.DAMAGECOEFFICIENT);
        }
    }
}
