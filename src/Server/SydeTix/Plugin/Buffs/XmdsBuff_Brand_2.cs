/*
 * Scales all damage that the marked unit takes from the unit that applied the mark by a
 * configurable amount, using a hit-damage hook. Damage from any other source passes through
 * unchanged.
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
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Plugin.Buffs
{
    public class XmdsBuff_Brand_2 : XmdsBuffBase
    {
        public int BuffValue;
        public override int GetAbilityID()
        {
            return 46;
        }
        public override void CopyTo(UnitBuff other)
        {
            XmdsBuff_Brand_2 subOther = other as XmdsBuff_Brand_2;
            subOther.BuffValue = this.BuffValue;
            base.CopyTo(other);
        }

        /// <summary>
        /// Id of the applying unit, recorded at begin; only its hits are scaled.
        /// </summary>
        uint mSenderID = 0;
        int mHandleUUID = 0;
        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
        {
            mHandleUUID = hitter.RegistOnHitDamage(OnHandleHitDmage);
            mSenderID = attacker.mUnit.ID;
        }
        protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state, bool replace)
        {
            hitter.UnRegistOnHitDamage(mHandleUUID);
        }

        private float OnHandleHitDmage(float damage, XmdsVirtual hitted, XmdsVirtual attacker, AttackSource source,
                        ref XmdsVirtual.AtkResult result, DamageType damageType, GameSkill skill, ref bool isEndDispatch)
        {
            if (mSenderID == attacker.mUnit.ID)
            {
                // Multiplier is (PERER + BuffValue) * 0.0001. Each unit of BuffValue adds 0.0001
                // of the hit, so BuffValue 2000 on a 500-damage hit adds 100 on top of 500 *
                // 0.0001 * PERER.
                damage = damage * 0.0001f * ((int)XmdsDamageCalculator.PERER + BuffValue);
            }

            return damage;
        }

        protected override void OnDispose()
        {
            base.OnDispose();
        }
    }
}
