/*
 * The default monster attack, registered under the battle's default skill script ID, with fixed
 * values instead of data rows. Damage per is DP_1 with 0 for the growth argument, the modify comes
 * from the DM_1 array at the skill level, threat is a flat 10000, and the attack type follows the
 * prop's DamagePerID.
 */
using CommonLang;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using static CommonAI.Zone.Instance.InstanceUnit;
using CommonAI.Zone;
using XmdsCommonServer.Plugin.XmdsSkillTemplate;

namespace SydeTix.Plugin.Skills.Monster
{
    public class Monster_CommonAtk : XmdsSkillBase
    {
        
        public override int SkillID
        {
            get
            {
                return mSkillID;
            }
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = ThreatValue;
        }

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // 0 is passed where other skills pass their DP_up row.
            int skillDamagePer = this.CalDamagePer(DP_1, 0, param.GameSkill.SkillLevel);
            param.SkillDamagePer = skillDamagePer;
        }

        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int skillDamageModify = 0;
            skillDamageModify = this.GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = skillDamageModify;
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            // ID 1 gives Physics and ID 2 gives Magic; any other ID leaves AttackType as it was.
            if (param.AtkProp.DamagePerID == 1)
            {
                param.AttackType = XmdsVirtual.AttackType.Physics;
            }
            else if (param.AtkProp.DamagePerID == 2)
            {
                param.AttackType = XmdsVirtual.AttackType.Magic;
            }
        }
        
        protected override void OnBaseInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            // This calls OnInit directly instead of the base OnBaseInit.
            this.OnInit(info, unit, ref template);
        }

        public static int mSkillID = XmdsBattleSkill.DefaultSkillScriptID;

        public static int DP_1 = 10000;

        /// <summary>
        /// A one-element array left at zero.
        /// </summary>
        public static int[] DM_1 = new int[1];

        public static int ThreatValue = 10000;
    }
}
