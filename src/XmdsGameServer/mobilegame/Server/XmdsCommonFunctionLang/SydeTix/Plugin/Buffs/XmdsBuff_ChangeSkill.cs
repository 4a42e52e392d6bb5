/*
 * Holds a list of GameSkill entries on a buff. Beginning and ending the buff do nothing, so the
 * list only travels with the buff through CopyTo and is emptied on dispose.
 */
using System;
using System.Collections.Generic;
using CommonAI.Zone;
using static CommonAI.Zone.Instance.InstanceUnit;
using CommonAI.Zone.Formula;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Plugin.Buffs
{
    public class XmdsBuff_ChangeSkill : XmdsBuffBase
    {
        #region Field.
        /// <summary>
        /// 技能列表
        /// </summary>
        public List<GameSkill> SkillList = null;
        #endregion

        #region Constractor.
        public override int GetAbilityID()
        {
            return (int)XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_ChangeSkill;
        }
        #endregion

        #region Method.
        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, BuffState state)
        {

        }

        protected override void OnBuffEnd(XmdsVirtual hitter, BuffState state)
        {

        }

        #endregion

        #region ICopy Member

        public override void CopyTo(UnitBuff other)
        {
            if(SkillList!=null)
            {
                XmdsBuff_ChangeSkill otheras = other as XmdsBuff_ChangeSkill;
                // The copy gets its own list holding the same GameSkill objects, so clearing one
                // list on dispose leaves the other intact. A null SkillList leaves the copy's list
                // as it was.
                otheras.SkillList = new List<GameSkill>(this.SkillList);
            }

            base.CopyTo(other);
        }
        #endregion

        #region Dispose
        protected override void OnDispose()
        {
            if (SkillList != null)
            {
                // Only the list is cleared; the field keeps pointing at the now empty list.
                SkillList.Clear();
            }

            base.OnDispose();
        }
        #endregion
    }
}
