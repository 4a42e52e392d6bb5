/*
 * A burn buff whose hits return ChangeValue in place of the base result whenever ChangeValue is
 * not 0. Binding turns off FirstTimeEnable on the template.
 */
using System;
using System.Collections.Generic;
using static CommonAI.Zone.Instance.InstanceUnit;
using CommonAI.Zone.Formula;
using XmdsCommonServer.Plugin;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using CommonAI.Zone;

namespace SydeTix.Plugin.Buffs
{
    /// <summary>
    /// 对目标有燃烧效果
    /// </summary>
    public class XmdsBuff_Burn : XmdsBuffBase
    {
        /// <summary>
        /// 改变的数值
        /// </summary>
        public int ChangeValue = 0;

        public override int GetAbilityID()
        {
            return (int)XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_Burn;
        }

        protected override void OnBindTemplate(ref BuffTemplate buffTemplate)
        {
            buffTemplate.FirstTimeEnable = false;
            base.OnBindTemplate(ref buffTemplate);
        }

        protected override int OnBuffHit(XmdsVirtual hitter, XmdsVirtual attacker, AttackSource source, ref XmdsVirtual.AtkResult result)
        {
            // A ChangeValue of 0 means no override, and the base result is used. Any other value,
            // including a negative one, is returned as is; for example, ChangeValue 50 returns 50
            // on every hit.
            if (ChangeValue != 0)
            {
                return ChangeValue;
            }
            else
            {
                return base.OnBuffHit(hitter, attacker, source, ref result);
            }
        }

        #region ICopy Member
        public override void CopyTo(UnitBuff other)
        {
            XmdsBuff_Burn otheras = other as XmdsBuff_Burn;
            // Only ChangeValue is added here; the base call copies the rest.
            otheras.ChangeValue = this.ChangeValue;
            base.CopyTo(other);
        }
        #endregion
    }
}
