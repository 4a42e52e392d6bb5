/*
 * Extends the taunt skill: each hit first runs the inherited taunt, then makes a second,
 * independent chance roll that may also slow the hit unit with a harmful move-speed buff. OnInit
 * lets the base register the mocking buff before it registers the slow. OnInitSkillParam loads the
 * base row before this skill's own row. The slow's strength and lifetime use the talent skill
 * level, while both chance rolls use the base class's buff_rate at the plain skill level.
 */
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.XLS;
using SydeTix.Plugin.Buffs;
using static XmdsCommon.Plugin.XmdsBuffProperties;

namespace SydeTix.Plugin.Skills.Sword
{
    /// <summary>
    /// 怒气式 增加嘲讽丢一个带减速效果
    /// </summary>
    public class Sword_101060 : Sword_100060
    {
        public static int ID = 101060;

        public static int Buff2_ID = 502030;

        /// <summary>
        /// BuffLifeTime belongs to this class and sets only the slow; the inherited taunt keeps
        /// using the base's Buff_LifeTime.
        /// </summary>
        public static XmdsSkillValue Buff2_Value, BuffLifeTime, ThreatValue;

        #region 公共属性

        public override int SkillID
        {
            get
            {
                return ID;
            }
        }
        #endregion
        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            param.UseFormulaType = BattleParams.FormulaType.None; //本技能不做议任何的公式

            base.OnSkillLogicEvent(param);//要先重载前置技能!!!

            // This roll is separate from the one inside the base call, so the slow can land with
            // or without the taunt.
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, buff_rate)))
            {
                
                XmdsBuff_MoveSpeedChange msc = (XmdsBuff_MoveSpeedChange)param.Attacker.GetRegisBuffVirtual(Buff2_ID, 0);
                // The formula value is negated to lower speed: a value of 30 sets ChangePercent to
                // -30.
                msc.ChangePercent = (-GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff2_Value));

                BuffTemplate template1 = param.Attacker.GetRegistBuff(Buff2_ID);

                template1.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, BuffLifeTime);


                param.Hitter.mUnit.AddBuff(Buff2_ID, param.Attacker.mUnit);
            }
        }

        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            base.OnInit(info, unit, ref template);

            XmdsBuffPack pack = SydeTix.Plugin.Buffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff2_ID);
            CommonAI.Zone.BuffTemplate template1 = pack.mBuffTemplate;

            template1.IsHarmful = true;
            pack.BindTemplateAndDispose();
            unit.RegistSendBuff(template1);
        }

        protected override void OnInitSkillParam()
        {
            base.OnInitSkillParam();
            XmdsSkillData skillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            InitData(skillData, out Buff2_Value, XmdsSkillData.XmdsSkillDataKey.Tag13);
            InitData(skillData, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.Tag11);
            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.Tag1);
        }
    }
}
