/*
 * Makes a hit on the holder deal a fixed amount plus a share of the attacker's attack. OnBuffHit
 * returns the value from GetFinalDamage when either setting is non-zero, and otherwise returns the
 * base hit result.
 */
using System;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using CommonLang;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Formula;

namespace SydeTix.Plugin.Buffs
{
	/// <summary>
	/// 受击时按固定值与攻击力万分比结算伤害值
	/// </summary>
	public class XmdsBuff_Damage : XmdsBuffBase
	{
		/// <summary>
		/// 伤害值
		/// </summary>
		public int mDamageValue = 0;
		/// <summary>
		/// 伤害比例,万分比攻击力
		/// </summary>
		public int mDamagePer = 0;

        public override int GetAbilityID() { return (int)XmdsBuffAbilityRefrence.Damage; }
		public override void CopyTo(UnitBuff other)
		{
			XmdsBuff_Damage otherBuff = other as XmdsBuff_Damage;
			otherBuff.mDamageValue = mDamageValue;
			otherBuff.mDamagePer = mDamagePer;
			base.CopyTo(other);
		}

		protected override void OnBindTemplate(ref BuffTemplate buffTemplate)
		{
			base.OnBindTemplate(ref buffTemplate);
		}

		protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
		{
		}

		protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state, bool replace)
		{
		}
		
        protected override int OnBuffHit(XmdsVirtual hitter, XmdsVirtual attacker, AttackSource source, ref XmdsVirtual.AtkResult result)
		{
			if (mDamageValue  != 0 || mDamagePer != 0)
			{
				return this.GetFinalDamage(attacker, hitter, source);
			}
			else
				return base.OnBuffHit(hitter, attacker, source, ref result);
		}

		private int GetFinalDamage(XmdsVirtual attacker, XmdsVirtual hitter, AttackSource source)
		{
			// The fixed mDamageValue is always included. The attack share is added only when
			// mDamagePer is positive and is counted in ten-thousandths: attack 2000 with
			// mDamagePer 5000 gives 1000, which passes through XmdsDamageCalculator.GetDamage
			// before it is added.
			int atk = mDamageValue;
			if (this.mDamagePer > 0)
			{
				// GetFinalAttack takes as its argument whether the hit unit is a monster.
				float damTmp = attacker.MirrorProp.GetFinalAttack(hitter.mUnit.IsMonster) * 0.0001f * this.mDamagePer;
				atk += XmdsDamageCalculator.GetDamage((int)damTmp, attacker, hitter);
			}

			return atk;
		}
	}
}
