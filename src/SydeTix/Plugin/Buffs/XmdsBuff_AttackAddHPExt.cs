/*
 * Heals the holder by a share of its lost health whenever it hits another unit. OnBuffBegin
 * registers OnHandlerHitOther as a hit-other callback, keeps the returned handle for OnBuffEnd to
 * unregister, and sets a start time 200 ms ahead. The callback only heals and always returns the
 * damage unchanged.
 */
using System;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonLang;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Plugin.Buffs
{
	/// <summary>
	/// 攻击时按已损失生命值比例为自身回复生命值
	/// </summary>
	public class XmdsBuff_AttackAddHPExt : XmdsBuffBase
	{        
		/// <summary>
		/// 被回复的生命值差值百分比
		/// </summary>
		public float recoverHp = 0.0f;
		/// <summary>
		/// Buff开始Trigger伤害触发的时间
		/// </summary>
		private long mBuffStartTriggerTime = 0;
		//血量回复回调函数
		private int mHandleUUID = 0;

        public override int GetAbilityID() { return (int)XmdsBuffAbilityRefrence.AttackAddHPExt; }

		public override void CopyTo(UnitBuff other)
		{
			XmdsBuff_AttackAddHPExt otherBuff = other as XmdsBuff_AttackAddHPExt;
			otherBuff.recoverHp = recoverHp;
			base.CopyTo(other);
		}

		/// <summary>
		/// Buff开始
		/// </summary>
		protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
		{
			mHandleUUID = hitter.RegistOnHitOther(OnHandlerHitOther);
			// The callback ignores hits in the first 200 ms after the buff begins and acts only
			// once the current time is past this value.
			mBuffStartTriggerTime = CUtils.localTimeMS + 200;
		}

		/// <summary>
		/// Buff结束
		/// </summary>
		protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state, bool replace)
        {
			hitter.UnRegistOnHitOther(mHandleUUID);
        }

		/// <summary>
        /// 回调函数:攻击某个单位
        /// </summary>
        /// <param name="damage">攻击伤害</param>
        /// <param name="hitted">被攻击单位</param>
        /// <param name="attacker">攻击单位</param>
        /// <param name="source">攻击来源</param>
        /// <returns>返回修改后的伤害值</returns>
        private float OnHandlerHitOther(float damage, XmdsVirtual hitted, XmdsVirtual attacker, CommonAI.Zone.Formula.AttackSource source, ref XmdsVirtual.AtkResult result, CommonAI.Data.DamageType damageType, GameSkill skill, ref bool isEndDispatch)
        {
            long curTick = CUtils.localTimeMS;
            // Healing needs positive damage, a positive recoverHp, the start delay to have passed
            // and a Normal damage type; any other hit passes through untouched.
            if (damage > 0 && 0 < recoverHp && mBuffStartTriggerTime < curTick && damageType == CommonAI.Data.DamageType.Normal)
            {
                // Heals recoverHp of the missing health: MaxHP 1000, CurrentHP 600 and recoverHp
                // 0.1 give 40. At full health the result is 0 and no heal is made.
                int recoverValue = CUtils.CastInt((attacker.mUnit.MaxHP - attacker.mUnit.CurrentHP) * recoverHp);
                if (recoverValue > 0)
                    attacker.mUnit.AddHP(recoverValue, attacker.mUnit, true);
            }
            return damage;
        }

		protected override void OnDispose()
        {
			base.OnDispose();
        }
    } 
}
