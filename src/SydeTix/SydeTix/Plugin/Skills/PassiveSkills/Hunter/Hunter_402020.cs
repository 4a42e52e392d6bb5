/*
 * Extends the Hunter_400020 skill with a chance to slow the target and a change to the skill's own
 * total time. OnInit runs the base setup, registers a harmful buff template for Buff_ID and hooks
 * the owner's try-launch event. When this skill launches, the hook passes the negated CD_TimeAdd
 * formula value to SetDecreaseTotalTimeMS. On each skill logic event, a roll against Buff_Rate
 * decides whether to configure the attacker's registered move-speed buff and add it to the hitter.
 * The base logic runs either way. OnInitSkillParam reads the four static values after the base
 * parameters.
 */
namespace SydeTix.Plugin.PassiveSkills
{
    using CommonAI.Zone;
    using CommonAI.Zone.Instance;
    using CommonLang;
    using XmdsCommon.Plugin;
    using XmdsCommonServer.Plugin;
    using XmdsCommonServer.Plugin.Units;
    using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
    using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
    using XmdsCommonServer.XLS.Data;
    using SydeTix.Plugin.Buffs;
    using SydeTix.Plugin.Skills;
    using SydeTix.Plugin.Skills.Hunter;

    public class Hunter_402020 : Hunter_400020
    {
        public static int ID = 402020;

        public static int Buff_ID = 502030;

        /// <summary>
        /// Static, so it is shared by every instance. The chance is keyed by SkillLevel, while the
        /// buff value and lifetime below are keyed by TalentSkillLevel.
        /// </summary>
        public static XmdsSkillValue Buff_Rate;

        public static XmdsSkillValue BuffLifeTime;

        public static XmdsSkillValue Buff_Value;

        public static XmdsSkillValue CD_TimeAdd;

        public override int SkillID
        {
            get { return Hunter_402020.ID; }
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            base.OnInit(info, unit, ref template);
            XmdsBuffPack xmdsBuffPack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            BuffTemplate mBuffTemplate = xmdsBuffPack.mBuffTemplate;
            mBuffTemplate.IsHarmful = true;
            xmdsBuffPack.BindTemplateAndDispose();
            unit.RegistSendBuff(mBuffTemplate);
            unit.RegistTryLaunchSkillEvent(OnTryLaunchSkillEventHandle, info, false);
        }

        private bool OnTryLaunchSkillEventHandle(ref InstanceUnit.SkillState skill, XmdsVirtual launcher, ref InstanceUnit.LaunchSkillParam param)
        {
            // Other skills pass through unchanged. The hook always returns true, so it never
            // blocks a launch.
            if (skill.ID == SkillID)
            {
                // The level comes from the launcher's own GameSkill entry for this ID.
                int targetFormulaValue = GetTargetFormulaValue(launcher.SkillHelper.GetGameSkill(SkillID).SkillLevel,
                    CD_TimeAdd);
                // The formula value is negated, so a positive CD_TimeAdd is passed as a negative
                // decrease.
                skill.SetDecreaseTotalTimeMS(-targetFormulaValue);
            }
            return true;
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate)))
            {
                XmdsBuff_MoveSpeedChange xmdsBuff_MoveSpeedChange =
                    (XmdsBuff_MoveSpeedChange)
                        param.Attacker.GetRegisBuffVirtual(Buff_ID, 0);
                // The registered buff instance and template are changed in place just before
                // AddBuff, so each application uses the values for this skill's talent level.
                xmdsBuff_MoveSpeedChange.ChangePercent =
                    -GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff_Value);
                BuffTemplate registBuff = param.Attacker.GetRegistBuff(Buff_ID);
                registBuff.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, BuffLifeTime);
                param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
            }
            // Runs whether or not the roll succeeds.
            base.OnSkillLogicEvent(param);
        }

        protected override void OnInitSkillParam()
        {
            base.OnInitSkillParam();
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            // The data keys are not in order: value 1 is the slow, value 2 the lifetime, value 5
            // the chance and value 3 the time change.
            base.InitData(data, out Buff_Value, XmdsSkillData.XmdsSkillDataKey.Spell_Value1);
            base.InitData(data, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.Spell_Value2);
            base.InitData(data, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.Spell_Value5);
            base.InitData(data, out CD_TimeAdd, XmdsSkillData.XmdsSkillDataKey.Spell_Value3);
        }
    }
}
