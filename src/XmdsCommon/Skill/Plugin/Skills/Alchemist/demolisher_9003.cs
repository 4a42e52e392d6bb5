/*
 * Skill 9003 fills the two damage hooks the base hit pipeline calls on a hit that does not miss: a
 * coefficient from DP_1 and a modifier read from the one-entry DM_1 table at the skill level.
 */
using CommonAI.Zone.Formula;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin;

namespace SydeTix.Plugin.Skills.Alchemist
{
    public class demolisher_9003 : XmdsSkillBase
    {
        public static int mSkillID = 9003;
        public override int SkillID
        {
            get { return mSkillID; }
        }

        public static int DP_1 = 10000;

        public static int[] DM_1 =
        {
            90,
        };

        //计算伤害系数
        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // The per-level increment is 0, so the coefficient is DP_1 at every level: 0 * (lv -
            // 1) + 10000 = 10000.
            int per = CalDamagePer(DP_1, 0, param.GameSkill.SkillLevel);
            param.SkillDamagePer = per;
        }

        //计算伤害修正
        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int modify = 0;
            //初始伤害修正
            modify = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = modify;
        }
    }
}
