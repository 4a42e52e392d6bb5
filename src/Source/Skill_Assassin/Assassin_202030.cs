/*
 * Level-2 version of the Assassin_200030 skill that can add a harmful buff to the hit target.
 * OnInitSkillParam loads the chance, duration and threat formulas into static fields shared by
 * every instance. OnInit prepares the buff's template and registers it on the caster. On each hit,
 * OnSkillLogicEvent rolls the chance from the talent level. On success it sets the duration and
 * applies the buff before the base logic runs.
 */
using SydeTix.Plugin.Skills;
using XmdsCommonServer.Plugin;
using XmdsCommon.Plugin;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using XmdsCommonServer.XLS.Data;
using CommonAI.Zone;
using CommonAI.Zone.Formula;
using SydeTix.Plugin.Buffs;
using XmdsCommonServer;

namespace SydeTix.Plugin.Skills.Assassin
{
    /// <summary>
    /// 暴雨梨花 2级
    /// </summary>
    public class Assassin_202030 : Assassin_200030
    {
        public static int ID = 202030;

        /// <summary>
        /// Shares the skill ID's value, so one number keys both the skill data and the buff pack.
        /// </summary>
        public static int Buff_2 = 202030;

        /// <summary>
        /// 眩晕时间
        /// </summary>
        public static XmdsSkillValue Buff_2_LifeTime;

        /// <summary>
        /// 几率
        /// </summary>
        public static XmdsSkillValue Buff_2_Rate;

        /// <summary>
        /// 仇恨值计算参数
        /// </summary>
        public static XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            // 仇恨计算
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff_2_Rate)))
            {
                BuffTemplate buff2 = param.Attacker.GetRegistBuff(Buff_2);
                // The duration is written onto the template the caster holds before AddBuff, so
                // the new level's duration applies to this application.
                buff2.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff_2_LifeTime);
                
                param.Hitter.mUnit.AddBuff(Buff_2, param.Attacker.mUnit);
            }

            base.OnSkillLogicEvent(param);
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            XmdsBuffPack pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_2);

            XmdsBuff_Silent buff1 = (XmdsBuff_Silent)pack.GetXmdsBuff(XmdsBuffAbility.XBA_Lock);

            BuffTemplate tmp = pack.mBuffTemplate;

            // The harmful flag must be set before the template is bound.
            tmp.IsHarmful = true;

            pack.BindTemplateAndDispose();

            unit.RegistSendBuff(tmp);

            base.OnInit(info, unit, ref template);
        }
        
        protected override void OnInitSkillParam()
        {
            // Base parameters load first, then this level's rate, duration and threat formulas
            // from this skill's own data.
            base.OnInitSkillParam();

            XmdsSkillData skillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            
            InitData(skillData, out Buff_2_Rate, XmdsSkillData.XmdsSkillDataKey.XSDK_Probably);

            InitData(skillData, out Buff_2_LifeTime, XmdsSkillData.XmdsSkillDataKey.XSDK_DurationAdd);

            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XSDK_FormulaValueA);
        }
    }
}
