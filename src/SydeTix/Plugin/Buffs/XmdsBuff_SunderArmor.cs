/*
 * Changes the carrier's defence by a flat amount per overlay level. Begin stores the overlay level
 * and adds a FlatAdd defence operation of ChangeValue times that level, keeping its handle. Each
 * buff hit recomputes the same value and updates that operation in place. End removes it.
 */
using CommonAI.Zone.Instance;
using System;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using static XmdsCommonServer.Plugin.XmdsVirtual;

namespace SydeTix.Plugin.Buffs
{
    /// <summary>
    /// 破甲
    /// </summary>
    public class XmdsBuff_SunderArmor : XmdsBuffBase
    {
        //叠加层数
        private int OverLayer = 0;

        public int ChangeValue = 0;
        private int mOpID = 0;

        public override int GetAbilityID()
        {
            return (int)XmdsBuffProperties.XmdsBuffAbility.XBA_SUNDERARMOR;
        }

        public override void CopyTo(UnitBuff other)
        {
            var otherBuff = other as XmdsBuff_SunderArmor;
            otherBuff.ChangeValue = this.ChangeValue;
            // The layer count is copied too, although begin overwrites it from the state.
            otherBuff.OverLayer = this.OverLayer;
            base.CopyTo(other);
        }

        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
        {
            // With a ChangeValue of -20 and an OverlayLevel of 3, defence changes by -60.
            OverLayer = state.OverlayLevel;
            var poc = hitter.CreatePropChangeOpertation(this);
            poc.Type = UnitAttributeType.Defence;
            poc.Value = ChangeValue * state.OverlayLevel;
            poc.OpType = PropChangeOperation.OperateType.FlatAdd;
            mOpID = hitter.AddPropChangeOperation(poc);
        }


        /// <summary>
        /// OverLayer is set only at begin and by CopyTo, so the value written here matches the one
        /// applied at begin.
        /// </summary>
        protected override int OnBuffHit(XmdsVirtual hitter, XmdsVirtual attacker, CommonAI.Zone.Formula.AttackSource source, ref AtkResult result)
        {
            var poc = hitter.CreatePropChangeOpertation(this);
            poc.Type = UnitAttributeType.Defence;
            poc.Value = ChangeValue * OverLayer;
            poc.OpType = PropChangeOperation.OperateType.FlatAdd;
            hitter.UpdatePropChangeOperation(mOpID, poc);

            return base.OnBuffHit(hitter, attacker, source, ref result);
        }

        protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state, bool replace)
        {
            hitter.RemovePropChangeOperation(mOpID);
            base.BuffEnd(hitter, state, replace);
        }
    }
}
