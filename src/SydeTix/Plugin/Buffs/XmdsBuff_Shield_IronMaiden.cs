/*
 * Reflects damage taken by the unit back onto its attacker while the buff lasts. This works
 * through a hit-damage handler that is registered on begin and unregistered on end by the kept ID.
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
    /// 铁处女：可反弹的技能伤害反弹给攻击者
    /// </summary>
    public class XmdsBuff_Shield_IronMaiden : XmdsBuffBase
    {
        private int mHandleUUID = 0;

        public override int GetAbilityID()
        {
            return 29;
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
            // Only positive hits flagged CanIronMaiden and coming from another unit are reflected.
            // The attacker loses the damage truncated to int, so a 250.6 hit costs 250, and the
            // holder still takes the full damage.
            if (damage > 0 && result.CanIronMaiden && attacker != null && attacker != hitted)
            {
                attacker.AddHP(-(int)damage, hitted.mUnit);
            }
            return damage;
        }
    }
}
