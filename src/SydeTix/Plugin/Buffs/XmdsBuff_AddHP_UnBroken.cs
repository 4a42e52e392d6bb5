/*
 * A variant of the add-HP buff that overrides its begin hook to do nothing, while still reporting
 * the add-HP ability ID.
 */
using XmdsCommon.Plugin;

namespace SydeTix.Plugin.Buffs
{
    internal class XmdsBuff_AddHP_UnBroken : XmdsBuff_AddHP
	{
		public override void BuffBegin(XmdsCommonServer.Plugin.XmdsVirtual hitter, XmdsCommonServer.Plugin.XmdsVirtual attacker, CommonAI.Zone.Instance.InstanceUnit.BuffState state)
		{
		}

		public override int GetAbilityID()
		{
			return (int)XmdsBuffProperties.XmdsBuffAbility.XBA_ADDHP;
		}
	}
}
