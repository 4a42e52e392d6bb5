/*
 * A buff type that only reports the CanNotMove ability ID and runs no code of its own when it
 * begins or ends.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Formula;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Plugin.Buffs
{
    public class XmdsBuff_CanNotMove : XmdsBuffBase
    {
        public override int GetAbilityID() { return (int)XmdsBuffAbilityRefrence.CanNotMove; }
    
        /// <summary>
        /// Both public hooks are overridden with empty bodies.
        /// </summary>
        public override void BuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state) { }
        public override void BuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state, bool replace) { }
    }
}
