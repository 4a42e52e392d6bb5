/*
 * Replaces each incoming control buff with a move-speed-down buff. The blocked buff's duration
 * becomes the slow's duration. When a control buff is blocked, a hint is sent to the client, and a
 * fresh buff pack for Buff_ID is built, configured, registered and added to the unit itself.
 * Non-control buffs pass through unchanged.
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
    /// 忽略控制类buffer并添加一个减速的BUFF
    /// </summary>
    public class XmdsBuff_IgnorCtrlToSpeedDown : XmdsBuffBase
    {
        /// <summary>
        /// Buff id of the speed-down pack, shared by all instances.
        /// </summary>
        static int Buff_ID = 1240;

        public override int GetAbilityID()
        {
            return 43;
        }

        /// <summary>
        /// 速度变更值
        /// </summary>
        public int speedChange = -5000;

        public override void CopyTo(UnitBuff other)
        {
            XmdsBuff_IgnorCtrlToSpeedDown otherBuff = other as XmdsBuff_IgnorCtrlToSpeedDown;
            otherBuff.speedChange = speedChange;
            base.CopyTo(other);
        }


        private int uuid_ignoreCtrl = 0;

        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
        {
            uuid_ignoreCtrl = hitter.RegistTryAddBuffEvent(OnTryAddBuffEvent);
        }

        protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state, bool replace)
        {
            hitter.UnRegistTryAddBuffEvent(uuid_ignoreCtrl);
        }



        private bool OnTryAddBuffEvent(ref BuffTemplate buff, XmdsVirtual attacker, XmdsVirtual hitter, GameSkill skill)
        {
            // Unlike the other ignore-control buffs, this handler has no IsInvaild check and never
            // removes itself.
            if (XmdsInstanceUtils.IsControlBuff(buff))
            {
                hitter.SendBattleHintNumberB2C(0, XmdsVirtual.UnitHitEventState.IgnoreCtrl, 0);

                XmdsBuffPack buffpack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
                // The cast requires the pack's MoveSpeedDown ability to be an
                // XmdsBuff_MoveSpeedDown; any other type throws.
                XmdsBuff_MoveSpeedDown buff_speedDown = (XmdsBuff_MoveSpeedDown)buffpack.GetXmdsBuff(XmdsBuffProperties.XmdsBuffAbility.MoveSpeedDown);
                buff_speedDown.ChangePercent = speedChange;
                BuffTemplate buffTemplate = buffpack.mBuffTemplate;
                buffTemplate.IsHarmful = true;
                buffTemplate.LifeTimeMS = buff.LifeTimeMS;
                // All settings are made before this call so that they are bound into the template.
                buffpack.BindTemplateAndDispose();
                // The template is registered before AddBuff so the add uses these settings.
                hitter.RegistSendBuff(buffTemplate);
                hitter.mUnit.AddBuff(Buff_ID, hitter.mUnit);
                
                return false;
            }
            return true;
        }
    }
}
