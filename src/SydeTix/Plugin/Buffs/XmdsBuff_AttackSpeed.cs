/*
 * Raises the carrier's attack speed by a flat amount while the buff lasts, and may end the buff
 * after normal attacks. On begin it subscribes to the skill-launch-complete event and adds a
 * FlatAdd attack-speed property operation, keeping both handles; on end it releases both through
 * those handles. After each launched skill whose properties mark it as a normal attack,
 * BuffInvaildCheck decides whether the buff is removed.
 */
using CommonAI.Zone.Formula;
using CommonAI.Zone.Helper;
using CommonAI.Zone.Instance;
using CommonLang;
using System;
using System.Collections.Generic;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Plugin.Buffs
{
    /// <summary>
    /// 攻击速度
    /// </summary>
    public class XmdsBuff_AttackSpeed : XmdsBuffBase
    {
        /// <summary>
        /// Flat amount added to attack speed through the FlatAdd operation.
        /// </summary>
        public int changeValue = 0;

        public override int GetAbilityID()
        {
            return (int)XmdsBuffProperties.XmdsBuffAbility.XBA_ATTACKSPEED;
        }

        public override void CopyTo(UnitBuff other)
        {
            var obuff = other as XmdsBuff_AttackSpeed;

            obuff.changeValue = this.changeValue;

            base.CopyTo(other);
        }

        /// <summary>
        /// Handles returned by the event registration and the property operation, needed to undo
        /// both in OnBuffEnd.
        /// </summary>
        private int mHandleUUID = 0;
        private int mOpID = 0;

        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
        {
            mHandleUUID = hitter.RegistLaunchSkillOver(OnLaunchSkillOver, null, false);
            //属性修改
            var poc = hitter.CreatePropChangeOpertation(this);
            poc.Type = XmdsVirtual.UnitAttributeType.AttackSpeed;
            poc.Value = changeValue;
            poc.OpType = XmdsVirtual.PropChangeOperation.OperateType.FlatAdd;
            mOpID = hitter.AddPropChangeOperation(poc);
        }

        /// <summary>
        /// Skills without XmdsSkillProperties, or of any type other than normal attack, are
        /// ignored. The return value is always 0.
        /// </summary>
        private int OnLaunchSkillOver(GameSkill info, XmdsVirtual launcher, InstanceUnit.SkillState skill)
        {
            //只计算释放平A状态下
            var xps = skill.Data.Properties as XmdsSkillProperties;
            if (xps != null && xps.SkillType == XmdsSkillType.normalAtk)
            {
                if (BuffInvaildCheck())
                {
                    launcher.mUnit.removeBuff(BindBuffID, "code");
                }
            }

            return 0;
        }

        protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state, bool replace)
        {
            hitter.UnRegistLaunchSkillOver(mHandleUUID);
            hitter.RemovePropChangeOperation(mOpID);
        }
    }
}
