/*
 * Stacks a property change on the carrier each time it is damaged by the unit that applied the
 * buff. On begin it subscribes to the carrier's hit-damage event, remembers the sender's ID and
 * reads the maximum stack count. Each qualifying hit raises the layer, replaces the previous
 * property operation with one scaled by that layer, and queues a BuffDataNotify with the new
 * count. On end it unsubscribes and removes the last operation.
 */
using CommonAI.Data;
using System;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Plugin.Buffs
{
    /// <summary>
    /// 每次命中增加攻击/防御
    /// </summary>
    public class XmdsBuff_Brand_4 : XmdsBuffBase
    {
        public override int GetAbilityID()
        {
            return (int)XmdsBuffProperties.XmdsBuffAbility.XBA_BUFFBRAND4;
        }

        public int ChangePropValue = 0;
        public XmdsVirtual.PropChangeOperation.OperateType isPrecent = default(XmdsVirtual.PropChangeOperation.OperateType);
        public XmdsVirtual.UnitAttributeType ChangePropType = default(XmdsVirtual.UnitAttributeType);

        public override void CopyTo(UnitBuff other)
        {
            var otherBuff = other as XmdsBuff_Brand_4;
            otherBuff.ChangePropValue = ChangePropValue;
            otherBuff.isPrecent = isPrecent;
            otherBuff.ChangePropType = ChangePropType;
            base.CopyTo(other);
        }

        int mHandleUUID = 0;

        uint mSenderID = 0;
        int mOpID = 0;
        int mBuffLayer = 0;
        int mMaxOverLayer = 0;

        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, CommonAI.Zone.Instance.InstanceUnit.BuffState state)
        {
            mHandleUUID = hitter.RegistOnHitDamage(OnHandleHitDmage, null, false);
            mSenderID = (uint)attacker.mUnit.ID;
            // Starting at -1 means the first qualifying hit only brings the layer to 0. No
            // property change is added until the second hit.
            mBuffLayer = -1;
            // A MaxOverlay below 1 is treated as 1.
            mMaxOverLayer = Math.Max(1, state.Data.MaxOverlay);
        }

        private void ResetFun(XmdsVirtual hitter)
        {
            // An mOpID of 0 means no operation is currently applied.
            if (mOpID > 0)
            {
                hitter.RemovePropChangeOperation(mOpID);
                mOpID = 0;
            }
        }

        protected override void OnBuffEnd(XmdsVirtual hitter, CommonAI.Zone.Instance.InstanceUnit.BuffState state, bool replace)
        {
            hitter.UnRegistOnHitDamage(mHandleUUID);
            ResetFun(hitter);
        }

        private float OnHandleHitDmage(float damage, XmdsVirtual hitted, XmdsVirtual attacker, CommonAI.Zone.Formula.AttackSource source,
           ref XmdsVirtual.AtkResult result, DamageType damageType, GameSkill skill, ref bool isEndDispatch)
        {
            // Hits from any unit other than the original sender leave the layer count untouched.
            if (attacker.mUnit.ID == mSenderID)
            {
                //层数叠加
                mBuffLayer = Math.Min(mBuffLayer + 1, mMaxOverLayer);

                if (mBuffLayer > 0)
                {
                    // The old operation is removed first, so only one scaled operation is active
                    // at a time.
                    ResetFun(hitted);
                    var pco = hitted.CreatePropChangeOpertation(this);
                    pco.Type = ChangePropType;
                    pco.Value = ChangePropValue * mBuffLayer;
                    pco.OpType = isPrecent;

                    mOpID = hitted.AddPropChangeOperation(pco);
                }

                // Queued on every hit from the sender, including the first hit at layer 0 and hits
                // after the cap is reached.
                hitted.mUnit.queueEvent(new CommonAI.Zone.BuffDataNotify(hitted.mUnit.ID, BindBuffID, mSenderID, mBuffLayer), false);
            }

            return damage;
        }

        protected override void OnDispose()
        {
            base.OnDispose();
        }
    }
}
