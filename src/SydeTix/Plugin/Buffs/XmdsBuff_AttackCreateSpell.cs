/*
 * Lets the holder's hits deal extra damage, launch a spell at the target and add a buff to it, but
 * only after a matching skill has been cast. BuffBegin registers OnHitOther for hits and
 * OnLaunchSkillOver for finished casts, and keeps both handles for BuffEnd to unregister.
 * OnLaunchSkillOver records the first matching cast in mTriggerSkillID, and OnHitOther does
 * nothing until that value is set. A second matching cast removes the buff. CopyTo copies every
 * configured field, while mTriggerSkillID starts at zero in each instance.
 */
using System;
using CommonAI.Data;
using CommonAI.Zone;
using CommonAI.Zone.Formula;
using CommonAI.Zone.Helper;
using CommonAI.Zone.Instance;
using CommonLang;
using CommonLang.Vector;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using SydeTix.Plugin.Interface;

namespace SydeTix.Plugin.Buffs
{
	/// <summary>
	/// 玩家每次(技能/或其他)攻击时(Trigger伤害时)，释放法术
	/// 对于同个技能需要配置两次，第一次为被动效果，第二次为发动技能效果
	/// </summary>
	public class XmdsBuff_AttackCreateSpell : XmdsBuffBase
	{
		/// <summary>
		/// 发动法术来源技能类型 0表示不限所有法术  
		/// 1为普通攻击(1)，2为技能攻击(2)，4为buff攻击(4)，需或操作
		/// </summary>
		public XmdsSkillType pointSkillType = XmdsSkillType.STLIMIT;
		/// <summary>
		/// 释放的法术ID
		/// </summary>
		public ComSpellTemplate.XmdsSpellID createSpellID = ComSpellTemplate.XmdsSpellID.SPELLLIMIT;
		/// <summary>
		/// 释放法术的次数
		/// </summary>
		public int spellTriggerTimes = 0;
		/// <summary>
		/// 发动技能ID(主要是指定只作用于某个技能)
		/// 之所以区别于   pointSkillType  发动法术来源技能类型 字段
		/// 是为了避免结算冲突而设计
		/// </summary>
		public int excludeSkillID = 0;
		/// <summary>
		/// 造成额外伤害给与目标
		/// 根据伤害比例计算
		/// 0除外......10000(表示100%)
		/// </summary>
		public int damageAddition = 0;
		/// <summary>
		/// 造成额外伤害给与目标
		/// </summary>
		public int addFixedDamage = 0;
		/// <summary>
		/// 给与目标添加DebuffID
		/// </summary>
		public int addBuffID = 0;
		/// <summary>
		/// 释放法术所需的连锁等级
		/// </summary>
		public int chainLevel = 0;

		/// <summary>
		/// 记录释放的技能类型
		/// </summary>
		private int mTriggerSkillID = 0;
		/// <summary>
		/// Handles returned by the two registrations in BuffBegin; BuffEnd needs them to unregister
		/// the same callbacks.
		/// </summary>
		private int mHandleUUID1 = 0;
		private int mHandleUUID2 = 0;

        public override int GetAbilityID() { return (int)XmdsBuffAbilityRefrence.AttackCreateSpell; }

		public override void CopyTo(UnitBuff other)
		{
			XmdsBuff_AttackCreateSpell otherBuff = other as XmdsBuff_AttackCreateSpell;
			otherBuff.pointSkillType = pointSkillType;
			otherBuff.createSpellID = createSpellID;
			otherBuff.spellTriggerTimes = spellTriggerTimes;
            otherBuff.excludeSkillID = excludeSkillID;
			otherBuff.addBuffID = addBuffID;
			otherBuff.damageAddition = damageAddition;
			otherBuff.addFixedDamage = addFixedDamage;
			otherBuff.chainLevel = chainLevel;
			base.CopyTo(other);
		}

        protected override void OnBindTemplate(ref BuffTemplate buffTemplate)
        {
            buffTemplate.FirstTimeEnable = false;
            base.OnBindTemplate(ref buffTemplate);
        }

		public override void BuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
		{
			mHandleUUID1 = hitter.RegistOnHitOther(OnHitOther, null, true);
            mHandleUUID2 = hitter.RegistLaunchSkillOver(OnLaunchSkillOver, null, true);
		}

		public override void BuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state, bool replace)
		{
            hitter.UnRegistOnHitOther(mHandleUUID1);
            hitter.UnRegistLaunchSkillOver(mHandleUUID2);
		}

		/// <summary>
		/// 回调函数:技能攻击Hit回调
		/// </summary>
		protected virtual float OnHitOther(float damage, XmdsVirtual hitted, XmdsVirtual attacker, AttackSource source,
			ref XmdsVirtual.AtkResult result, CommonAI.Data.DamageType damageType, GameSkill skill, ref bool isEndDispatch)
		{
            // 当技能类型匹配 和 技能确实已经被调用成功施放过
            if (mTriggerSkillID > 0 && (pointSkillType == XmdsSkillType.STLIMIT || pointSkillType == source.FromSkillType))
            {
                // damageAddition is in ten-thousandths of the damage: 100 damage with
                // damageAddition 5000 becomes 150, and addFixedDamage is then added on top.
                if (damageAddition != 0)
                    damage += damage*0.0001f*this.damageAddition;
                damage += addFixedDamage;
                // Each launched spell uses up one of spellTriggerTimes. Once the count reaches 0,
                // later hits still get the extra damage and the buff but launch no spell.
                if (this.createSpellID != ComSpellTemplate.XmdsSpellID.SPELLLIMIT && this.spellTriggerTimes > 0)
                {
                    this.spellTriggerTimes--;
                    LaunchSpell spell = ComSpellTemplate.Instance().GetSpellByID(createSpellID);
                    // The chain level is set on the spell object first. The spell is then launched
                    // from the attacker toward the hit unit's position and ID.
                    spell.ChainLevel = chainLevel;
                    attacker.mUnit.Parent.unitLaunchSpell(pointSkillType, attacker.mUnit, spell,
                        hitted.mUnit.X, hitted.mUnit.Y, hitted.mUnit.ID, null);
                }
                //增加Debuff
                if (this.addBuffID != 0)
                {
                    hitted.mUnit.AddBuff(addBuffID, attacker.mUnit);
                }
            }
            return damage;
		}

        /// <summary>
        /// 回调函数:技能施放完成
        /// </summary>
        private int OnLaunchSkillOver(GameSkill info, XmdsVirtual launcher, InstanceUnit.SkillState skill)
        {
			// A cast counts when its skill type matches pointSkillType, or any type for STLIMIT,
			// and its skill ID is not excludeSkillID. An excludeSkillID of 0 excludes nothing.
			if ((pointSkillType == XmdsSkillType.STLIMIT || skill.GetSkillType() == pointSkillType)
				&& (excludeSkillID == 0 || excludeSkillID != skill.Data.ID))
			{
                // 当此Buff已经成功触发过一次，即为对第二次触发技能进行处理
                if (this.mTriggerSkillID > 0)
                {
                    // When a cast is already recorded, this second matching cast removes the buff
                    // bound to this instance from the launcher.
                    launcher.mUnit.removeBuff(this.BindBuffID, "code");
                }
                else
                    this.mTriggerSkillID = skill.Data.ID;
            }
            return 0;
        }

		protected override void OnDispose()
        {
			base.OnDispose();
        }
    } 
}
