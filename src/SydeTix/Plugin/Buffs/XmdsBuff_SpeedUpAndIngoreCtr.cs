/*
 * Raises the unit's move speed by ChangePercent and blocks control buffs while the buff lasts. On
 * begin it adds a percentage move-speed operation and registers a try-add-buff handler, keeping
 * both IDs. On end it uses those IDs to remove the operation and unregister the handler.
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
    /// 加速并免控buff
    /// </summary>
    public class XmdsBuff_SpeedUpAndIngoreCtr : XmdsBuffBase
    {
        public int ChangePercent = 0;

        private int mOpID = 0;
        private int mHandleUUID = 0;

        public override int GetAbilityID()
        {
            return 11;
        }

        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
        {
            XmdsVirtual.PropChangeOperation op = hitter.CreatePropChangeOpertation();
            op.Type = XmdsVirtual.UnitAttributeType.MoveSpeed;
            op.Value = ChangePercent;
            op.OpType = XmdsVirtual.PropChangeOperation.OperateType.Percent;
            mOpID = hitter.AddPropChangeOperation(op);

            GameSkill gs = new GameSkill();
            gs.SkillID = 0;
            mHandleUUID = hitter.RegistTryAddBuffEvent(OnTryAddBuffEvent, gs);
        }

        protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state)
        {
            hitter.RemovePropChangeOperation(mOpID);
            hitter.UnRegistTryAddBuffEvent(mHandleUUID);
        }

        //控制类buff不能添加
        private bool OnTryAddBuffEvent(ref BuffTemplate buff, XmdsVirtual attacker, XmdsVirtual hitter)
        {
            // Control buffs, as judged by XmdsInstanceUtils.IsControlBuff, are refused by
            // returning false, and the unit is sent the IngoreCtrl hint. Every other buff may be
            // added.
            if (XmdsInstanceUtils.IsControlBuff(buff))
            {
                hitter.SendBattleHintNumberB2C(0, XmdsVirtual.UnitHitEventState.IngoreCtrl);
                return false;
            }
            return true;
        }

        public override void CopyTo(UnitBuff other)
        {
            // other must be an XmdsBuff_SpeedUpAndIngoreCtr, or obj is null and the next line
            // throws.
            XmdsBuff_SpeedUpAndIngoreCtr obj = other as XmdsBuff_SpeedUpAndIngoreCtr;
            obj.ChangePercent = ChangePercent;
            base.CopyTo(other);
        }
    }
}
