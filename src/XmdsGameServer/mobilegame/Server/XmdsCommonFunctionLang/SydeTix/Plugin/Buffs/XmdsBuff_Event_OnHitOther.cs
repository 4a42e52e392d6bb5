/*
 * Forwards the unit's on-hit-other events to an IOnHit delegate that is set from outside.
 * OnBuffBegin registers OnHandleHitDmage through RegistOnHitOther and keeps the handle, and
 * OnBuffEnd removes it through UnRegistOnHitOther with that handle. The forwarder returns the
 * damage it was given, so the delegate acts only through side effects and the result passed by
 * reference. Binding marks the template so the buff is removed when its sender is removed.
 */
using System;
using System.Collections.Generic;
using CommonAI.Zone.Formula;
using static CommonAI.Zone.Instance.InstanceUnit;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using CommonAI.Zone;

namespace SydeTix.Plugin.Buffs
{
    public class XmdsBuff_Event_OnHitOther : XmdsBuffBase
    {
        /// <summary>
        /// Set by OnBuffBegin and used by OnBuffEnd to unregister the same handler.
        /// </summary>
        private int mHandleUUID = 0;    //处理器的句柄
        //处理事件
        public IOnHit OnHitOtherEvent;

        #region Constractor.
        public override int GetAbilityID()
        {
            return (int)XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_HandleHitOther;
        }

        protected override void OnBindTemplate(ref BuffTemplate buffTemplate)
        {
            buffTemplate.IsRemoveOnSenderRemoved = true;
            base.OnBindTemplate(ref buffTemplate);
        }
        #endregion

        #region Method.
        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, BuffState state)
        {
            // The handler is registered with a fresh GameSkill whose SkillID is 0.
            XmdsCommon.Plugin.GameSkill gs = new XmdsCommon.Plugin.GameSkill();
            gs.SkillID = 0;

            this.mHandleUUID = hitter.RegistOnHitOther(OnHandleHitDmage, gs);

            XmdsVirtual.FormatLog("BuffBegin : 单位【{0}】增加OnHitOther事件监听.",
                hitter.mProp.ServerData.BaseInfo.name);
        }

        protected override void OnBuffEnd(XmdsVirtual hitter, BuffState state)
        {
            hitter.UnRegistOnHitOther(this.mHandleUUID);

            XmdsVirtual.FormatLog("BuffBegin : 单位【{0}】去除OnHitOther事件监听.",
                hitter.mProp.ServerData.BaseInfo.name);
        }

        /// <summary>
        /// 注册OnHit事件
        /// </summary>
        /// <param name="source"></param>
        /// <param name="damage"></param>
        float OnHandleHitDmage(float damage, XmdsVirtual hitted, XmdsVirtual attacker, AttackSource source, XmdsCommon.Plugin.GameSkill sk, ref XmdsVirtual.AtkResult result)
        {
            // With no delegate set, the damage passes through untouched.
            if (OnHitOtherEvent != null)
            {
                // The delegate's return value is discarded; only its side effects and its changes
                // to result take effect.
                OnHitOtherEvent(damage, hitted, attacker, source, sk, ref result);
            }
            return damage;
        }
        #endregion

        #region Dispose
        protected override void OnDispose()
        {
            this.OnHitOtherEvent = null;
            base.OnDispose();
        }
        #endregion

        #region ICopy Member
        public override void CopyTo(XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills.UnitBuff other)
        {
            XmdsBuff_Event_OnHitOther otheras = other as XmdsBuff_Event_OnHitOther;
            otheras.OnHitOtherEvent = OnHitOtherEvent;
            // The delegate is moved, not shared: after copying, only the copy holds it.
            this.OnHitOtherEvent = null;
            base.CopyTo(other);
        }
        #endregion
    }
}
