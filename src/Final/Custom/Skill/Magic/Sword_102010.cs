/*
 * Defines a skill that sets the cast's formula type to None and gives the caster a percentage fury
 * buff. OnInit registers buff 301040 with the caster. Each cast rewrites that registered buff's
 * change type, percent flag, value, lifetime and harmful flag for the current skill level, then
 * adds it to the caster.
 */
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommon.Plugin;
using SydeTix.Plugin.Skills;
using SydeTix.Plugin.Buffs;
using XmdsCommonServer.XLS.Data;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.XLS;
using XmdsCommonServer.Plugin.XmdsSkillTemplate;
using XmdsCommonServer;

namespace SydeTix.Plugin.Skills.Magic
{
    public class Sword_102010:XmdsSkillBase
    {
        public static int ID = 102010;

        /// <summary>
        /// Magic_301050 uses the same id as a flat change. Here the type and percent flag are set
        /// on every cast.
        /// </summary>
        public static int buffID = 301040;

        public static XmdsSkillValue buffTime;
        public static XmdsSkillValue buffValue;

        public static XmdsSkillValue ThreatValue;


        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void  OnSkillLogicEvent(BattleParams param)
        {
            param.UseFormulaType = BattleParams.FormulaType.None;
            
            // The registered ability is edited in place before AddBuff, so this level's value
            // applies to the buff added below.
            var buff = (param.Attacker.GetRegisBuffVirtual(buffID)) as XmdsBuff_PropChange;
            buff.CurentChangeType = (int)EnumAbility.BSP_FURY;
            buff.IsPercent = true;

            buff.CurrentValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, buffValue);

            var bufftempl = param.Attacker.GetRegistBuff(buffID);
            bufftempl.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, buffTime);

            bufftempl.IsHarmful = false;

            // The caster is both target and source, so the buff lands on the unit using the skill.
            param.Attacker.mUnit.AddBuff(buffID, param.Attacker.mUnit);

        }

        protected override void OnInit(GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref SkillTemplate template)
        {
            var buff = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(buffID);
            var mBuff = (XmdsBuff_PropChange)buff.GetXmdsBuff(XmdsBuffAbility.BSP_FURY);
            
            var mTemplate = buff.mBuffTemplate;
            
            buff.BindTemplateAndDispose();
            unit.RegistSendBuff(mTemplate);
            
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData mXmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            // The column roles are swapped relative to Magic_301050: here SkillMaxEnergyRateModify
            // holds the value and SkillExclusive the lifetime.
            InitData(mXmdsSkillData, out buffValue, XmdsSkillData.XmdsSkillDataKey.SkillMaxEnergyRateModify);
            InitData(mXmdsSkillData, out buffTime, XmdsSkillData.XmdsSkillDataKey.SkillExclusive);
            InitData(mXmdsSkillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
            
        }

    }
}
