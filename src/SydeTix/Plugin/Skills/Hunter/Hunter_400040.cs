/*
 * Defines a skill that deals no damage of its own and only sets attack type and threat.
 * Hunter_401040 and Hunter_402040 extend it, and their OnInitSkillParam calls this one first.
 */
using CommonAI.Zone;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;
using XmdsCommon.Plugin;

namespace SydeTix.Plugin.Skills.Hunter
{
    /// <summary>
    /// 루샨 조준
    /// </summary>
    public class Hunter_400040 : XmdsSkillBase
    {
        public static int ID = 400040;

        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        /// <summary>
        /// 공격 타입
        /// </summary>
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Blow;
        /// <summary>
        /// 어그로
        /// </summary>
        public static XmdsSkillValue ThreatValue;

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
            XmdsSkillData sd = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            // The data replaces the Blow default. Hunter_402040 also reads this same static field
            // for its own attack type.
            AtkType_1 = sd.GetAtkType();
            InitData(sd, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XmdsParameterKey_1);
        }
    }
}
