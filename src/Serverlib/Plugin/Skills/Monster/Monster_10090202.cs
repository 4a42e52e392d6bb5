/*
 * Revives dead allies of the caster within a fixed radius and uses no damage formula. OnInit hooks
 * a pre-launch check on the caster. That check allows the skill only when at least one dead ally
 * lies within Range of the caster, and then targets the caster itself. When the skill logic runs,
 * it gathers dead allies within Range of the hit unit and starts rebirth on each. Both searches
 * fill a pooled list that is released when its using block ends.
 */
using System;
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
    //玉石俱焚
    public class Monster_10090202 : XmdsSkillBase
    {
        public static int ID = 10090202;
        public static AttackType    AtkType_1 = AttackType.MAG;
        /// <summary>
        /// Radius for both searches; it is a fixed value and is not read from skill data.
        /// </summary>
        public static int Range = 5;

        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            unit.RegistTryLaunchSkillEvent(OnTryLaunchSkillEventHandle, info);

        }

        protected virtual bool OnTryLaunchSkillEventHandle(ref InstanceUnit.SkillState skill, XmdsVirtual launcher, ref InstanceUnit.LaunchSkillParam param)
        {
            using (ListObjectPool<InstanceUnit>.AutoReleaseList a = ListObjectPool<InstanceUnit>.AllocAutoRelease())
            {
                launcher.mUnit.Parent.getObjectsRoundRange<InstanceUnit>(
                    delegate(InstanceZoneObject obj, float dx, float dy, float dr)
                    {
                        InstanceUnit target = obj as InstanceUnit;
                        // Only dead units that count as allies of the launcher go on to the point
                        // test, which keeps those inside the circle.
                        if (target.IsDead && launcher.IsAllies(target.Virtual as XmdsVirtual, true))
                        {
                            return CMath.includeRoundPoint(dx, dy, dr, target.X, target.Y);
                        }
                        return false;
                    }, launcher.mUnit.X, launcher.mUnit.Y, Range, a);
                if (a.Count > 0)
                {
                    // The target is the caster's own ID; when no dead ally is near, the method
                    // returns false and the launch is refused.
                    param.TargetUnitID = (int)launcher.mUnit.ID;
                    return true;
                }
            }
            return false;
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            param.UseFormulaType = BattleParams.FormulaType.None;
            using (ListObjectPool<InstanceUnit>.AutoReleaseList a = ListObjectPool<InstanceUnit>.AllocAutoRelease())
            {
                // The search is centered on the hit unit's position, not the attacker's.
                param.Attacker.mUnit.Parent.getObjectsRoundRange<InstanceUnit>(
                    delegate(InstanceZoneObject obj, float dx, float dy, float dr)
                    {
                        InstanceUnit target = obj as InstanceUnit;
                        if (target.IsDead && param.Attacker.IsAllies(target.Virtual as XmdsVirtual, true))
                        {
                            return CMath.includeRoundPoint(dx, dy, dr, target.X, target.Y);
                        }
                        return false;
                    }, param.Hitter.mUnit.X, param.Hitter.mUnit.Y, Range, a);
                if (a.Count > 0)
                {
                    for (int i = 0; i < a.Count; i++)
                    {
                        // Each dead ally found starts rebirth; an empty list does nothing.
                        a[i].startRebirth();
                    }
                }
            }
        }
    }
}
