/*
 * A poison that damages its holder on each buff update. OnBuffBegin computes a base amount and a
 * per-layer amount once, from fixed values plus shares of the attacker's attack, and stores them
 * in private fields that CopyTo does not copy. BuffUpdate then deals the base amount plus the
 * per-layer amount times the current overlay level, credited to the buff's sender.
 */
using System;
using CommonAI.Data;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Formula;
using CommonLang;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;


namespace SydeTix.Plugin.Buffs
{
	/// <summary>
	/// 中毒持续掉血Debuff
	/// </summary>
	public class XmdsBuff_RemedyPoison : XmdsBuffBase
	{
		public int mBaseDmg = 0;
		public int mBaseDmgPer = 0;
		private int mFinalBaseDmg = 0;
		public int mDeeperDmg = 0;
		public int mDeeperDmgPer = 0;
		private int mFinalDeeperDmg = 0;

        public override int GetAbilityID() { return (int)XmdsBuffAbilityRefrence.RemedyPoison; }

		public override void CopyTo(UnitBuff other)
		{
			XmdsBuff_RemedyPoison otherBuff = other as XmdsBuff_RemedyPoison;
			otherBuff.mBaseDmg = mBaseDmg;
			otherBuff.mBaseDmgPer = mBaseDmgPer;
			otherBuff.mDeeperDmg = mDeeperDmg;
			otherBuff.mDeeperDmgPer = mDeeperDmgPer;
			base.CopyTo(other);
		}

		protected override void OnBindTemplate(ref BuffTemplate buffTemplate)
		{
			base.OnBindTemplate(ref buffTemplate);
		}

		protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
		{
			int attack = attacker.MirrorProp.GetFinalAttack(hitter.mUnit.IsMonster);
			int per = (int)(attack / XmdsDamageCalculator.PERER * mBaseDmgPer);
			// Math.Max keeps each stored amount at 1 or more, so a configured zero still deals
			// damage on every update.
			this.mFinalBaseDmg = Math.Max(1, mBaseDmg + XmdsDamageCalculator.GetDamage(per, attacker, hitter));
			per = (int)(attack / XmdsDamageCalculator.PERER * mDeeperDmgPer);
			this.mFinalDeeperDmg = Math.Max(1, mDeeperDmg + XmdsDamageCalculator.GetDamage(per, attacker, hitter));
		}

		protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state, bool replace)
		{
		}

		public override void BuffUpdate(XmdsVirtual unit, InstanceUnit.BuffState state)
		{
			// With base 10, per-layer 4 and overlay level 3 the damage is 22. The value is negated
			// so that AddHP lowers health.
			int damage = this.mFinalBaseDmg + this.mFinalDeeperDmg * state.OverlayLevel;
			unit.AddHP(-damage, state.Sender, DamageSource.Skill);
		}

        protected override void OnDispose()
        {
			base.OnDispose();
        }
	}
}
