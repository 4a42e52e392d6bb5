/*
 * Extends the damage-absorbing shield so that each absorption launches a configured spell toward
 * the attacker. It can also add a buff with a set number of layers to the shielded unit itself.
 * CopyTo gives the copy the result of Clone on the spell info instead of the same reference, along
 * with the buff settings.
 */
using System;
using CommonAI.Zone;
using CommonAI.Zone.Formula;
using CommonAI.Zone.Helper;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using CommonAI.Zone.Instance;
using System.Collections.Generic;
using CommonLang;

namespace SydeTix.Plugin.Buffs
{
    public class XmdsBuff_Shield_HitLaunchSpell : XmdsBuff_Shield_AbsorbDamage
    {
		public LaunchSpell hitLaunchSpellInfo;

        /// <summary>
        /// 攻击目标添加的buffID
        /// </summary>
        public int hitAddBuffID;

        /// <summary>
        /// 攻击目标添加的buff层数
        /// </summary>
        public int hitAddBuffLayers;

        public override int GetAbilityID() { return (int)XmdsBuffAbilityRefrence.Shield_HitLaunchSpell; }
        public override void CopyTo(UnitBuff other)
        {
            XmdsBuff_Shield_HitLaunchSpell otherBuff = other as XmdsBuff_Shield_HitLaunchSpell;
			otherBuff.hitLaunchSpellInfo = this.hitLaunchSpellInfo.Clone() as LaunchSpell;
            otherBuff.hitAddBuffID = hitAddBuffID;
            otherBuff.hitAddBuffLayers = hitAddBuffLayers;
            base.CopyTo(other);
        }

        /// <summary>
        /// 释放法术
        /// </summary>
        protected override void OnAbsortDamage(XmdsVirtual hitted, XmdsVirtual attacker, AttackSource source)
        {		
			// The shielded unit casts the spell as a BUFF-type skill at the attacker's position
			// and ID. The buff is added only when hitAddBuffID is positive, with the shielded unit
			// as its own sender.
			hitted.mUnit.Parent.unitLaunchSpell(XmdsSkillType.BUFF, hitted.mUnit, this.hitLaunchSpellInfo, attacker.mUnit.X, attacker.mUnit.Y, attacker.mUnit.ID, null);
			if (this.hitAddBuffID > 0)
				hitted.mUnit.AddBuff(hitAddBuffID, hitted.mUnit, 0, false, false, false, 0, this.hitAddBuffLayers);	
        }
    }
}
