/*
 * Absorbs a single large hit on the carrier and then removes itself. BuffBegin subscribes to the
 * carrier's hit-damage event and BuffEnd unsubscribes. Hits below minRemitDamage pass through
 * unchanged and keep the buff. Any hit at or above that amount uses up the buff: it is reduced to
 * zero if no larger than maxRemitDamage, and otherwise reduced by maxRemitDamage.
 */
using CommonAI.Data;
using CommonAI.Zone.Formula;
using System;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Plugin.Buffs
{
    public class XmdsBuff_RemitDeadlyDamage : XmdsBuffBase
    {
        public int maxRemitDamage = 0;
        public int minRemitDamage = 0;
        public override int GetAbilityID()
        {
            return (int)XmdsBuffProperties.XmdsBuffAbility.XBA_MITIGATION;
        }

        public override void CopyTo(UnitBuff other)
        {
            var abuff = other as XmdsBuff_RemitDeadlyDamage;
            abuff.maxRemitDamage = maxRemitDamage;
            abuff.minRemitDamage = minRemitDamage;
            base.CopyTo(other);
        }

        protected override void OnBindTemplate(ref CommonAI.Zone.BuffTemplate buffTemplate)
        {
            // FirstTimeEnable is turned off before the base binding runs.
            buffTemplate.FirstTimeEnable = false;
            base.OnBindTemplate(ref buffTemplate);
        }

        private int UUID = 0;

        public override void BuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, CommonAI.Zone.Instance.InstanceUnit.BuffState state)
        {
            UUID = hitter.RegistOnHitDamage(OnHandleHitDmage, null, true);
        }

        public override void BuffEnd(XmdsVirtual hitter, CommonAI.Zone.Instance.InstanceUnit.BuffState state, bool replace)
        {
            hitter.UnRegistOnHitDamage(UUID);
        }

        protected virtual float OnHandleHitDmage(float damage, XmdsVirtual hitted, XmdsVirtual attacker, AttackSource source,
           ref XmdsVirtual.AtkResult result, DamageType damageType, GameSkill skill, ref bool isEndDispatch)
        {
            // With a minimum of 500 and a maximum of 1000, a 400 hit passes unchanged, an 800 hit
            // becomes 0 and a 1500 hit becomes 500.
            if (damage >= minRemitDamage)
            {
                if (damage <= maxRemitDamage)
                {
                    damage = 0;
                    source.OutClientState = 4;//被抵消了
                }
                else
                    damage -= maxRemitDamage;

                // Removal happens for every hit at or above the minimum, whether it was fully or
                // only partly absorbed.
                hitted.mUnit.removeBuff(BindBuffID, "code");
            }

            return damage;
        }
    }
}
