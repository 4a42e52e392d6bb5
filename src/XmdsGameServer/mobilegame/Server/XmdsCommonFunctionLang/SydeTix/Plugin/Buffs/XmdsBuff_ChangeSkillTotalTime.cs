/*
 * Shortens skill cooldown totals while the buff lasts. TargetSkill picks one skill, or every skill
 * of the unit when it is 0. BeginEffect turns ChangeTime into a change, adds it to the skill
 * state's decrease total, and also applies it to the unit's current cooldown through
 * DecreaseSkillCD. EndEffect recomputes the change and subtracts it from the decrease total, but
 * leaves the current cooldown alone. The total only returns to its earlier value when ChangeTime,
 * IsPercent and the skill's CoolDownMS give the same change at both ends.
 */
using System;
using System.Collections.Generic;
using CommonAI.Zone.Formula;
using static CommonAI.Zone.Instance.InstanceUnit;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Plugin.Buffs
{
    public class XmdsBuff_ChangeSkillTotalTime : XmdsBuffBase
    {
        #region Field.
        /// <summary>
        /// 对应的技能。如果等于零则表示全部技能。
        /// </summary>
        public int TargetSkill = 0;
        /// <summary>
        /// 修改的毫秒数
        /// </summary>
        public int ChangeTime = 0;

        /// <summary>
        /// When true, ChangeTime is scaled by PERER and multiplied by the skill's CoolDownMS; when
        /// false, it is a flat number of milliseconds.
        /// </summary>
        public bool IsPercent = false;
        #endregion

        #region Constractor.
        public override int GetAbilityID()
        {
            return (int)XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_ChangeSkillTotalTime;
        }
        #endregion

        #region Method.
        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, BuffState state)
        {
            // A target skill the unit does not have is skipped, with no log entry.
            if (TargetSkill != 0)
            {
                SkillState ss = hitter.mUnit.getSkillState(TargetSkill);
                if (ss != null)
                {
                    XmdsVirtual.FormatLog("BuffBegin 【{0}】技能【{1}】CD改变{2}",
                                             hitter.mProp.ServerData.BaseInfo.name, ss.Data.Name, this.ChangeTime);
                    this.BeginEffect(hitter, ss, state.OverlayLevel + 1);
                }
            }
            else
            {
                // With TargetSkill 0, every skill state of the unit gets the same change.
                List<SkillState> ssl = (List<SkillState>)hitter.mUnit.SkillStatus;
                for (int i = 0; i < ssl.Count; i++)
                {
                    XmdsVirtual.FormatLog("BuffBegin 【{0}】技能【{1}】CD改变{2}",
                                            hitter.mProp.ServerData.BaseInfo.name, ssl[i].Data.Name, this.ChangeTime);
                    this.BeginEffect(hitter, ssl[i], state.OverlayLevel + 1);
                }
            }
        }

        protected override void OnBuffEnd(XmdsVirtual hitter, BuffState state)
        {
            if (TargetSkill != 0)
            {
                SkillState ss = hitter.mUnit.getSkillState(TargetSkill);
                if (ss != null)
                {
                    XmdsVirtual.FormatLog("BuffEnd 【{0}】技能【{1}】CD改变{2}",
                                             hitter.mProp.ServerData.BaseInfo.name, ss.Data.Name, this.ChangeTime);
                    this.EndEffect(hitter, ss, state.OverlayLevel + 1);
                }
            }
            else
            {
                List<SkillState> ssl = (List<SkillState>)hitter.mUnit.SkillStatus;
                for (int i = 0; i < ssl.Count; i++)
                {
                    XmdsVirtual.FormatLog("BuffEnd 【{0}】技能【{1}】CD改变{2}",
                                              hitter.mProp.ServerData.BaseInfo.name, ssl[i].Data.Name, this.ChangeTime);
                    this.EndEffect(hitter, ssl[i], state.OverlayLevel + 1);
                }
            }
        }

        private void BeginEffect(XmdsVirtual unit, SkillState ss, int overlay)
        {
            int realchange = 0;

            #region 降低技能冷却
            if (IsPercent)
            {
                // The sign is flipped first, so a positive ChangeTime gives a negative change,
                // which means a shorter time. The product is then truncated to int.
                realchange = (int)((((-1) * ChangeTime / XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator.XmdsDamageCalculator.PERER) * ss.Data.CoolDownMS));
            }
            else
            {
                // Flat example: a ChangeTime of 500 gives a realchange of -500.
                realchange = (-1) * ChangeTime;
            }
            #endregion

            int totaltimems = ss.GetDecreaseTotalTimeMS();
            // Continuing the example, a stored total of 0 becomes -500.
            int settimems = totaltimems + realchange;
            ss.SetDecreaseTotalTimeMS(settimems);

            //改变CD时间，但不减少已经开始的技能
            unit.mUnit.DecreaseSkillCD(ss.Data.ID, realchange);
        }

        private void EndEffect(XmdsVirtual unit, SkillState ss, int overlay)
        {
            int realchange = 0;

            #region 降低技能冷却
            if (IsPercent)
            {
                realchange = (int)((((-1) * ChangeTime / XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator.XmdsDamageCalculator.PERER) * ss.Data.CoolDownMS));
            }
            else
            {
                realchange = (-1) * ChangeTime;
            }
            #endregion

            int totaltimems = ss.GetDecreaseTotalTimeMS();
            // Subtracting realchange reverses the addition made in BeginEffect; in the example,
            // -500 minus -500 restores 0.
            int settimems = totaltimems - realchange;
            ss.SetDecreaseTotalTimeMS(settimems);
        }
        #endregion

        #region ICopy Member
        public override void CopyTo(XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills.UnitBuff other)
        {
            // All three settings are copied, since EndEffect must reproduce the change that
            // BeginEffect made.
            XmdsBuff_ChangeSkillTotalTime otheras = other as XmdsBuff_ChangeSkillTotalTime;
            otheras.TargetSkill = this.TargetSkill;
            otheras.ChangeTime = this.ChangeTime;
            otheras.IsPercent = this.IsPercent;
            base.CopyTo(other);
        }
        #endregion
    }
}
