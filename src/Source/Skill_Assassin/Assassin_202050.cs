/*
 * Extends Assassin_200050 as a self-stealth skill. Init builds a non-harmful stealth pack with a
 * negated percent taken from the skill level, and hooks launch attempts. Each logic event sets the
 * buff's lifetime from the talent level and adds it to the caster. Attempting any skill other than
 * this one or the three 200060-family skills removes the stealth. The hook always returns true
 * without consulting the base handler.
 */
using SydeTix.Plugin.Buffs;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using CommonAI.Zone.Instance;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.XLS.Data;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using SydeTix.Plugin.Skills;
using CommonAI.Zone;
using CommonAI.Zone.Formula;
using XmdsCommonServer;

namespace SydeTix.Plugin.Skills.Assassin
{
    /// <summary>
    /// 英达-隐匿潜身 2级
    /// </summary>
    public class Assassin_202050 : Assassin_200050
    {
        public static int ID = 202050;
        public static int Buff_ID = 202050;

        /// <summary>
        /// buff持续时间
        /// </summary>
        public static XmdsSkillValue BuffLifeTime;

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
            param.UseFormulaType = BattleParams.FormulaType.None;

            // 仇恨计算
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            unit.RegistTryLaunchSkillEvent(OnTryLaunchSkillEventHandle, info, true);

            XmdsBuffPack pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);

            XmdsBuff_Stealth buff1 = (XmdsBuff_Stealth)pack.GetXmdsBuff(XmdsBuffAbility.XBA_Stealth);
            // The stealth percent is negated and fixed at init; a formula value of 30 gives -30.
            buff1.ChangePercent = -GetTargetFormulaValue(info.SkillLevel, Assassin_200050.Buff_Value);

            BuffTemplate tmp = pack.mBuffTemplate;

            tmp.IsHarmful = false;

            pack.BindTemplateAndDispose();

            unit.RegistSendBuff(tmp);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            BuffTemplate stealth1 = param.Attacker.GetRegistBuff(Buff_ID);
            // The lifetime is refreshed on every cast from the talent level, before the buff is
            // added to the caster.
            stealth1.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, BuffLifeTime);
            param.Attacker.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
        }

        protected override void OnInitSkillParam()
        {
            base.OnInitSkillParam();

            XmdsSkillData skillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            // The XSDK_DurationAdd column holds the stealth lifetime.
            InitData(skillData, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.XSDK_DurationAdd);

            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XSDK_FormulaValueA);
        }

        protected override bool OnTryLaunchSkillEventHandle(ref InstanceUnit.SkillState skill, XmdsVirtual launcher, ref InstanceUnit.LaunchSkillParam param)
        {
            // This skill and 200060, 201060 and 202060 keep the stealth; any other launch removes
            // it.
            if (skill.Data.ID != SkillID
                && skill.Data.ID != Assassin_200060.ID
                && skill.Data.ID != Assassin_201060.ID
                && skill.Data.ID != Assassin_202060.ID)
            {
                launcher.mUnit.removeBuff(Buff_ID, "code");
            }

            // The launch is always allowed. Unlike Assassin_201050, this handler does not defer to
            // the base handler's result.
            return true;
        }
    }
}
