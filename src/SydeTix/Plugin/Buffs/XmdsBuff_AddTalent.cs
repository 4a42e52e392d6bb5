/*
 * Adds a fixed amount of talent to the unit that sent this buff on each buff update. The begin and
 * end hooks are empty, so the update is the only effect of this buff.
 */
using System;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using CommonLang;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Formula;

namespace SydeTix.Plugin.Buffs
{
	/// <summary>
	/// 增加攻击时天赋值
	/// </summary>
	public class XmdsBuff_AddTalent : XmdsBuffBase
	{
        /// <summary>
        /// 攻击增加天赋值
        /// </summary>
        public int hitAddTalentValue = 0;

        public override int GetAbilityID() { return (int)XmdsBuffAbilityRefrence.AddTalent; }
        /// <summary>
        /// Copies the configured talent amount before the base copy. BuffUpdate reads this amount
        /// on every update and passes it to the sender's Talent__Add, so 5 per update adds 15 over
        /// three updates.
        /// </summary>
        public override void CopyTo(UnitBuff other)
        {
            XmdsBuff_AddTalent otherBuff = other as XmdsBuff_AddTalent;
            otherBuff.hitAddTalentValue = hitAddTalentValue;
            base.CopyTo(other);
        }

        protected override void OnBindTemplate(ref BuffTemplate buffTemplate)
        {
        }

        /// <summary>
        /// Buff更新
        /// </summary>
        public override void BuffUpdate(XmdsVirtual unit, InstanceUnit.BuffState state)
        {
            (state.Sender.Virtual as XmdsVirtual).Talent__Add(this.hitAddTalentValue);
        }

        #region   Buff 接口

        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
        {

        }

        protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state, bool replace)
        {

        }

        protected override void OnDispose()
        {
            base.OnDispose();
        }

        #endregion
    }
}
