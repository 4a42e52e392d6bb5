/*
 * Supplies the battle pipeline with the numbers for a monster damage skill: damage percent, flat
 * damage modifier, attack type and threat, each at the casting skill's level. OnInitSkillParam
 * must run first. It reads this skill's data row by ID into static fields shared by every
 * instance. Each event handler then evaluates those values at param.GameSkill.SkillLevel and
 * writes the result into the BattleParams it receives.
 */
using CommonAI.Zone.Instance;
using CommonLang;
using SydeTix.Plugin.Buffs;
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using static XmdsCommonServer.Plugin.XmdsVirtual;
using CommonAI.Zone;
using XmdsCommonServer.Plugin;
using XmdsCommon.Plugin;

namespace SydeTix.Plugin.Skills.Monster
{
    //魔法蚀龙炮
    public class Monster_10320401 : XmdsSkillBase
    {
        public static int ID = 10320401;

        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;
        public static XmdsSkillValue DM_1;
        /// <summary>
        /// PHY holds only until OnInitSkillParam replaces it with the attack type from the data
        /// row.
        /// </summary>
        public static AttackType    AtkType_1 = AttackType.PHY;
        public static XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // CalDamagePer derives the percent from both DP_1 and DP_up at the current skill
            // level.
            int per = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = per;
        }

        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            // DM_1 becomes a flat modifier that sits beside the percent set in
            // OnSkillDamagePerEvent.
            int modify = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = modify;
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }


        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        // Init
        protected override void OnInitSkillParam()
        {
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            AtkType_1 = data.GetAtkType();

            // Values come from the row keyed by ID, so a missing key in the data leaves that field
            // as InitData outputs it.
            InitData(data, out DP_1, XmdsSkillData.XmdsSkillDataKey.DamagePer_1);
            InitData(data, out DM_1, XmdsSkillData.XmdsSkillDataKey.DamageModify_1);
            InitData(data, out DP_up, XmdsSkillData.XmdsSkillDataKey.DamagePer_up);

            //仇恨值
            InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }
}
