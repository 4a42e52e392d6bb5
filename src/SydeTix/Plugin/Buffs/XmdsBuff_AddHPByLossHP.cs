/*
 * Heal-over-time buff whose heal on each update is a basis-point share (ChangeValue / 10000) of
 * the unit's missing HP.
 */
using System;
using System.Collections.Generic;
using CommonLang;
using XmdsCommonServer.Plugin;
using CommonAI.Zone.Instance;
using CommonAI.Zone;
using SydeTix.Plugin.Skills;

namespace SydeTix.Plugin.Buffs
{
    public class XmdsBuff_AddHPByLossHP : XmdsBuffBase
    {
        /// <summary>
        /// 百分比
        /// </summary>
        public int ChangeValue = 0;

        public override int GetAbilityID()
        {
            return 67;
        }

        public override void CopyTo(XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills.UnitBuff other)
        {
            // Casts the target to this type and copies ChangeValue before the base class copies
            // its own state.
            XmdsBuff_AddHPByLossHP buff = other as XmdsBuff_AddHPByLossHP;
            buff.ChangeValue = ChangeValue;
            base.CopyTo(other);
        }

        protected override void OnBindTemplate(ref BuffTemplate buffTemplate)
        {
            base.OnBindTemplate(ref buffTemplate);
        }

        public override void BuffUpdate(XmdsVirtual unit, InstanceUnit.BuffState state)
        {
            // MaxHP 10000, CurrentHP 4000 and ChangeValue 500 give 6000 × 0.05 = 300. At full HP
            // the value is 0 and nothing is healed.
            int value = CUtils.CastInt((unit.mUnit.MaxHP - unit.mUnit.CurrentHP) * 0.0001f * ChangeValue);
            if (value > 0)
            {
                unit.mUnit.AddHP(value, unit.mUnit, true);
            }
        }

        public override void BuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
        {

        }

        public override void BuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state, bool replace)
        {

        }

        protected override void OnDispose()
        {
            base.OnDispose();
        }
    }
}
