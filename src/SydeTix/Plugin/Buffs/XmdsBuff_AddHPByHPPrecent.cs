/*
 * Heal-over-time buff that heals ChangeValue on each update, plus a bonus that grows with the
 * share of HP the unit is missing.
 */
using System;
using System.Collections.Generic;
using CommonLang;
using XmdsCommonServer.Plugin;
using SydeTix.Plugin.Skills;
using CommonAI.Zone;
using CommonAI.Zone.Instance;

namespace SydeTix.Plugin.Buffs
{
    /// <summary>
    /// 根据某个属性值来+血
    /// </summary>
    public class XmdsBuff_AddHPByHPPrecent : XmdsBuffBase
    {
        /// <summary>
        /// 百分比
        /// </summary>
        public int ChangeValue = 0;
        public int addition = 0;

        public override int GetAbilityID()
        {
            return 65;
        }

        public override void CopyTo(XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills.UnitBuff other)
        {
            XmdsBuff_AddHPByHPPrecent buff = other as XmdsBuff_AddHPByHPPrecent;
            buff.ChangeValue = ChangeValue;
            buff.addition = addition;
            base.CopyTo(other);
        }

        protected override void OnBindTemplate(ref BuffTemplate buffTemplate)
        {
            buffTemplate.FirstTimeEnable = false;
            base.OnBindTemplate(ref buffTemplate);
        }

        public override void BuffUpdate(XmdsVirtual unit, InstanceUnit.BuffState state)
        {
            int addNum = 0;
            // The bonus is skipped when MaxHP is 0, which also avoids dividing by it, or when
            // addition is not positive. ChangeValue is still healed in those cases.
            if (unit.mUnit.MaxHP > 0 && addition > 0)
            {
                // Missing HP is measured in tenths: MaxHP 1000 and CurrentHP 300 give 10 - 3 = 7,
                // and full HP gives 0. With ChangeValue 200 and addition 5000, the bonus is 200 ×
                // 7 × 5000 × 0.0001 = 700, so 900 is healed.
                int unitHpScale = CUtils.CastInt(10f - unit.mUnit.CurrentHP * 10f / unit.mUnit.MaxHP);
                addNum = CUtils.CastInt(ChangeValue * unitHpScale * addition * 0.0001f);
            }

            unit.AddHP(ChangeValue + addNum, unit.mUnit, true);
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
