/*
 * Changes one attribute of the unit carrying the buff for as long as the buff lasts. OnBuffBegin
 * builds a property-change operation from CurentChangeType, CurrentValue and IsPercent, hands it
 * to the unit and keeps the ID it gets back. OnBuffEnd removes the operation by that ID, so begin
 * must run before end on the same instance. XmdsBuffChangeType holds attribute type values taken
 * from XmdsVirtual.UnitAttributeType, for use as CurentChangeType.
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
    /// 属性变更buff的变化类型
    /// </summary>
    public static class XmdsBuffChangeType
    {
        //移动速度百分比
        public static readonly int AddPercent = XmdsVirtual.UnitAttributeType.MoveSpeed;
        //攻击速度
        public static readonly int AttackSpeed = XmdsVirtual.UnitAttributeType.AttackSpeed;
    }

    /// <summary>
    /// 属性变更buff
    /// </summary>
    public class XmdsBuff_PropChange : XmdsBuffBase
    {
        public enum PropChangeType
        {
            //物理防御(XmdsVirtual.UnitAttributeType.Defence)
            DEF = 4,
        }

        //变化的属性类型
        public int CurentChangeType = 0;
        //变化值
        public int CurrentValue = 0;
        //百分比还是常量
        public bool IsPercent = false;

        /// <summary>
        /// ID of the operation added in OnBuffBegin. It stays zero until the buff begins and is the
        /// only handle OnBuffEnd has to undo the change.
        /// </summary>
        private int mOpID = 0;

        public override int GetAbilityID()
        {
            return 4;
        }

        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
        {
            XmdsVirtual.PropChangeOperation op = hitter.CreatePropChangeOpertation();
            op.Type = CurentChangeType;
            op.Value = CurrentValue;
            op.OpType = IsPercent ? XmdsVirtual.PropChangeOperation.OperateType.Percent : XmdsVirtual.PropChangeOperation.OperateType.Add;
            mOpID = hitter.AddPropChangeOperation(op);

            XmdsVirtual.FormatLog("BuffBegin : 单位【{0}】属性{1}变更{2}", hitter.mProp.ServerData.BaseInfo.name, CurentChangeType, CurrentValue);
        }

        protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state)
        {
            hitter.RemovePropChangeOperation(mOpID);

            XmdsVirtual.FormatLog("BuffEnd : 单位【{0}】属性{1}恢复", hitter.mProp.ServerData.BaseInfo.name, CurentChangeType);
        }

        public override void CopyTo(UnitBuff other)
        {
            XmdsBuff_PropChange obj = other as XmdsBuff_PropChange;
            // other must be an XmdsBuff_PropChange, or obj is null and the next line throws. mOpID
            // is not copied, so the copy gets its own ID when it begins.
            obj.CurentChangeType = CurentChangeType;
            obj.CurrentValue = CurrentValue;
            obj.IsPercent = IsPercent;
            base.CopyTo(other);
        }
    }
}
