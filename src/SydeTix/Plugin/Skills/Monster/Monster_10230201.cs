/*
 * Defines a monster damage skill whose attack type defaults to ENERGY. Its four event overrides
 * copy damage coefficient, flat bonus, attack type and threat into BattleParams. They compute
 * these from static values that OnInitSkillParam reads from the skill table under ID. The static
 * fields are shared by every instance of this class.
 */
using CommonAI.Zone;
using CommonLang;
using XmdsCommon.Plugin;
using XmdsCommonServer.XLS.Data;
using SydeTix.Plugin.Buffs;
using XmdsCommonServer.Plugin;

namespace SydeTix.Plugin.Skills.Monster
{
    public class Monster_10230201 : XmdsSkillBase
    {
        public static int ID = 10230201;

        #region 属性
        //伤害类型 0:物理攻击 1:魔法攻击 2:固定伤害 
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.ENERGY;
        //伤害系数(MIN)[‰]
        public static XmdsSkillValue DP_1;
        //伤害系数(MAX)[‰]
        public static XmdsSkillValue DP_up;
        //追加伤害
        public static XmdsSkillValue DM_1;
        //仇恨值
        public static XmdsSkillValue ThreatValue;
        #endregion

        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // The minimum and maximum coefficients are resolved for the current skill level on
            // every hit.
            int damagePer = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = damagePer;
        }

        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            // DM_1 is the flat amount added on top of the percentage damage, resolved per level.
            int damageModify = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = damageModify;
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData dataInfo = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            // Table lookup overrides the ENERGY default above.
            AtkType_1 = dataInfo.GetAtkType();
            InitData(dataInfo, out DP_1, XmdsSkillData.XmdsSkillDataKey.XMD_SKILL_D_PDP_MIN);
            InitData(dataInfo, out DM_1, XmdsSkillData.XmdsSkillDataKey.XMD_SKILL_D_PDM_MIN);
            InitData(dataInfo, out DP_up, XmdsSkillData.XmdsSkillDataKey.XMD_SKILL_D_PDP_MAX);
            InitData(dataInfo, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XMD_SKILL_D_THREAT_TYPE);        }
    }   
}
