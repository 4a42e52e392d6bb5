/*
 * Defines a chaining magic spell. Its hits lose a fixed amount of damage for each step between the
 * spell's chain level and the table maximum. OnInit hooks the caster's launch attempts, so that
 * for this skill the launched spell starts at chain level Count minus one. The SkillDamageAdd
 * handler later reads the chain level from the spell unit that caused the hit. Both depend on
 * Count and addValue being loaded in OnInitSkillParam.
 */
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommon.Plugin;
using SydeTix.Plugin.Skills;
using XmdsCommonServer.XLS.Data;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.XLS;
using XmdsCommonServer;
using XmdsCommonServer.Plugin.XmdsSkillTemplate;

namespace SydeTix.Plugin.Skills.Magic
{
    public class Magic_300040:XmdsSkillBase
    {
        public static int ID = 300040;
        //伤害
        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;
        public static XmdsSkillValue ThreatValue;
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Magic;

        public static XmdsSkillValue Count;
        /// <summary>
        /// This is the damage removed per remaining step. The handler has a local with the same
        /// name, so it reaches this field through the class name.
        /// </summary>
        public static XmdsSkillValue addValue;

        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            int hurtper = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = hurtper;
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnInit(GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref SkillTemplate template)
        {
            // The handler checks the skill ID itself, so launches of other skills pass through
            // unchanged.
            unit.RegistTryLaunchSkillEvent(new ITryLaunchSkillEvent(OnTryLaunchSkillEventHandle), info, false);
        }

        private bool OnTryLaunchSkillEventHandle(ref InstanceUnit.SkillState skill,XmdsCommonServer.Plugin.XmdsVirtual launcher,ref InstanceUnit.LaunchSkillParam param)
        {
            if (skill.ID == this.SkillID)
            {
                // The skill's first action is expected to have at least two key frames, with the
                // second one carrying a LaunchSpell.
                UnitActionData aData = skill.Data.ActionQueue[0];
                
                if (aData != null)
                {
                    UnitActionData.KeyFrame keyframe = aData.KeyFrames[1];
                    if (keyframe != null)
                    {
                        LaunchSpell lp = keyframe.Spell as LaunchSpell;
                        // Count 5 gives a starting chain level of 4. The level comes from the
                        // launcher's own copy of this skill.
                        lp.ChainLevel = GetTargetFormulaValue(launcher.SkillHelper.GetGameSkill(this.SkillID).SkillLevel, Count) - 1;
                    }
                }
               
            }
                // This returns true in every case, so the handler never blocks a launch.
                return true;
        }

        protected override void OnRegistEvent()
        {
            base.OnRegistEvent();
            RegistEvent(EventType.SkillDamageAdd, OnSkillDamageAddEvent);
        }

        protected virtual void OnSkillDamageAddEvent(BattleParams param)
        {
            // Hits that did not come from a spell unit leave SkillDamageAdd untouched.
            InstanceSpell spell = param.Source.FromSpellUnit;

            if (spell != null)
            {
                //最大次数
                var maxcount = GetTargetFormulaValue(param.Attacker.SkillHelper.GetGameSkill(this.SkillID).SkillLevel, Count);
                //已发射次数
                var count = spell.ChainLevel;
                // 剩余次数
                int addValue = maxcount - count;
                // 每次所加伤害
                int add = GetTargetFormulaValue(param.GameSkill.SkillLevel, Magic_300040.addValue);
                // 总共添加伤害
                int total = addValue * add;
                // Example: with Count 5 and a per-step value of 200, chain level 4 leaves 1 step
                // and gives -200, while chain level 2 leaves 3 steps and gives -600. The maximum
                // uses the attacker's skill level, and the per-step value uses the level in
                // param.GameSkill.
                param.SkillDamageAdd = -total;
            }
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData mXmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            AtkType_1 = mXmdsSkillData.GetAtkType();
            InitData(mXmdsSkillData, out DP_1, XmdsSkillData.XmdsSkillDataKey.DamagePer);
            InitData(mXmdsSkillData, out DP_up, XmdsSkillData.XmdsSkillDataKey.DamagePerIncrement);

            InitData(mXmdsSkillData, out Count, XmdsSkillData.XmdsSkillDataKey.SkillExclusive);
            InitData(mXmdsSkillData, out addValue, XmdsSkillData.XmdsSkillDataKey.T3);
            InitData(mXmdsSkillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }
}
