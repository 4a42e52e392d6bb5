/*
 * Keeps the unit's health from dropping below lockHP by capping each hit's damage in a hit-damage
 * handler. Registration and removal follow the buff's lifetime.
 */
using CommonAI.Data;
using CommonAI.Zone;
using CommonAI.Zone.Formula;
using CommonAI.Zone.Instance;
using System;
using System.Collections.Generic;
using System.Linq;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Plugin.Buffs
{
    /// <summary>
    /// 锁定血量最低限制
    /// </summary>
    public class XmdsBuff_LockHP : XmdsBuffBase
    {
        public override int GetAbilityID()
        {
            return 40;
        }

        /// <summary>
        /// Health floor; a hit may bring health down to this value but no lower.
        /// </summary>
        public int lockHP = 0;

        public override void CopyTo(UnitBuff other)
        {
            XmdsBuff_LockHP otherBuff = other as XmdsBuff_LockHP;
            otherBuff.lockHP = lockHP;
            base.CopyTo(other);
        }

        protected override void OnBindTemplate(ref BuffTemplate buffTemplate)
        {
            buffTemplate.FirstTimeEnable = false;
            base.OnBindTemplate(ref buffTemplate);
        }


        
        private int UUID = 0;
        public override void BuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
        {
            UUID = hitter.RegistOnHitDamage(OnUnitHitEvent,null,true);
        }
        public override void BuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state, bool replace)
        {
            hitter.UnRegistOnHitDamage(UUID);
        }


        protected virtual float OnUnitHitEvent(float damage, XmdsVirtual hitted, XmdsVirtual attacker, AttackSource source, ref XmdsVirtual.AtkResult result, DamageType damageType, GameSkill skill, ref bool isEndDispatch)
        {
            // Only hits that would take health below the floor are changed.
            if(hitted.mUnit.CurrentHP - damage < lockHP)
            {
                // Removal happens before the cap is computed, so the hit that uses up the buff is
                // still capped.
                if(BuffInvaildCheck())
                {
                    hitted.mUnit.removeBuff(BindBuffID, "code");
                }
                source.OutClientState = 4;
                // Damage becomes whatever health sits above the floor. With health 500, lockHP 100
                // and an 800 hit, damage becomes 400; if health is already below the floor, it
                // becomes 0.
                damage = Math.Max(0, hitted.mUnit.CurrentHP - lockHP);
            }
            return damage;
        }
    }
}
