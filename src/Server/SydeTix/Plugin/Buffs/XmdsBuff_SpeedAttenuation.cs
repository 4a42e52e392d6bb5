/*
 * Applies a move-speed change that shrinks toward zero over the buff's life. OnBuffBegin adds the
 * full change and works out a fixed step. Each BuffUpdate moves ChangePercent one step toward zero
 * and replaces the same operation through mOpID. The subclasses differ only in ability id; the
 * last two extend XmdsBuff_MoveSpeedChange instead.
 */
using CommonAI.Data;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonLang;
using System;
using System.Collections.Generic;
using System.Linq;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Plugin.Buffs
{
    /// <summary>
    /// 速度变更 - 速度附加值随着时间逐渐衰减
    /// </summary>
    public abstract class XmdsBuff_SpeedAttenuation : XmdsBuffBase
    {
        /// <summary>
        /// Current speed change. BuffUpdate lowers it in place, so the BuffEnd log shows the
        /// decayed value.
        /// </summary>
        public int ChangePercent = 0;
        /// <summary>
        /// Amount taken off each update, computed at begin and not copied by CopyTo.
        /// </summary>
        int ChangeSpeed = 0;

        public override void CopyTo(UnitBuff other)
        {
            XmdsBuff_SpeedAttenuation otherBuff = other as XmdsBuff_SpeedAttenuation;
            otherBuff.ChangePercent = ChangePercent;
            base.CopyTo(other);
        }

        int mOpID = 0;
        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
        {
            XmdsVirtual.PropChangeOperation op = hitter.CreatePropChangeOpertation(this);
            op.Type = XmdsVirtual.UnitAttributeType.MoveSpeed;
            op.Value = ChangePercent;
            op.OpType = XmdsVirtual.PropChangeOperation.OperateType.Add;
            mOpID = hitter.AddPropChangeOperation(op);
            if (state.LifeTimeMS > 1000)
            {
                // Integer step. For example, 3000 over 5000 ms gives 3000 / 5 = 600 per update,
                // reaching 0 after five updates; 2500 ms divides by 2. For lifetimes of 1000 ms or
                // less the step stays 0, so there is no decay.
                ChangeSpeed = ChangePercent / (state.LifeTimeMS / 1000);
            }
            XmdsVirtual.FormatLog("BuffBegin : 单位【{0}】,移动速度变更{1}", hitter.mProp.ServerData.BaseInfo.name, ChangePercent);
        }

        protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state, bool replace)
        {
            hitter.RemovePropChangeOperation(mOpID);
            XmdsVirtual.FormatLog("BuffEnd : 单位【{0}】,移动速度变更{1}", hitter.mProp.ServerData.BaseInfo.name, ChangePercent);
        }

        public override void BuffUpdate(XmdsVirtual unit, InstanceUnit.BuffState state)
        {
            // The sign of the step picks the clamp. For example, -3000 with step -600 becomes
            // -2400, and the value never crosses zero in either direction.
            if (ChangeSpeed < 0)
            {
                ChangePercent = Math.Min(0, ChangePercent - ChangeSpeed);
            }
            else
            {
                ChangePercent = Math.Max(0, ChangePercent - ChangeSpeed);
            }
            
            XmdsVirtual.PropChangeOperation op = unit.CreatePropChangeOpertation(this);
            op.Type = XmdsVirtual.UnitAttributeType.MoveSpeed;
            op.Value = ChangePercent;
            op.OpType = XmdsVirtual.PropChangeOperation.OperateType.Add;
            // Replaces the operation added at begin instead of adding another, so only one speed
            // change is active.
            unit.UpdatePropChangeOperation(mOpID, op);
        }
    }

    public class XmdsBuff_SpeedUpAttenuation : XmdsBuff_SpeedAttenuation
    {
        public override int GetAbilityID()
        {
            return 58;
        }
    }

    public class XmdsBuff_SpeedDownAttenuation : XmdsBuff_SpeedAttenuation
    {
         public override int GetAbilityID()
        {
            return 55;
        }
    }


    public class XmdsBuff_MoveSpeedUp : XmdsBuff_MoveSpeedChange
    {
        public override int GetAbilityID()
        {
            return 52;
        }
    }

    /// <summary>
    /// Its ChangePercent is set by XmdsBuff_IgnorCtrlToSpeedDown when it builds a slow.
    /// </summary>
    public class XmdsBuff_MoveSpeedDown : XmdsBuff_MoveSpeedChange
    {
        public override int GetAbilityID()
        {
            return 9;
        }
    }
}
