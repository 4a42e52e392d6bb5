/*
 * Combines a move-speed change with a flat damage reduction, each set up only when its value is
 * non-zero. OnBuffBegin adds the speed operation and registers the hit-damage hook. OnBuffEnd
 * removes them under the same conditions, so speedChange and damageRemit must stay unchanged while
 * the buff is active. Every hit is reduced, with no filter by skill type. A separate private
 * method holds control-buff blocking logic that returns false for control buffs while the buff is
 * valid.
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
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;

namespace SydeTix.Plugin.Buffs
{
    /// <summary>
    /// 减免伤害并加速
    /// </summary>
    public class XmdsBuff_SpeedChg_DamageRemit : XmdsBuffBase
    {
        public override int GetAbilityID()
        {
            return 42;
        }

        /// <summary>
        /// 速度变更
        /// </summary>
        public int speedChange = 0;

        /// <summary>
        /// 伤害减免千分比
        /// </summary>
        public int damageRemit = 0;

        public override void CopyTo(UnitBuff other)
        {
            XmdsBuff_SpeedChg_DamageRemit otherBuff = other as XmdsBuff_SpeedChg_DamageRemit;
            otherBuff.speedChange = speedChange;
            otherBuff.damageRemit = damageRemit;
            base.CopyTo(other);
        }

        /// <summary>
        /// Id of the speed operation, valid only when speedChange was non-zero at begin.
        /// </summary>
        int mOpID = 0;
        /// <summary>
        /// Id of the hit-damage handler, valid only when damageRemit was non-zero at begin.
        /// </summary>
        int uuid_damgeRemit = 0;
        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
        {
            if (speedChange != 0)
            {
                XmdsVirtual.PropChangeOperation op = hitter.CreatePropChangeOpertation(this);
                op.Type = XmdsVirtual.UnitAttributeType.MoveSpeed;
                op.Value = (int)speedChange;
                op.OpType = XmdsVirtual.PropChangeOperation.OperateType.Add;
                mOpID = hitter.AddPropChangeOperation(op);
            }
            if (damageRemit != 0)
            {
                uuid_damgeRemit = hitter.RegistOnHitDamage(OnUnitHitEvent);
            }
        }

        protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state, bool replace)
        {
            if (speedChange != 0)
            {
                hitter.RemovePropChangeOperation(mOpID);
            }
            if (damageRemit != 0)
            {
                hitter.UnRegistOnHitDamage(uuid_damgeRemit);
            }
        }

        protected virtual float OnUnitHitEvent(float damage, XmdsVirtual hitted, XmdsVirtual attacker, AttackSource source, ref XmdsVirtual.AtkResult result, DamageType damageType, GameSkill skill, ref bool isEndDispatch)
        {
            // Multiplier is (PERER - damageRemit) * 0.0001. For example, damageRemit 2000 takes
            // 0.2 of the hit off the PERER-scaled result, and CUtils.CastInt makes it a whole
            // number.
            damage = CUtils.CastInt(damage * 0.0001f * (int)(XmdsDamageCalculator.PERER - damageRemit));
            return damage;
        }


        /// <summary>
        /// 免疫控制类buff
        /// </summary>
        private bool OnTryAddBuffEvent(ref CommonAI.Zone.BuffTemplate buff, XmdsVirtual attacker, XmdsVirtual hitter)
        {

            // Once the buff is invalid, all buffs pass.
            if (!IsInvaild())
            {
                if (XmdsInstanceUtils.IsControlBuff(buff))
                {
                    hitter.SendBattleHintNumberB2C(0, XmdsVirtual.UnitHitEventState.IgnoreCtrl, 0);

                    // The buff may remove itself after blocking, but the current control buff is
                    // still refused.
                    if (BuffInvaildCheck())
                    {
                        hitter.mUnit.removeBuff(BindBuffID, "code");
                    }
                    return false;
                }
            }

            return true;
        }
    }
}
