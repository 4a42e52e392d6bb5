/*
 * Adds a fixed bonus to the next hit the carrier deals, then removes itself. On begin it
 * subscribes to the carrier's hit-other event, and on end it unsubscribes with the stored handle.
 */
using CommonAI.Zone.Formula;
using CommonAI.Data;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Plugin.Buffs
{
    /// <summary>
    /// 一击必杀
    /// </summary>
    public class XmdsBuff_Brand_3 : XmdsBuffBase
    {
        /// <summary>
        /// Flat damage added to that one hit. For 300 damage and a BuffValue of 50, the hit becomes
        /// 350.
        /// </summary>
        public int BuffValue = 0;
        public override int GetAbilityID()
        {
            return (int)XmdsBuffProperties.XmdsBuffAbility.XBA_BUFFBRAND3;
        }

        public override void CopyTo(UnitBuff other)
        {
            var otherBuff = other as XmdsBuff_Brand_3;
            otherBuff.BuffValue = BuffValue;
            base.CopyTo(other);
        }

        int mHandleUUID = 0;

        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, CommonAI.Zone.Instance.InstanceUnit.BuffState state)
        {
            mHandleUUID = hitter.RegistOnHitOther(OnHandleHitDmage, null, false);
        }

        protected override void OnBuffEnd(XmdsVirtual hitter, CommonAI.Zone.Instance.InstanceUnit.BuffState state, bool replace)
        {
            hitter.UnRegistOnHitOther(mHandleUUID);
        }

        private float OnHandleHitDmage(float damage, XmdsVirtual hitted, XmdsVirtual attacker, AttackSource source,
            ref XmdsVirtual.AtkResult result, DamageType damageType, GameSkill skill, ref bool isEndDispatch)
        {
            damage += BuffValue;
            // Removing the buff right after the first hit makes the bonus single use.
            attacker.mUnit.removeBuff(BindBuffID, "code");

            return damage;
        }

        protected override void OnDispose()
        {
            base.OnDispose();
        }
    }
}
