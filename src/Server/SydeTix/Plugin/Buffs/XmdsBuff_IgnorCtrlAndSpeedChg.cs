/*
 * Blocks control buffs while active and changes move speed for the buff's lifetime. OnBuffBegin
 * adds a move-speed operation and hooks the try-add-buff event. OnBuffEnd undoes both under the
 * same speedChange condition. When a control buff is blocked, a hint is sent to the client, and
 * the buff may remove itself if its validity check fails.
 */
using CommonAI.Data;
using CommonAI.Zone;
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
    /// 忽略控制类buffer并改变速度 
    /// </summary>
    public class XmdsBuff_IgnorCtrlAndSpeedChg : XmdsBuffBase
    {
        public override int GetAbilityID()
        {
            return 44;
        }

        /// <summary>
        /// 速度变更值
        /// </summary>
        public int speedChange = 1000;

        public override void CopyTo(UnitBuff other)
        {
            XmdsBuff_IgnorCtrlAndSpeedChg otherBuff = other as XmdsBuff_IgnorCtrlAndSpeedChg;
            otherBuff.speedChange = speedChange;
            base.CopyTo(other);
        }


        private int mOpID = 0;

        private int uuid_ignoreCtrl = 0;

        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
        {
            // The skill argument passed here is the gs field, which this class leaves null.
            uuid_ignoreCtrl = hitter.RegistTryAddBuffEvent(OnTryAddBuffEvent, gs);

            if (speedChange != 0)
            {
                XmdsVirtual.PropChangeOperation op = hitter.CreatePropChangeOpertation(this);
                op.Type = XmdsVirtual.UnitAttributeType.MoveSpeed;
                op.Value = (int)speedChange;
                op.OpType = XmdsVirtual.PropChangeOperation.OperateType.Add;
                mOpID = hitter.AddPropChangeOperation(op);
            }

        }

        protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state, bool replace)
        {
            // Checked again because the operation exists only if speedChange was non-zero at
            // begin, so speedChange must not change while the buff is active.
            if (speedChange != 0)
            {
                hitter.RemovePropChangeOperation(mOpID);
            }
            hitter.UnRegistTryAddBuffEvent(uuid_ignoreCtrl);
        }


        GameSkill gs = null;
        private bool OnTryAddBuffEvent(ref BuffTemplate buff, XmdsVirtual attacker, XmdsVirtual hitter, GameSkill skill)
        {

            // An invalid buff lets everything through; a valid one returns false only for control
            // buffs, and returns true for all others.
            if (!IsInvaild() && XmdsInstanceUtils.IsControlBuff(buff))
            {
                hitter.SendBattleHintNumberB2C(0, XmdsVirtual.UnitHitEventState.IgnoreCtrl, 0);
                if (BuffInvaildCheck())
                {
                    hitter.mUnit.removeBuff(BindBuffID, "code");
                }
                return false;
            }
            return true;
        }
    }
}
