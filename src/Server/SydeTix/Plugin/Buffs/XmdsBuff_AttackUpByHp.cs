/*
 * Raises the unit's attack by an amount that grows as its health falls below full, and recomputes
 * the bonus each time the unit takes a hit. BuffBegin hooks the hit-damage event and runs one
 * calculation at once. Each calculation replaces the single attack operation tracked by mOpID, so
 * bonuses never stack. A 500 ms throttle and a lower health cutoff limit when the bonus can
 * change.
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
    /// <summary>
    /// 按血量比例增加相关属性
    /// </summary>
    public class XmdsBuff_AttackUpByHp : XmdsBuffBase
    {
        public override int GetAbilityID()
        {
            return 39;
        }

        /// <summary>
        /// 属性变化值
        /// </summary>
        public int ChangeValue = 0;

        /// <summary>
        /// Health-loss step, in the same units as the PERER-scaled health ratio; zero or below
        /// turns the buff off.
        /// </summary>
        public int hpReduceLevel = 0;
        /// <summary>
        /// Health ratio, on the PERER scale, at or below which the bonus is no longer recalculated
        /// and keeps its last value.
        /// </summary>
        public int hpTriggerLower = 0;

        public override void CopyTo(UnitBuff other)
        {
            XmdsBuff_AttackUpByHp otherBuff = other as XmdsBuff_AttackUpByHp;
            otherBuff.ChangeValue = ChangeValue;
            otherBuff.hpReduceLevel = hpReduceLevel;
            otherBuff.hpTriggerLower = hpTriggerLower;
            base.CopyTo(other);
        }

        protected override void OnBindTemplate(ref BuffTemplate buffTemplate)
        {
            buffTemplate.FirstTimeEnable = false;
            base.OnBindTemplate(ref buffTemplate);
        }

        /// <summary>
        /// Last multiplier applied, kept so an unchanged multiplier does not rebuild the operation.
        /// </summary>
        private float preOverlayer = 0;

        private int UUID = 0;
        public override void BuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
        {
            // Registration comes first, and the handler id is kept so BuffEnd can remove exactly
            // this handler.
            UUID = hitter.RegistOnHitDamage(OnUnitHitEvent);
            hitter.RemovePropChangeOperation(mOpID);
            TriggerAblity(hitter);
        }
        public override void BuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state, bool replace)
        {
            hitter.UnRegistOnHitDamage(UUID);
            hitter.RemovePropChangeOperation(mOpID);
        }


        int mOpID = 0;
        /// <summary>
        /// Time of the last applied change, used to allow at most one change per 500 ms.
        /// </summary>
        long mPreTriggerTime = 0;
        protected virtual float OnUnitHitEvent(float damage, XmdsVirtual hitted, XmdsVirtual attacker, AttackSource source, ref XmdsVirtual.AtkResult result, DamageType damageType, GameSkill skill, ref bool isEndDispatch)
        {
            // The incoming damage is returned unchanged; this hook only refreshes the attack
            // bonus.
            TriggerAblity(hitted);
            return damage;
        }

        void TriggerAblity(XmdsVirtual hitted)
        {
            if (hpReduceLevel <= 0)
            {
                return;
            }

            // Current health as a fraction of max, scaled by PERER, so full health equals PERER.
            float perHp = hitted.mUnit.CurrentHP * 1f / hitted.mUnit.MaxHP * XmdsDamageCalculator.PERER;
            //判断血量触发下限
            if (perHp <= hpTriggerLower)
            {
                return;
            }
            if (CUtils.localTimeMS - mPreTriggerTime < 500)
            {
                return;
            }

            //此次触发与上次计算的比例相比是否足够成为当前加成比例
            float curOverlaer = (XmdsDamageCalculator.PERER - perHp) / hpReduceLevel;
            // Health ratio is a float, so the multiplier is fractional rather than stepped: with
            // hpReduceLevel 1000 and health 2500 below full on the PERER scale, the multiplier is
            // 2.5 and the attack bonus is (int)(2.5 * ChangeValue). It is negative only when
            // health exceeds max.
            if (curOverlaer >= 0 && preOverlayer != curOverlaer)
            {
                mPreTriggerTime = CUtils.localTimeMS;
                // The old operation is removed before a new one is added, so at most one attack
                // bonus from this buff is active.
                if (mOpID > 0)
                {
                    hitted.RemovePropChangeOperation(mOpID);
                }
                preOverlayer = curOverlaer;
                XmdsVirtual.PropChangeOperation op = hitted.CreatePropChangeOpertation(this);
                op.Type = XmdsVirtual.UnitAttributeType.Atk;
                op.Value = (int)(curOverlaer * ChangeValue);
                op.OpType = XmdsVirtual.PropChangeOperation.OperateType.Add;
                mOpID = hitted.AddPropChangeOperation(op);
            }
        }
    }
}
