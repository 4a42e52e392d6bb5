/*
 * Links the buff holder to a second unit, LinkTarget. At begin the holder is stored as Owner, and
 * a death handler is hooked on the target if one is set. When the target dies, the handler removes
 * this buff from the owner by BindBuffID and unhooks itself. When the buff ends, a target that is
 * still alive is killed, and both references are cleared.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using System;
using System.Collections.Generic;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Plugin.Buffs
{
    public class XmdsBuff_UnitLink : XmdsBuffBase
    {
        /// <summary>
        /// Must be assigned before the buff begins. If it is null at begin, no death handler is
        /// hooked and ending the buff kills nothing.
        /// </summary>
        public XmdsVirtual LinkTarget = null;
        public XmdsVirtual Owner = null;

        public override int GetAbilityID()
        {
            return 30;
        }

        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
        {
            XmdsVirtual.FormatLog("单位 {0} 关联开始", hitter.mInfo.Name);
            Owner = hitter;
            if (LinkTarget != null)
            {
                LinkTarget.mUnit.OnDead += new InstanceUnit.DeadHandler(MUnit_OnDead);
            }
        }

        void MUnit_OnDead(InstanceUnit unit, InstanceUnit attacker)
        {
            if (Owner != null)
            {
                Owner.mUnit.removeBuff(BindBuffID, "code");
            }
            if (LinkTarget != null)
            {
                // A new delegate can remove the earlier one because delegate removal matches on
                // the target instance and method.
                LinkTarget.mUnit.OnDead -= new InstanceUnit.DeadHandler(MUnit_OnDead);
            }
        }

        protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state)
        {
            XmdsVirtual.FormatLog("单位 {0} 关联结束", hitter.mInfo.Name);
            if (LinkTarget != null)
            {
                if (!LinkTarget.mUnit.IsDead)
                    LinkTarget.mUnit.kill(null, false, null);
                LinkTarget = null;
            }
            Owner = null;
        }

        public override void CopyTo(UnitBuff other)
        {
            XmdsBuff_UnitLink t = other as XmdsBuff_UnitLink;
            // The target moves to the copy and is cleared here, so this instance will neither hook
            // the target's death nor kill it at end.
            t.LinkTarget = LinkTarget;
            LinkTarget = null;
            base.CopyTo(other);
        }

        protected override void OnDispose()
        {
            LinkTarget = null;
            Owner = null;
            base.OnDispose();
        }
    }
}
