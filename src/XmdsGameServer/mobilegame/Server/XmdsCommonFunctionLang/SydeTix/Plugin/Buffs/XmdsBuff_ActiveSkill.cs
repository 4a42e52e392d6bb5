/*
 * Swaps one skill for another while the buff lasts. On begin, FreezeSkillID is turned off and
 * ActiveSkillID is turned on; on end the two are flipped back. Each switch queues a
 * BuffActiveSkillEventB2C on the unit and writes a log line. The event carries both skill IDs, the
 * buff state ID and whether the swap is now in effect.
 */
using System;
using System.Collections.Generic;
using CommonAI.Zone.Formula;
using static CommonAI.Zone.Instance.InstanceUnit;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Plugin.Buffs
{
    public class XmdsBuff_ActiveSkill : XmdsBuffBase
    {
        #region Constractor.
        public override int GetAbilityID()
        {
            return (int)XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_ActiveSkill;
        }
        #endregion

        #region Method.
        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, BuffState state)
        {
            // This order is the reverse of OnBuffEnd, which turns ActiveSkillID off first and then
            // turns FreezeSkillID back on.
            hitter.mUnit.SetSkillActive(FreezeSkillID, false, true);
            hitter.mUnit.SetSkillActive(ActiveSkillID, true, false);

            // IsWorking true marks the swap as started; OnBuffEnd queues the same event with
            // IsWorking false, so a receiver can tell the two apart by that flag alone.
            BuffActiveSkillEventB2C ma = new BuffActiveSkillEventB2C();
            ma.IsWorking = true;
            ma.FreezeSkillID = FreezeSkillID;
            ma.ActiveSkillID = ActiveSkillID;
            ma.BuffID = state.ID;
            hitter.mUnit.queueEvent(ma);

            XmdsVirtual.FormatLog("BuffBegin : 单位【{0}】,激活技能{1}", hitter.mProp.ServerData.BaseInfo.name, this.ActiveSkillID);
        }

        protected override void OnBuffEnd(XmdsVirtual hitter, BuffState state)
        {
            hitter.mUnit.SetSkillActive(ActiveSkillID, false, false);
            hitter.mUnit.SetSkillActive(FreezeSkillID, true, false);

            BuffActiveSkillEventB2C ma = new BuffActiveSkillEventB2C();
            ma.IsWorking = false;
            ma.FreezeSkillID = FreezeSkillID;
            ma.ActiveSkillID = ActiveSkillID;
            ma.BuffID = state.ID;
            hitter.mUnit.queueEvent(ma);

            XmdsVirtual.FormatLog("BuffEnd : 单位【{0}】,冻结技能{1}", hitter.mProp.ServerData.BaseInfo.name, this.ActiveSkillID);
        }
        #endregion

        #region ICopy Member
        /// <summary>
        /// Only the two skill IDs are copied here; the base call copies the rest of the buff's
        /// state.
        /// </summary>
        public override void CopyTo(XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills.UnitBuff other)
        {
            XmdsBuff_ActiveSkill otherb = other as XmdsBuff_ActiveSkill;
            otherb.FreezeSkillID = FreezeSkillID;
            otherb.ActiveSkillID = ActiveSkillID;
            base.CopyTo(other);
        }
        #endregion

        #region Field
        //技能用于冻结技能，停止效果
        public int FreezeSkillID;
        //技能用于激活的技能
        public int ActiveSkillID;
        #endregion

    }
}
