/*
 * Heals allied attackers for a share of the damage they deal to the unit carrying this buff. On
 * begin it records the unit that applied the buff and subscribes to the carrier's hit-damage
 * event. On end it unsubscribes using the stored handle. Each qualifying hit heals the attacker by
 * damage times damageToHp, optionally drawn from a limited pool that removes the buff once it is
 * used up. The handler returns the damage unchanged, so the hit itself is never altered.
 */
using CommonAI.Data;
using CommonAI.Zone.Formula;
using CommonLang;
using System;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Plugin.Buffs
{
    /// <summary>
    /// 攻击回复HP
    /// </summary>
    public class XmdsBuff_AttackAddHP : XmdsBuffBase
    {
        /// <summary>
        /// 总回复HP值
        /// </summary>
        public int totalAddHp = 0;
        /// <summary>
        /// When true, each heal is capped by totalAddHp and subtracted from it. When false,
        /// totalAddHp is ignored and heals are unlimited.
        /// </summary>
        public bool isLimitMax = true;
        /// <summary>
        /// Fraction of each hit's damage turned into healing. With 0.1, a hit of 250 damage heals
        /// 25 HP.
        /// </summary>
        public float damageToHp = 0.1f;
        public bool inOnlySelf = true;

        public override int GetAbilityID()
        {
            return (int)XmdsBuffProperties.XmdsBuffAbility.XBA_ATTACKADDHP;
        }

        public override void CopyTo(UnitBuff other)
        {
            var otherBuff = other as XmdsBuff_AttackAddHP;
            otherBuff.totalAddHp = this.totalAddHp;
            otherBuff.damageToHp = this.damageToHp;
            otherBuff.isLimitMax = this.isLimitMax;
            otherBuff.inOnlySelf = this.inOnlySelf;
            base.CopyTo(other);
        }

        private long mBuffStartTriggerTime = 0;
        XmdsVirtual buffSender = null;
        int mHandleUUID = 0;
        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, CommonAI.Zone.Instance.InstanceUnit.BuffState state)
        {
            buffSender = attacker;
            mHandleUUID = hitter.RegistOnHitDamage(OnHandlerHitDamage, null, false);
            mBuffStartTriggerTime = CUtils.localTimeMS + 200;//BUFF挂载的200毫秒内不触发
        }

        protected override void OnBuffEnd(XmdsVirtual hitter, CommonAI.Zone.Instance.InstanceUnit.BuffState state, bool replace)
        {
            hitter.UnRegistOnHitDamage(mHandleUUID);
        }

        private float OnHandlerHitDamage(float damage, XmdsVirtual hitted, XmdsVirtual attacker, AttackSource source,
           ref XmdsVirtual.AtkResult result, DamageType damageType, GameSkill skill, ref bool isEndDispatch)
        {
            long timeNow = CUtils.localTimeMS;

            // Only positive damage arriving after the grace window, from an attacker the buff
            // sender counts as allied, triggers healing.
            if (damage > 0 && mBuffStartTriggerTime < timeNow
                && buffSender.IsAllies(attacker, true, true))
            {
                int hp = CUtils.CastInt(damage * damageToHp);
                if (isLimitMax)
                {
                    // The heal is the smaller of the computed share and the remaining pool, but
                    // never below 1. With hp 25 and totalAddHp 10 it heals 10 and empties the
                    // pool; with hp 0 and a pool left it still heals 1.
                    int leftAddHP = Math.Min(hp, totalAddHp);
                    leftAddHP = Math.Max(1, leftAddHP);
                    attacker.mUnit.AddHP(leftAddHP, attacker.mUnit, true, null);
                    totalAddHp -= leftAddHP;
                    // Once the pool reaches zero, the buff removes itself from the hit unit by its
                    // bound ID.
                    if (totalAddHp <= 0)
                        hitted.mUnit.removeBuff(BindBuffID, "code");
                }
                else
                {
                    attacker.mUnit.AddHP(hp, attacker.mUnit, true, null);
                }

            }

            return damage;
        }

        protected override void OnDispose()
        {
            base.OnDispose();
        }
    }
}
