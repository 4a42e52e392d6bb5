/*
 * Shield that soaks up incoming damage from a pool held in AbsorbDamageSum. On begin it registers
 * a hit-damage handler and sets the unit's MaxSP and CurrentSP to the pool. Each hit then draws
 * the pool down, keeps CurrentSP equal to what is left, and removes the buff once the pool is
 * empty. On end the handler is unregistered and CurrentSP is zeroed, while MaxSP is left as it
 * was.
 */
using CommonAI.Zone;
using CommonAI.Zone.Formula;
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Plugin.Buffs
{
    /// <summary>
    /// 吸收伤害护盾：吸收伤害直到护盾值用完，然后护盾解除
    /// </summary>
    public class XmdsBuff_Shield_AbsorbDamage : XmdsBuffBase
    {
        /// <summary>
        /// This is the remaining pool, not the starting size, because hits lower it in place and
        /// CopyTo copies whatever is left.
        /// </summary>
        public int AbsorbDamageSum = 0;

        private int mHandleUUID = 0;

        public override int GetAbilityID()
        {
            return 15;
        }

        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
        {
            mHandleUUID = hitter.RegistOnHitDamage(OnHandleHitDmage);

            hitter.mUnit.MaxSP = AbsorbDamageSum;
            hitter.mUnit.CurrentSP = AbsorbDamageSum;

            XmdsVirtual.FormatLog("BuffBegin : 单位【{0}】增加护盾{1}.", hitter.mProp.ServerData.BaseInfo.name, AbsorbDamageSum);
        }

        protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state)
        {
            hitter.UnRegistOnHitDamage(mHandleUUID);
            hitter.mUnit.CurrentSP = 0;

            XmdsVirtual.FormatLog("BuffEnd : 单位【{0}】失去护盾.", hitter.mProp.ServerData.BaseInfo.name);
        }

        //吸收伤害时
        protected virtual void OnAbsortDamage(XmdsVirtual hitted, XmdsVirtual attacker, AttackSource source)
        {
        }

        private float OnHandleHitDmage(float damage, XmdsVirtual hitted, XmdsVirtual attacker, AttackSource source, GameSkill sk, ref XmdsVirtual.AtkResult result)
        {
            if (damage <= 0 || AbsorbDamageSum <= 0)
            {
                return damage;
            }
            // The cast comes after Min, so any fraction is dropped. With 300 left, a 120.9 hit
            // absorbs 120, leaves 180 and passes 0.9 on. A 500 hit absorbs 300, empties the shield
            // and passes 200 on.
            int absorb = (int)System.Math.Min(damage, AbsorbDamageSum);
            AbsorbDamageSum -= absorb;
            hitted.mUnit.CurrentSP = AbsorbDamageSum;
            OnAbsortDamage(hitted, attacker, source);
            if (AbsorbDamageSum <= 0)
            {
                hitted.mUnit.removeBuff(BindBuffID, "code");
            }
            return damage - absorb;
        }

        public override void CopyTo(UnitBuff other)
        {
            XmdsBuff_Shield_AbsorbDamage obj = other as XmdsBuff_Shield_AbsorbDamage;
            obj.AbsorbDamageSum = AbsorbDamageSum;
            base.CopyTo(other);
        }
    }
}
