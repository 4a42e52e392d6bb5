/*
 * Changes HP on each buff hit, not on application, because binding turns off FirstTimeEnable on
 * the template. Every hit adds ChangeValue to the buffed unit, or to the caster when ForSender is
 * set. When RemoveOnHit is set, BuffBegin registers a damage handler on the unit and keeps its
 * handle, and BuffEnd unregisters it with that handle. While registered, any positive damage taken
 * removes the buff.
 */
using System;
using System.Collections.Generic;
using CommonAI.Zone;
using static CommonAI.Zone.Instance.InstanceUnit;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommon;
using CommonAI.Zone.Formula;


namespace SydeTix.Plugin.Buffs
{
    /// <summary>
    /// 对目标有AddHP效果
    /// </summary>
    public class XmdsBuff_AddHP : XmdsBuffBase
    {
        #region Constractor.
        protected override void OnBindTemplate(ref BuffTemplate buffTemplate)
        {
            // One GameSkill is created per binding and passed as the skill argument when the
            // damage handler is registered; OnDispose drops it.
            gs = new GameSkill();
            buffTemplate.FirstTimeEnable = false;
            base.OnBindTemplate(ref buffTemplate);
        }

        public override int GetAbilityID()
        {
            return (int)XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_AddHP;
        }
        #endregion

        #region Field.
        //某时刻添加的血量
        public int ChangeValue = 0;
        //对施法者产生效果，而不是被buff的目标
        public bool ForSender = false;
        /// <summary>
        /// When true, the first damage above zero ends the buff early.
        /// </summary>
        public bool RemoveOnHit = false;

        /// <summary>
        /// Handle returned by RegistOnHitDamage; BuffEnd needs it to unregister the same handler.
        /// </summary>
        private int UUID = 0;
        private GameSkill gs = null;
        #endregion

        #region
        /// <summary>
        /// Adds ChangeValue HP to the attacker when ForSender is set, otherwise to the hitter,
        /// passing the attacker's unit as the source, and returns 0 for the hit.
        /// </summary>
        protected override int OnBuffHit(XmdsVirtual hitter, XmdsVirtual attacker, AttackSource source, ref XmdsVirtual.AtkResult result)
        {
            (this.ForSender ? attacker : hitter).AddHP(this.ChangeValue, attacker.mUnit, true);
            return 0;
        }

        public override void BuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, BuffState state)
        {
            // The base begin runs first, and the damage handler is only registered when
            // RemoveOnHit is set, matching the same check in BuffEnd.
            base.BuffBegin(hitter, attacker, state);
            if (this.RemoveOnHit)
            {
                UUID = hitter.RegistOnHitDamage(OnUnitHitEvent, gs);
            }
        }

        public override void BuffEnd(XmdsVirtual hitter, BuffState state)
        {
            base.BuffEnd(hitter, state);
            if (this.RemoveOnHit)
            {
                hitter.UnRegistOnHitDamage(UUID);
            }
        }


        /// <summary>
        /// 注册此事件之后，受到伤害时移除此Buff
        /// </summary>
        /// <param name="source"></param>
        /// <param name="damage"></param>
        protected virtual float OnUnitHitEvent(float damage, XmdsVirtual hitted, XmdsVirtual attacker, AttackSource source, GameSkill sk, ref XmdsVirtual.AtkResult result)
        {
            // Damage of zero or less leaves the buff in place; in every case the damage is
            // returned unchanged, so this handler never alters the hit itself.
            if (damage > 0)
            {
                hitted.mUnit.removeBuff(BindBuffID, "code");
            }

            return damage;
        }
        #endregion

        #region ICopy Member
        public override void CopyTo(XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills.UnitBuff other)
        {
            // UUID is not copied, since each instance gets its own handle when its BuffBegin
            // registers.
            XmdsBuff_AddHP otheras = other as XmdsBuff_AddHP;
            otheras.ChangeValue = this.ChangeValue;
            otheras.ForSender = this.ForSender;
            otheras.RemoveOnHit = this.RemoveOnHit;
            base.CopyTo(other);
        }
        #endregion

        #region Dispose
        protected override void OnDispose()
        {
            gs = null;
            base.OnDispose();
        }
        #endregion
    }
}
