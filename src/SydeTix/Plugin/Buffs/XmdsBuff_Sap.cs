/*
 * Holds the unit in place with a stun until it takes damage. The template is marked as a stun when
 * bound. On begin a hit-damage handler is registered on the unit and its ID kept, and on end that
 * ID unregisters it.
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
    /// 闷棍：定身，受到伤害时解除
    /// </summary>
    public class XmdsBuff_Sap : XmdsBuffBase
    {
        private int mHandleUUID = 0;

        public override int GetAbilityID()
        {
            return 14;
        }

        protected override void OnBindTemplate(ref BuffTemplate buffTemplate)
        {
            buffTemplate.MakeStun = true;
        }

        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
        {
            mHandleUUID = hitter.RegistOnHitDamage(OnHandleHitDmage);
        }

        protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state)
        {
            hitter.UnRegistOnHitDamage(mHandleUUID);
        }

        private float OnHandleHitDmage(float damage, XmdsVirtual hitted, XmdsVirtual attacker, AttackSource source, GameSkill sk, ref XmdsVirtual.AtkResult result)
        {
            // Any hit above zero removes this buff by BindBuffID. The damage is passed on
            // unchanged, so the hit that breaks the stun lands in full.
            if (damage > 0)
            {
                hitted.mUnit.removeBuff(BindBuffID, "code");
            }
            return damage;
        }
    }
}
