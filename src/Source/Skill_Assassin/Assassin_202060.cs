/*
 * Extends Assassin_200060. After the base init, it hooks launch-over and registers a non-harmful
 * ignore-control buff with use type 1 and a use time of Buff_2_Value. When its own launch ends,
 * the base launch-over logic runs first. The ignore-control buff is then put on the caster, with
 * its lifetime taken from Assassin_200060.BuffLifeTime at the skill level.
 */
using CommonAI.Zone;
using CommonAI.Zone.Formula;
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;
using SydeTix.Plugin.Buffs;
using SydeTix.Plugin.Skills;
using XmdsCommonServer;

namespace SydeTix.Plugin.Skills.Assassin
{
    /// <summary>
    /// 英达-隐匿潜身 2级
    /// </summary>
    public class Assassin_202060 : Assassin_200060
    {
        public static int ID = 202060;
        public static int Buff_ID = 202060;

        /// <summary>
        /// A constant 1 used as the ignore-control buff's use time; it is not loaded from skill
        /// data.
        /// </summary>
        public static int Buff_2_Value = 1;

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
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            // Base init runs before this class's own hook and buff registration.
            base.OnInit(info, unit, ref template);

            unit.RegistLaunchSkillOver(OnLaunchSkillOver, info, false);

            XmdsBuffPack pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);

            XmdsBuff_IngoreCtrl buff1 = (XmdsBuff_IngoreCtrl)pack.GetXmdsBuff(XmdsBuffAbility.XBA_IngoreCtrl);
            buff1.BuffUseType = 1;
            buff1.BuffUseTime = Buff_2_Value;

            BuffTemplate tmp = pack.mBuffTemplate;

            tmp.IsHarmful = false;

            pack.BindTemplateAndDispose();

            unit.RegistSendBuff(tmp);
        }

        protected override int OnLaunchSkillOver(int costEnergy, XmdsVirtual attacker, InstanceUnit.SkillState state)
        {
            // The base launch-over logic and the extra buff only run for this skill's ID; other
            // launches return costEnergy untouched.
            if (state.Data.ID == SkillID)
            {
                // The base return value is discarded, and the method always returns the costEnergy
                // it was given.
                base.OnLaunchSkillOver(costEnergy, attacker, state);

                BuffTemplate buff1 = attacker.GetRegistBuff(Buff_ID);
                // The lifetime reuses Assassin_200060's BuffLifeTime at the skill level, the same
                // source as the base buff's duration.
                buff1.LifeTimeMS = GetTargetFormulaValue(attacker.SkillHelper.GetGameSkill(SkillID).SkillLevel, Assassin_200060.BuffLifeTime);
                attacker.mUnit.AddBuff(Buff_ID, attacker.mUnit);
            }

            return costEnergy;
        }

        protected override void OnInitSkillParam()
        {
            base.OnInitSkillParam();

            XmdsSkillData skillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            
            // Only threat is loaded from this skill's row; every other value comes from the base
            // class or the constant above.
            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XSDK_FormulaValueA);
        }
    }
}
