/*
 * Defines a skill that, on a chance roll, gives the caster a stacking percent buff to the
 * Atk_Happne property. The chance, amount, stack limit and lifetime are all evaluated at the
 * talent skill level. OnInit registers only this skill's buff and does not call the base, so
 * nothing the base OnInit would register is set up here. OnSkillLogicEvent likewise replaces the
 * base handler without calling it. OnInitSkillParam runs the base loader before reading this
 * skill's own row.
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
    /// 怒气斩 嗜血
    /// </summary>
    public class Sword_102030 : Sword_100010
    {
        public static int ID = 102030;


        public static int Buff_ID = 102030;

        public static XmdsSkillValue Buff_LifeTime, buff_rate, Buff_Value, Buff_OverLay, ThreatValue;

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
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, buff_rate)))
            {
                XmdsCommonServer.Plugin.XmdsVirtual owner = param.Attacker;
                // The registered instance is reused by every cast, so its values are rewritten on
                // each successful roll.
                XmdsBuff_PropChange propChange = (XmdsBuff_PropChange)owner.GetRegisBuffVirtual(Buff_ID, 0);

                propChange.CurentChangeType = (int)XmdsBuffAbility.Atk_Happne;
                propChange.IsPercent = true;
                propChange.CurrentValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff_Value);


                BuffTemplate template1 = owner.GetRegistBuff(Buff_ID);
                template1.IsHarmful = false;
                // With overlay enabled, repeated procs can stack up to MaxOverlay.
                template1.IsOverlay = true;
                // The formula result is cast to byte, so only its low 8 bits are kept: 300 would
                // become 44.
                template1.MaxOverlay = (byte)GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff_OverLay); ;
                template1.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff_LifeTime);
                // Added with only the buff ID, unlike the other skills here, which pass the caster
                // as the source.
                owner.mUnit.AddBuff(Buff_ID);
            }
        }

        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            XmdsBuffPack pack = SydeTix.Plugin.Buffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            XmdsBuff_PropChange propChange = (XmdsBuff_PropChange)pack.GetXmdsBuff((XmdsBuffAbility)256);

            BuffTemplate template1 = pack.mBuffTemplate;
            pack.BindTemplateAndDispose();
            unit.RegistSendBuff(template1);
        }

        protected override void OnInitSkillParam()
        {
            base.OnInitSkillParam();
            XmdsSkillData skillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            InitData(skillData, out Buff_LifeTime, XmdsSkillData.XmdsSkillDataKey.Tag11);
            InitData(skillData, out Buff_Value, XmdsSkillData.XmdsSkillDataKey.Tag13);
            InitData(skillData, out Buff_OverLay, XmdsSkillData.XmdsSkillDataKey.Tag15);
            InitData(skillData, out buff_rate, XmdsSkillData.XmdsSkillDataKey.Tag10);
            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.Tag1);
        }
    }
}
