/*
 * Heals the unit when it takes a hit, optionally only for hits at or above a minimum size and at
 * most once per interval. The heal is done inside a hit-damage handler registered for the buff's
 * lifetime. When the buff's validity check fails, the buff is removed after the heal.
 */
using CommonAI.Data;
using CommonAI.Zone;
using CommonAI.Zone.Formula;
using CommonAI.Zone.Instance;
using CommonLang;
using System;
using System.Collections.Generic;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Plugin.Buffs
{
    /// <summary>
    /// 被攻击时回复固定值hp
    /// </summary>
    public class XmdsBuff_HitAddHp : XmdsBuffBase
    {
        public override int GetAbilityID()
        {
            return 41;
        }

        /// <summary>
        /// 回复占满血比例
        /// </summary>
        public int addMaxHpPer = 0;
        /// <summary>
        /// Smallest damage that triggers a heal; zero means every hit qualifies.
        /// </summary>
        public int minDamgeOnce = 0;
        /// <summary>
        /// Cooldown between heals in milliseconds; zero means no cooldown.
        /// </summary>
        public int hitInterval = 0;

        public override void CopyTo(UnitBuff other)
        {
            XmdsBuff_HitAddHp otherBuff = other as XmdsBuff_HitAddHp;
            otherBuff.addMaxHpPer = addMaxHpPer;
            otherBuff.minDamgeOnce = minDamgeOnce;
            otherBuff.hitInterval = hitInterval;
            base.CopyTo(other);
        }

        /// <summary>
        /// Earliest local time at which the next heal may happen.
        /// </summary>
        long mNextHitTimeStamp = 0;
        int UUID = 0;
        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
        {
            UUID = hitter.RegistOnHitDamage(OnUnitHitEvent);
        }

        protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state, bool replace)
        {
            hitter.UnRegistOnHitDamage(UUID);
        }

        protected virtual float OnUnitHitEvent(float damage, XmdsVirtual hitted, XmdsVirtual attacker, AttackSource source, ref XmdsVirtual.AtkResult result, DamageType damageType, GameSkill skill, ref bool isEndDispatch)
        {
            if (minDamgeOnce != 0 && damage < minDamgeOnce)
            {
                return damage;
            }
            if (hitInterval != 0 && CUtils.localTimeMS < mNextHitTimeStamp)
            {
                return damage;
            }
            // The timestamp is set even when hitInterval is zero. For example, with 3000, a heal
            // at 10000 ms blocks the next heal until 13000 ms.
            mNextHitTimeStamp = CUtils.localTimeMS + hitInterval;
            // addMaxHpPer is passed as-is to XmdsVirtual.AddHP, with the unit itself as the
            // source.
            hitted.AddHP(addMaxHpPer, hitted.mUnit, true, DamageSource.Skill);
            if(BuffInvaildCheck())
            {
                hitted.mUnit.removeBuff(BindBuffID, "code");
            }
            return damage;
        }
    }
}
