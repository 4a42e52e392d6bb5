/*
 * Casts a configured spell at the carrier's position when the buff ends, with the carrier as both
 * caster and target. OnBuffBegin takes no action, so the whole effect happens at the buff's end.
 */
using CommonAI.Zone.Formula;
using CommonAI.Zone.Helper;
using CommonAI.Zone.Instance;
using System;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using SydeTix.Plugin.Interface;

namespace SydeTix.Plugin.Buffs
{
    public class XmdsBuff_Brand_6 : XmdsBuffBase
    {
        public override int GetAbilityID()
        {
            return (int)XmdsBuffProperties.XmdsBuffAbility.XBA_BUFFBRAND6;
        }

        /// <summary>
        /// Spell launched at the end of the buff, looked up through ComSpellTemplate. Defaults to
        /// Self.
        /// </summary>
        public ComSpellTemplate.XmdsSpellID spellId = ComSpellTemplate.XmdsSpellID.Self;

        public override void CopyTo(UnitBuff other)
        {
            var otherBuff = other as XmdsBuff_Brand_6;
            otherBuff.spellId = spellId;
            base.CopyTo(other);
        }

        int mHandleUUID = 0;

        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
        {
        }

        protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state, bool replace)
        {
            hitter.UnRegistOnHitDamage(mHandleUUID);
            // Launched with the free-damage skill type at the carrier's current X and Y.
            hitter.mUnit.Parent.unitLaunchSpell(XmdsSkillType.freeDamage, hitter.mUnit, ComSpellTemplate.Instance().GetSpellByID(spellId), hitter.mUnit.X, hitter.mUnit.Y, hitter.mUnit.ID, null, -1, 0, 0);
        }

        protected override void OnDispose()
        {
            base.OnDispose();
        }
    }
}
