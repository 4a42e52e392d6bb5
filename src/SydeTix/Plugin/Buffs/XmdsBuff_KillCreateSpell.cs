/*
 * Casts a configured spell from the carrier each time one of its hits is large enough to kill.
 * Begin resets the kill counter and subscribes to the hit-other event; end unsubscribes. A hit
 * counts as a kill when the target's current HP is below the damage truncated to an int. The
 * running kill count is passed to the spell launch.
 */
using CommonAI.Zone.Formula;
using CommonAI.Zone.Helper;
using CommonAI.Zone.Instance;
using CommonAI.Data;
using System;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using SydeTix.Plugin.Interface;

namespace SydeTix.Plugin.Buffs
{
    public class XmdsBuff_KillCreateSpeel : XmdsBuffBase
    {
        public ComSpellTemplate.XmdsSpellID spellId = ComSpellTemplate.XmdsSpellID.Self;
        /// <summary>
        /// Not copied by CopyTo, and reset to 0 on each begin.
        /// </summary>
        private int killCount = 0;

        public override int GetAbilityID()
        {
            return (int)XmdsBuffProperties.XmdsBuffAbility.XBA_KILLCREATESPELL;
        }

        public override void CopyTo(UnitBuff other)
        {
            var otherBuff = other as XmdsBuff_KillCreateSpeel;
            otherBuff.spellId = spellId;
            base.CopyTo(other);
        }

        private int mHandleUUID = 0;

        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
        {
            killCount = 0;
            mHandleUUID = hitter.RegistOnHitOther(OnHandleHitOther, null, false);
        }

        private float OnHandleHitOther(float damage, XmdsVirtual hitted, XmdsVirtual attacker, AttackSource source,
           ref XmdsVirtual.AtkResult result, DamageType damageType, GameSkill skill, ref bool isEndDispatch)
        {
            // Strictly less-than test: with 100 HP and 100.7 damage, the cast gives 100 and no
            // kill is counted. The counter is pre-incremented, so the first kill passes 1.
            if (hitted.mUnit.CurrentHP < (int)damage)
            {
                //杀
                attacker.mUnit.Parent.unitLaunchSpell(XmdsSkillType.freeDamage, attacker.mUnit, ComSpellTemplate.Instance().GetSpellByID(spellId), attacker.mUnit.X, attacker.mUnit.Y, attacker.mUnit.ID, null, ++killCount, 0, 0);
            }

            return damage;
        }

        protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state, bool replace)
        {
            hitter.UnRegistOnHitOther(mHandleUUID);
        }

        protected override void OnDispose()
        {
            base.OnDispose();
        }
    }
}
