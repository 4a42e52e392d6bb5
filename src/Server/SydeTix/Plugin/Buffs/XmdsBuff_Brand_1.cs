/*
 * Marks a target so that hits from skills 3101 or 3105 count down a charge counter. Once the
 * counter reaches zero on a hit from the unit that applied the mark, the mark is removed and fixed
 * extra damage is dealt. The incoming damage itself is never changed.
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
    public class XmdsBuff_Brand_1 : XmdsBuffBase
    {
        /// <summary>
        /// Number of qualifying hits to count before the mark can go off.
        /// </summary>
        public int damgeIngoreTimes = 0;
        public int BuffValue;

        public override int GetAbilityID()
        {
            return 45;
        }

        public override void CopyTo(UnitBuff other)
        {
            XmdsBuff_Brand_1 otherBuff = other as XmdsBuff_Brand_1;
            otherBuff.BuffValue = BuffValue;
            otherBuff.damgeIngoreTimes = damgeIngoreTimes;
            base.CopyTo(other);
        }

        uint mSenderID = 0;
        int mHandleUUID = 0;
        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
        {
            mHandleUUID = hitter.RegistOnHitDamage(OnHandleHitDmage);
            // The applying unit's id is stored so that only its hits can set off the mark.
            mSenderID = attacker.mUnit.ID;
        }
        protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state, bool replace)
        {
            hitter.UnRegistOnHitDamage(mHandleUUID);
        }

        private float OnHandleHitDmage(float damage, XmdsVirtual hitted, XmdsVirtual attacker, AttackSource source,
                        ref XmdsVirtual.AtkResult result, DamageType damageType, GameSkill skill, ref bool isEndDispatch)
        {
            // Attack ids are divided by 100 to get the skill id, so attack 310105 counts as 3101;
            // a source with no attack gives 0 and is ignored.
            int spellID = source.Attack == null ? 0 : source.Attack.Properties.GetAttackID() / 100;
            if (spellID != 3101 && spellID != 3105)
            {
                return damage;
            }
            // Every qualifying hit lowers the counter, including hits from other attackers, but
            // only the applier's hit can set the mark off.
            damgeIngoreTimes--;
            if (mSenderID == attacker.mUnit.ID && damgeIngoreTimes <= 0)
            {
                // The buff is removed before the extra damage is dealt, so the detonation happens
                // once.
                hitted.mUnit.removeBuff(BindBuffID, "code");
                hitted.mUnit.AddHP(-BuffValue, attacker.mUnit, true);
            }
            return damage;
        }

        protected override void OnDispose()
        {
            base.OnDispose();
        }
    }
}
