/*
 * Lets the applying unit ignore a share of the carrier's defence while the buff is active.
 * BuffBegin overrides the public hook directly; it records the carrier's ID and subscribes to the
 * attacker's skill-damage-info event. BuffEnd unsubscribes and clears the stored attacker.
 * Whenever that attacker computes skill damage against the carrier, its IgnoreDefensePer is set to
 * realDamagePer.
 */
using CommonAI.Zone.Formula;
using System;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Plugin.Buffs
{
    /// <summary>
    /// 穿透伤害
    /// </summary>
    public class XmdsBuff_RealDamage : XmdsBuffBase
    {
        /// <summary>
        /// 穿透比例
        /// </summary>
        public int realDamagePer = 0;
        /// <summary>
        /// ID of the carrier, used to limit the effect to attacks on this unit.
        /// </summary>
        private uint buffHitID = 0;


        public override int GetAbilityID()
        {
            return (int)XmdsBuffProperties.XmdsBuffAbility.XBA_REALDAMAGE;
        }

        public override void CopyTo(UnitBuff other)
        {
            var nbuff = other as XmdsBuff_RealDamage;
            nbuff.realDamagePer = this.realDamagePer;
            base.CopyTo(other);
        }

        protected override void OnBindTemplate(ref CommonAI.Zone.BuffTemplate buffTemplate)
        {
            // FirstTimeEnable is turned off before the base binding runs.
            buffTemplate.FirstTimeEnable = false;
            base.OnBindTemplate(ref buffTemplate);
        }

        private int UUID_1 = 0;
        private XmdsVirtual mAttacker = null;
        public override void BuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, CommonAI.Zone.Instance.InstanceUnit.BuffState state)
        {
            buffHitID = hitter.mUnit.ID;
            mAttacker = attacker;
            UUID_1 = attacker.RegistGetSkillDamageInfo(OnGetSkillDamageInfo, null, true);
        }

        public override void BuffEnd(XmdsVirtual hitter, CommonAI.Zone.Instance.InstanceUnit.BuffState state, bool replace)
        {
            // The null check and the reset make any later BuffEnd call do nothing.
            if (mAttacker != null)
            {
                mAttacker.UnRegistGetSkillDamageInfo(UUID_1);
                mAttacker = null;
            }
        }

        protected virtual void OnGetSkillDamageInfo(XmdsVirtual attacker, XmdsVirtual hitter, ref AttackSource source, GameSkill gs)
        {
            if (hitter.mUnit.ID == buffHitID)
            {
                attacker.MirrorProp.IgnoreDefensePer = realDamagePer;
            }
        }

        protected override void OnDispose()
        {
            base.OnDispose();
        }
    }
}
