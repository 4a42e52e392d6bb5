/*
 * Defines a monster magic attack whose damage figures come from its data row. Each damage event
 * reads the static fields at the skill level: CalDamagePer combines DP_1 with DP_up, DM_1 feeds
 * the damage modify and ThreatValue feeds the threat. OnInitSkillParam fills these fields and
 * replaces the Magic default in AtkType_1 with the row's attack type, so it must run before any
 * hit is scored.
 */
using CommonLang;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;
using static CommonAI.Zone.Instance.InstanceUnit;
using CommonAI.Zone;
using CommonAI;
using SydeTix.Plugin.Skills;

namespace SydeTix.Plugin.Skills.Monster
{
    public class Monster_10340503 : XmdsSkillBase
    {
        
        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            int skillDamagePer = this.CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            // The value is assigned, not added, so it replaces any earlier SkillDamagePer for the
            // hit.
            param.SkillDamagePer = skillDamagePer;
        }

        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int skillDamageModify = this.GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            // SkillDamageModify is likewise replaced rather than added to.
            param.SkillDamageModify = skillDamageModify;
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = this.GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnInitSkillParam()
        {
            // There is no base.OnInitSkillParam call, so only this skill's row is read.
            XmdsSkillData xmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = xmdsSkillData.GetAtkType();
            base.InitData(xmdsSkillData, out DP_1, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_DAMAGE_PER_DAMAGE_BASIC);
            base.InitData(xmdsSkillData, out DM_1, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_DAMAGE_MODIFY);
            base.InitData(xmdsSkillData, out DP_up, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_DAMAGE_PER_DAMAGE_UP_RATIO);
            base.InitData(xmdsSkillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_THREAT_VALUE);
        }


        public static int ID = 10340503;

        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Magic;

        public static XmdsSkillValue DP_1;

        public static XmdsSkillValue DP_up;

        public static XmdsSkillValue DM_1;

        public static XmdsSkillValue ThreatValue;
    }
}
