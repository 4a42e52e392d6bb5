/*
 * A buff that makes its holder stealthed. Binding marks the template invisible. At begin it may
 * add a factor-type speed change, sets whether teammates can see the unit, and switches the unit's
 * action substate to stealth. At end it removes that speed change by its stored ID and returns the
 * substate to idle.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using System;
using System.Collections.Generic;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Plugin.Buffs
{
    public class XmdsBuff_Stealth : XmdsBuffBase
    {
        /// <summary>
        /// Passed as the speed factor's value. Zero skips adding the operation at begin and skips
        /// removing it at end.
        /// </summary>
        public int ChangePercent = 0;
        public bool TeamMemberVisible = true;
        /// <summary>
        /// The ID that AddPropChangeOperation returns at begin. OnBuffEnd passes it back so that
        /// the same operation is removed.
        /// </summary>
        int mOpID = 0;
        public override int GetAbilityID()
        {
            return 20;
        }

        protected override void OnBindTemplate(ref BuffTemplate buffTemplate)
        {
            buffTemplate.IsInvisible = true;
        }

        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
        {
            if (ChangePercent != 0)
            {
                XmdsVirtual.PropChangeOperation op = hitter.CreatePropChangeOpertation();
                op.Type = XmdsVirtual.UnitAttributeType.eUAT_Speed;
                op.Value = ChangePercent;
                op.OpType = XmdsVirtual.PropChangeOperation.OperateType.Operate_Factor;
                mOpID = hitter.AddPropChangeOperation(op);
            }
            hitter.TeamMemberVisible = TeamMemberVisible;
            hitter.mUnit.SetActionSubState((byte)GameDefine_New.ActionSubState.eAC_Stealth);
            XmdsVirtual.FormatLog("BuffBegin : 单位【{0}】进入潜行状态,移动速度变更{1}", hitter.mProp.ServerData.BaseInfo.name, ChangePercent);
        }

        protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state)
        {
            if (ChangePercent != 0)
                hitter.RemovePropChangeOperation(mOpID);
            hitter.mUnit.SetActionSubState((byte)GameDefine_New.ActionSubState.eAC_Idle);
            XmdsVirtual.FormatLog("BuffEnd : 单位【{0}】退出入潜行状态,移动速度恢复", hitter.mProp.ServerData.BaseInfo.name);
        }

        /// <summary>
        /// Copies only the two settings. mOpID is left alone, so each instance removes only the
        /// operation it added itself.
        /// </summary>
        public override void CopyTo(UnitBuff other)
        {
            XmdsBuff_Stealth t = other as XmdsBuff_Stealth;
            t.ChangePercent = ChangePercent;
            t.TeamMemberVisible = TeamMemberVisible;
            base.CopyTo(other);
        }
    }
}
