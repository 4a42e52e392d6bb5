/*
 * When its own launch finishes, the skill gives the caster a self-buff that combines a percent
 * move-speed change with a flat attack-speed change. The buff pack is built once at init and
 * marked non-harmful. Its amounts and lifetime are refreshed on every cast. Move speed and
 * lifetime use the skill level with Assassin_200060's values, while attack speed uses the talent
 * level with this class's Buff_Value2.
 */
using CommonAI.Zone.Instance;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.XLS.Data;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using SydeTix.Plugin.Skills;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using CommonAI.Zone;
using CommonAI.Zone.Formula;
using SydeTix.Plugin.Buffs;

namespace SydeTix.Plugin.Skills.Assassin
{
    /// <summary>
    /// 英达-创世心符 被动：江湖规矩-剑雨天下
    /// </summary>
    public class Assassin_201060 : Assassin_200060
    {
        public static int ID = 201060;

        public static int Buff_ID = 201060;

        public static XmdsSkillValue Buff_Value2;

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

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            // The hook fires after every launch by the unit; OnLaunchSkillOver filters for this
            // skill's ID.
            unit.RegistLaunchSkillOver(OnLaunchSkillOver, info, false);

            XmdsBuffPack pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);

            XmdsBuff_MoveSpeedChange buff1 = (XmdsBuff_MoveSpeedChange)pack.GetXmdsBuff(XmdsBuffAbility.XBA_SpeedP);

            XmdsBuff_PropChange buff2 = (XmdsBuff_PropChange)pack.GetXmdsBuff(XmdsBuffAbility.XBA_AttackSpeedChange);
            // The attack-speed effect is fixed at init as a flat change of type 7; only its amount
            // is set per cast.
            buff2.IsPercent = false;
            buff2.CurentChangeType = 7;

            BuffTemplate tmp = pack.mBuffTemplate;

            tmp.IsHarmful = false;

            pack.BindTemplateAndDispose();

            unit.RegistSendBuff(tmp);
        }

        protected override int OnLaunchSkillOver(int costEnergy, XmdsVirtual attacker, InstanceUnit.SkillState state)
        {
            // Launches of any other skill fall through, and the energy cost is returned unchanged.
            if (state.Data.ID == SkillID)
            {
                // Index 0 must stay the move-speed effect and index 1 the prop-change effect,
                // matching the casts here.
                XmdsBuff_MoveSpeedChange buff1 = (XmdsBuff_MoveSpeedChange)attacker.GetRegisBuffVirtual(Buff_ID, 0);
                // The handler only receives the skill state, so the caster's GameSkill is fetched
                // through SkillHelper to read the levels.
                buff1.ChangePercent = GetTargetFormulaValue(attacker.SkillHelper.GetGameSkill(SkillID).SkillLevel, Assassin_200060.Buff_Value);

                XmdsBuff_PropChange buff2 = (XmdsBuff_PropChange)attacker.GetRegisBuffVirtual(Buff_ID, 1);
                buff2.CurrentValue = GetTargetFormulaValue(attacker.SkillHelper.GetGameSkill(SkillID).TalentSkillLevel, Buff_Value2);

                BuffTemplate tmp = attacker.GetRegistBuff(Buff_ID);
                tmp.LifeTimeMS = GetTargetFormulaValue(attacker.SkillHelper.GetGameSkill(SkillID).SkillLevel, Assassin_200060.BuffLifeTime);
                // Target and source are both the caster, and all amounts above must be written
                // before this AddBuff.
                attacker.mUnit.AddBuff(Buff_ID, attacker.mUnit);
            }

            return costEnergy;
        }

        protected override void OnInitSkillParam()
        {
            base.OnInitSkillParam();

            XmdsSkillData skillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            // The XSDK_Duration_1 column holds the attack-speed amount, not a duration.
            InitData(skillData, out Buff_Value2, XmdsSkillData.XmdsSkillDataKey.XSDK_Duration_1);

            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XSDK_FormulaValueA);
        }
    }
}
