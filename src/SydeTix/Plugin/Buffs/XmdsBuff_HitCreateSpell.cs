/*
 * On the carrier's next hit on another unit, casts a configured spell at the hit unit's position
 * and then removes itself. Begin subscribes to the hit-other event, passing a GameSkill built from
 * skillID when it is nonzero and null otherwise. End unsubscribes with the stored handle.
 */
using CommonAI.Zone;
using CommonAI.Zone.Formula;
using CommonAI.Zone.Helper;
using CommonAI.Zone.Instance;
using CommonAI.Data;
using System;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using SydeTix.Plugin.Interface;

namespace SydeTix.Plugin.Buffs
{
    /// <summary>
    /// 技能命中后创建技能
    /// </summary>
    public class XmdsBuff_HitCreateSpell : XmdsBuffBase
    {
        public ComSpellTemplate.XmdsSpellID spellID = ComSpellTemplate.XmdsSpellID.Self;
        /// <summary>
        /// When zero, the handler is registered with a null GameSkill.
        /// </summary>
        public int skillID = 0;
        private int mHandleUUID = 0;

        public override int GetAbilityID()
        {
            return (int)XmdsBuffProperties.XmdsBuffAbility.XBA_HITCREATESPELL;
        }

        public override void CopyTo(UnitBuff other)
        {
            var otherBuff = other as XmdsBuff_HitCreateSpell;
            otherBuff.spellID = spellID;
            otherBuff.skillID = skillID;
            base.CopyTo(other);
        }

        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
        {
            GameSkill gs = null;
            if (skillID != 0)
            {
                gs = new GameSkill(skillID);
            }
            mHandleUUID = hitter.RegistOnHitOther(OnHandleHitOther, gs, false);
        }

        private float OnHandleHitOther(float damage, XmdsVirtual hitted, XmdsVirtual attacker, AttackSource source,
        ref XmdsVirtual.AtkResult result, DamageType damageType, GameSkill skill, ref bool isEndDispatch)
        {
            // The hit unit is both the spell's caster and its target, and the spell is placed at
            // that unit's X and Y.
            attacker.mUnit.Parent.unitLaunchSpell(XmdsSkillType.freeDamage, hitted.mUnit, ComSpellTemplate.Instance().GetSpellByID(spellID), hitted.mUnit.X, hitted.mUnit.Y, hitted.mUnit.ID, null, -1, 0, 0);
            // Removing the buff after the first cast makes it a single-trigger effect.
            attacker.mUnit.removeBuff(BindBuffID, "code");
            return damage;
        }

        protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state, bool replace)
        {
            hitter.UnRegistOnHitOther(mHandleUUID);
        }

        protected override void OnDispose()
        {
            base.OnDispose();
        }
    }
}
