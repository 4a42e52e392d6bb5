/*
 * Defines a magic-type attack skill whose damage percentage, attack type and threat all come from
 * this skill's XLS row, evaluated at the caster's skill level.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;


using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.XLS.Data;

using SydeTix.Plugin.Buffs;

namespace SydeTix.Plugin.Skills.Priest
{
    public class Priest_500010 : XmdsSkillBase
    {
        public static int ID = 500010;//技能的定义ID

        #region 技能用到的数值由XLS读出来的数值
        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;
        public static XmdsSkillValue ThreatValue;
        #endregion

        #region 技能用的到的其他参数

        //技能攻击类型
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Magic;

        #endregion

        #region Override

        //技能编号
        public override int SkillID
        {
            get { return ID; }
        }

        //技能基础伤害系数
        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // CalDamagePer combines the base percentage DP_1 with the per-level increment DP_up at
            // the current skill level, and the result replaces whatever SkillDamagePer already
            // held.
            int per = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = per;
        }

        //技能攻击类型
        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        //技能仇恨值
        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        //处理从XLS来得参数
        protected override void OnInitSkillParam()
        {
            // Fills the static values that the handlers above read, so it has to run before any of
            // them fire; because the fields are static, a reload changes them for every instance
            // of this skill.
            XmdsSkillData xmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            // The row's attack type replaces the Magic default given at declaration.
            AtkType_1 = xmdsSkillData.GetAtkType();
            InitData(xmdsSkillData, out DP_1, XmdsSkillData.XmdsSkillDataKey.DP_1);
            InitData(xmdsSkillData, out DP_up, XmdsSkillData.XmdsSkillDataKey.DP_1_up);
            InitData(xmdsSkillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.threatValue);
        }
        #endregion
    }
}
