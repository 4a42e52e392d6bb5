/*
 * Reduces incoming hit damage by a configurable amount, either for every hit or only for hits from
 * one skill type. Registration happens in BuffBegin and removal in BuffEnd. When the buff is set
 * for limited use, a qualifying hit may remove it, but that hit is still reduced.
 */
using System;
using System.Collections.Generic;
using CommonAI.Data;
using XmdsCommonServer.Plugin;
using CommonAI.Zone;
using CommonAI.Zone.Formula;
using CommonAI.Zone.Instance;
using CommonLang;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;

namespace SydeTix.Plugin.Buffs
{
    /// <summary>
    /// 伤害减免
    /// </summary>
    public class XmdsBuff_DamageRemit : XmdsBuffBase
    {
        public override int GetAbilityID()
        {
            return 5;
        }

        /// <summary>
        /// 只减免对应的技能
        /// </summary>
        public CommonAI.Zone.Helper.XmdsSkillType remitSkilType = CommonAI.Zone.Helper.XmdsSkillType.NONE;

        /// <summary>
        /// 伤害减免千分比
        /// </summary>
        public int ChangeValue = 0;

        /// <summary>
        /// Handler id returned by registration; CopyTo does not carry it over, so each instance
        /// registers its own.
        /// </summary>
        public int UUID = 0;
        public override void CopyTo(UnitBuff other)
        {
            XmdsBuff_DamageRemit otherBuff = other as XmdsBuff_DamageRemit;
            otherBuff.ChangeValue = ChangeValue;
            otherBuff.remitSkilType = remitSkilType;
            base.CopyTo(other);
        }

        protected override void OnBindTemplate(ref BuffTemplate buffTemplate)
        {
            // Set before calling the base binding, so the template reaches the base with this flag
            // already applied.
            buffTemplate.FirstTimeEnable = false;
            base.OnBindTemplate(ref buffTemplate);
        }

        public override void BuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
        {
            UUID = hitter.RegistOnHitDamage(OnUnitHitEvent);
        }
        public override void BuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state, bool replace)
        {
            hitter.UnRegistOnHitDamage(UUID);
        }


        protected virtual float OnUnitHitEvent(float damage, XmdsVirtual hitted, XmdsVirtual attacker, AttackSource source, ref XmdsVirtual.AtkResult result, DamageType damageType, GameSkill skill,ref bool isEndDispatch)
        {
            // NONE means no filter; otherwise only hits whose source skill type matches are
            // reduced.
            if (this.remitSkilType == CommonAI.Zone.Helper.XmdsSkillType.NONE || source.FromSkillType == remitSkilType)
            {
                // Removal happens before the reduction is computed, so the hit that uses up the
                // buff is still reduced.
                if(BuffUseType == 1 && BuffInvaildCheck())
                {
                    hitted.mUnit.removeBuff(BindBuffID, "code");
                }
                // Multiplier is (PERER - ChangeValue) * 0.0001. For example, ChangeValue 3000
                // takes 0.3 of the hit off the PERER-scaled result, and CUtils.CastInt makes it a
                // whole number.
                damage = CUtils.CastInt(damage * 0.0001f * (int)(XmdsDamageCalculator.PERER - ChangeValue));
            }
            return damage;
        }
    }
}
