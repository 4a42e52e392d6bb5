/*
 * Turns part of the damage the holder deals into healing and spreads it over allies near the
 * attacker. OnBuffBegin registers OnHandleHitOther as a hit-other callback and OnBuffEnd
 * unregisters it by its handle. Each hit converts damage into a heal amount, draws it from an
 * optional total pool, and splits it evenly among allies found in range. The damage itself is
 * returned unchanged.
 */
using System;
using CommonAI.Data;
using CommonAI.Zone;
using CommonAI.Zone.Formula;
using CommonAI.Zone.Instance;
using CommonLang;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Plugin.Buffs
{
	/// <summary>
	/// 释放者对敌人进行技能攻击时(Trigger伤害时)，对周围队友进行生命恢复
	/// </summary>
	public class XmdsBuff_AttackRoundAddHP : XmdsBuffBase
	{
		/// <summary>
		/// Buff回复总量,-1表示无上限
		/// </summary>
		public int totalAddHp = -1;
		/// <summary>
		/// Buff回复生命值的伤害系数
		/// </summary>
		public float damageToHp = 0.1f;
		/// <summary>
		/// 周围队友加血的范围
		/// </summary>
		public int AddHPRange = 5;
		/// <summary>
		/// Buff施放者
		/// </summary>
		private XmdsVirtual buffSender = null;
		private int mHandleUUID = 0;

        public override int GetAbilityID() { return (int)XmdsBuffAbilityRefrence.AttackRoundAddHP; }

		public override void CopyTo(UnitBuff other)
		{
			XmdsBuff_AttackRoundAddHP otherBuff = other as XmdsBuff_AttackRoundAddHP;
			otherBuff.totalAddHp = totalAddHp;
			otherBuff.damageToHp = damageToHp;
			otherBuff.AddHPRange = AddHPRange;
			base.CopyTo(other);
		}

		protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
		{
            buffSender = attacker;
			mHandleUUID = hitter.RegistOnHitOther(OnHandleHitOther);
		}

		protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state, bool replace)
		{
			hitter.UnRegistOnHitOther(mHandleUUID);
		}

		private float OnHandleHitOther(float damage, XmdsVirtual hitted, XmdsVirtual attacker, AttackSource source, ref XmdsVirtual.AtkResult result, CommonAI.Data.DamageType damageType, GameSkill skill, ref bool isEndDispatch)
		{
			// The heal is damage times damageToHp, truncated to int: 500 damage at 0.1 gives 50.
			// Nothing happens when the result is 0 or less.
			int totalRecoverHp = CUtils.CastInt(damage * this.damageToHp);
            if (totalRecoverHp > 0)
            {
                // A totalAddHp of -1 means no cap. Otherwise the heal is clipped to what is left:
                // 50 with 30 left heals 30 and leaves 0, and at 0 this buff is removed from the
                // unit that was hit.
                if (this.totalAddHp != -1)
				{
					totalRecoverHp = Math.Min(totalRecoverHp, this.totalAddHp);
					this.totalAddHp -= totalRecoverHp;
					if (this.totalAddHp <= 0)
					{
						hitted.mUnit.removeBuff(this.BindBuffID, "code");
					}
				}

				using (ListObjectPool<InstanceUnit>.AutoReleaseList recoverUnitsAuto = ListObjectPool<InstanceUnit>.AllocAutoRelease())
				{
					//获取需要回复血量的玩家
					attacker.mUnit.Parent.getObjectsRoundRange<InstanceUnit>(
						delegate(InstanceZoneObject obj, float dx, float dy, float dr)
						{
							InstanceUnit fighter = obj as InstanceUnit;
							if (attacker.IsAllies(fighter.Virtual as XmdsVirtual, true, true)
								&& CMath.includeRoundPoint(dx, dy, dr, fighter.X, fighter.Y))
							{
								return true;
							}
							return false;
						}, attacker.mUnit.X, attacker.mUnit.Y, this.AddHPRange
						, recoverUnitsAuto, attacker.mUnit.AoiStatus);

					int subHP = 0;
					if (recoverUnitsAuto.Count > 0)
					{
						// The heal is split with integer division and gives at least 1 to each
						// ally: 50 over 3 allies gives 16 each.
						subHP = Math.Max(1, totalRecoverHp / recoverUnitsAuto.Count);
						for (int i = 0; i < recoverUnitsAuto.Count; i++)
						{
							recoverUnitsAuto[i].AddHP(subHP, attacker.mUnit, true);
						}
					}
				}
            }
            return damage;
		}

		protected override void OnDispose()
        {
			base.OnDispose();
		}
	}
}
