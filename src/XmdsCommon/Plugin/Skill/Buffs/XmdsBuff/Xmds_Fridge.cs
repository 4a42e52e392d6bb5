/*
 * A buff that makes its holder invincible while it lasts, by setting IsInvincible at begin and
 * clearing it at end.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Plugin.Buffs
{
    public class Xmds_Fridge : XmdsBuffBase
    {

        public override int GetAbilityID()
        {
            return 19;
        }

        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
        {
            XmdsVirtual.FormatLog("单位 {0} 冰箱开始", hitter.mInfo.Name);
            hitter.IsInvincible = true;
        }

        protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state)
        {
            XmdsVirtual.FormatLog("单位 {0} 冰箱解除", hitter.mInfo.Name);
            // Writes false outright rather than restoring a saved value, so invincibility set by
            // any other source is cleared too.
            hitter.IsInvincible = false;
        }
    }
}
