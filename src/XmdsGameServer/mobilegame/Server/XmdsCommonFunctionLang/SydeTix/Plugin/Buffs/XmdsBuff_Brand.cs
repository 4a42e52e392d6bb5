/*
 * A brand that adds BuffValue to incoming damage when the attacker's profession equals TargetPro.
 * OnBuffBegin registers OnHandleHitDmage as an on-hit-damage handler on the branded unit and keeps
 * the handle, and OnBuffEnd unregisters it with that handle. Attacks whose SkillTemplateID is in
 * mIgnoreList pass through without the bonus. After a trigger, the buff removes itself from the
 * unit when BuffInvaildCheck returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonAI.Zone.Formula;
using static CommonAI.Zone.Instance.InstanceUnit;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Plugin.Buffs
{
    /// <summary>
    /// 烙印(带有此Buff的目标，如果收到对应职业的攻击，会额外造成XXX点伤害)
    /// </summary>
    public class XmdsBuff_Brand : XmdsBuffBase
    {
        private int mHandleUUID = 0;    //处理器的句柄
        /// <summary>
        /// Filled by AddIgnoreSkill and emptied by CleanIgnoreSkillList or OnDispose; a duplicate
        /// entry changes nothing, since the list is only tested with Contains.
        /// </summary>
        public List<int> mIgnoreList = new List<int>(); //忽略技能列表
        public XmdsUnitData.XmdsUnitPro TargetPro;
        public int BuffValue;
        /// <summary>
        /// Reset to false at every begin and set to true when the bonus is applied.
        /// </summary>
        public bool Exploded { get; private set; }   //已经触发

        public override int GetAbilityID()
        {
            return (int)XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_Brand;
        }

        public void AddIgnoreSkill(int skillid)
        {
            mIgnoreList.Add(skillid);
        }

        public void CleanIgnoreSkillList()
        {
            mIgnoreList.Clear();
        }

        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, BuffState state)
        {
            Exploded = false;

            // The handler is registered with a fresh GameSkill whose SkillID is 0.
            GameSkill gs = new GameSkill();
            gs.SkillID = 0;

            this.mHandleUUID = hitter.RegistOnHitDamage(OnHandleHitDmage, gs);

            XmdsVirtual.FormatLog("BuffBegin : 单位【{0}】增加烙印，伤害【{1}】",
                hitter.mProp.ServerData.BaseInfo.name, this.BuffValue);
        }

        protected override void OnBuffEnd(XmdsVirtual hitter, BuffState state)
        {
            hitter.UnRegistOnHitDamage(this.mHandleUUID);

            XmdsVirtual.FormatLog("BuffBegin : 单位【{0}】解除烙印，伤害【{1}】",
                hitter.mProp.ServerData.BaseInfo.name, this.BuffValue);
        }

        /// <summary>
        /// 注册OnHit事件
        /// </summary>
        /// <param name="source"></param>
        /// <param name="damage"></param>
        float OnHandleHitDmage(float damage, XmdsVirtual hitted, XmdsVirtual attacker, AttackSource source, GameSkill sk, ref XmdsVirtual.AtkResult result)
        {
            // 此次技能在黑名单内，放弃计算伤害
            float orgDmg = damage;
            // Attacks with no properties, or with properties of another type, are never checked
            // against the ignore list and can trigger the brand.
            if (source.Attack.Properties != null)
            {
                XmdsCommon.Plugin.XmdsAttackProperties attachpro = source.Attack.Properties as XmdsCommon.Plugin.XmdsAttackProperties;
                if (attachpro != null && mIgnoreList.Contains(attachpro.SkillTemplateID))
                    return orgDmg;
            }

            // The bonus is added only when IsInvaild returns false. Example: damage 100, BuffValue
            // 30, attacker profession equal to TargetPro and skill not ignored gives a result of
            // 130. Any other profession returns 100.
            if (!IsInvaild())
            {
                if (attacker.mProp.ServerData.BaseInfo.ProType == this.TargetPro)
                {
                    this.Exploded = true;
                        //Buff效果触发
                    XmdsVirtual.FormatLog("BuffEvent : 单位【{0}】触发烙印效果，伤害【{1}】",
                           hitted.mProp.ServerData.BaseInfo.name, this.BuffValue);

                    damage += this.BuffValue;
                        //判断是否需要移除
                    if (BuffInvaildCheck())
                    {
                        // Removal happens after the bonus is already added, so the hit that ends
                        // the brand still receives it.
                        hitted.mUnit.removeBuff(BindBuffID, "code");
                    }

                }
            }

            return damage;
        }

        #region ICopy Member
        public override void CopyTo(UnitBuff other)
        {
            XmdsBuff_Brand otheras = other as XmdsBuff_Brand;
            otheras.TargetPro = this.TargetPro;
            otheras.BuffValue = this.BuffValue;
            // A new list is made, so either buff can add to or clear its ignore list without
            // changing the other's.
            otheras.mIgnoreList = new List<int>(this.mIgnoreList);
            base.CopyTo(other);
        }
        #endregion

        #region Dispose
        protected override void OnDispose()
        {
            mIgnoreList.Clear();
            base.OnDispose();
        }
        #endregion
    }
}
