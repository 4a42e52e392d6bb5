/*
 * Defines a buff that carries a detection mode and a buff template to trigger, copies both onto
 * cloned instances and reports the attack-addition-debuff ability ID. Its begin and end hooks take
 * no action.
 */
using CommonAI.Zone;
using CommonAI.Zone.Formula;
using CommonAI.Zone.Instance;
using System;
using System.Collections.Generic;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Plugin.Buffs
{
    /// <summary>
    /// 攻击集中debuff
    /// </summary>
    public class XmdsBuff_AttackAdditionDebuff : XmdsBuffBase
    {
        /// <summary>
        /// 检测类型  0自身周边 1目标周边 2自身周边敌方  3目标周边敌方 4自身周边我方 5目标周边我方
        /// </summary>
        public int type = 0;

        /// <summary>
        /// 触发Buff
        /// </summary>
        public BuffTemplate buff = null;

        /// <summary>
        /// Only the reference is assigned, so the clone shares the same BuffTemplate object instead
        /// of getting a copy of it.
        /// </summary>
        public override void CopyTo(UnitBuff other)
        {
            var abuff = other as XmdsBuff_AttackAdditionDebuff;
            abuff.type = this.type;
            abuff.buff = this.buff;
            base.CopyTo(other);
        }

        public override int GetAbilityID()
        {
            return (int)XmdsBuffProperties.XmdsBuffAbility.XBA_ATTACKADDITIONDEBUFF;
        }

        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
        {
        }

        protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state, bool replace)
        {
        }


    }
}
