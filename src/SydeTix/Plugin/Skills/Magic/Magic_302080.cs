/*
 * Changes how Magic_300030 scores its hits: it adds crit chance and sets the skill damage bonus
 * from this skill's own rows, both at the talent level. These handlers are registered before the
 * base class's own. The empty OnSkillLogicEvent override keeps the base skill logic from running
 * for this skill. OnInitSkillParam runs the base setup first, then loads the three rows into
 * static fields.
 */
using CommonLang;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using SydeTix.Plugin.Buffs;
using static CommonAI.Zone.Instance.InstanceUnit;
using CommonAI.Zone;
using CommonAI;
using SydeTix.Plugin.Skills;

namespace SydeTix.Plugin.Skills.Magic
{
    public class Magic_302080 : Magic_300030
    {

        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        protected override void OnRegistEvent()
        {
            base.RegistEvent(XmdsSkillBase.EventType.CritRateAdd, new XmdsSkillBase.ScriptHandler(this.OnCritAddEvent));
            base.RegistEvent(XmdsSkillBase.EventType.SkillDamageAdd, new XmdsSkillBase.ScriptHandler(this.OnSkillDamageAddEvent));
            base.OnRegistEvent();
        }

        private void OnCritAddEvent(BattleParams param)
        {
            // The bonus is added to whatever crit bonus earlier handlers set for this hit.
            param.CritAdd += this.GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, CritAddPer);
        }

        private void OnSkillDamageAddEvent(BattleParams param)
        {
            // The value is assigned, so any SkillDamageAdd set earlier for this hit is replaced: a
            // row value of 800 at the talent level leaves exactly 800.
            param.SkillDamageAdd = this.GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, damageValuePer);
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = this.GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }

        /// <summary>
        /// This override does not call the base, so the hit applies no skill-logic effect.
        /// </summary>
        protected override void OnSkillLogicEvent(BattleParams param)
        {
        }

        protected override void OnInitSkillParam()
        {
            base.OnInitSkillParam();
            XmdsSkillData xmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            base.InitData(xmdsSkillData, out damageValuePer, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_DAMAGE_MODIFY_RATIO);
            base.InitData(xmdsSkillData, out CritAddPer, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_CRIT_ADD);
            base.InitData(xmdsSkillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_THREAT_VALUE);
        }


        public static int ID = 302080;

        public static XmdsSkillValue ThreatValue;

        public static XmdsSkillValue damageValuePer;

        public static XmdsSkillValue CritAddPer;
    }
}
