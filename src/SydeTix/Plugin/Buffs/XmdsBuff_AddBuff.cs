/*
 * When the holder is hit, gives a configured buff to each ally of the attacker who stands near the
 * attacker. OnBuffHit gathers those units into a pooled list with a round-range query centred on
 * the attacker. It then adds addBuffId to each of them with the attacker as sender, and returns
 * the base hit result unchanged.
 */
using System;
using System.Collections.Generic;
using CommonAI.Zone;
using CommonAI.Zone.Formula;
using CommonAI.Zone.Instance;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommon.Plugin;
using CommonLang;

namespace SydeTix.Plugin.Buffs
{
	/// <summary>
	/// 同时附加给周围单位Buff
	/// </summary>
	public class XmdsBuff_AddBuff : XmdsBuffBase
	{
		/// <summary>
		/// 附加BUFFID
		/// </summary>
		public int addBuffId = 0;
		/// <summary>
		/// BUFF的作用范围
		/// </summary>
		public int addBuffRange = 5;

        public override int GetAbilityID() { return (int)XmdsBuffAbilityRefrence.AddBuff; }

		public override void CopyTo(UnitBuff other)
		{
			XmdsBuff_AddBuff otherBuff = other as XmdsBuff_AddBuff;
			otherBuff.addBuffId = addBuffId;
			otherBuff.addBuffRange = addBuffRange;
			base.CopyTo(other);
		}

        protected override void OnBindTemplate(ref BuffTemplate buffTemplate)
        {
			// FirstTimeEnable is set before the base binding runs, so the base sees the template
			// with it already off.
			buffTemplate.FirstTimeEnable = false;
			base.OnBindTemplate(ref buffTemplate);
        }

		protected override int OnBuffHit(XmdsVirtual hitter, XmdsVirtual attacker, AttackSource source,ref XmdsVirtual.AtkResult result)
		{
			// The pooled list is released when the using block ends, so the gathered units must be
			// used inside this block.
			using (ListObjectPool<InstanceUnit>.AutoReleaseList recoverUnitsAuto = ListObjectPool<InstanceUnit>.AllocAutoRelease())
			{
				//枚举出要增加Buff的单位
				attacker.mUnit.Parent.getObjectsRoundRange<InstanceUnit>(
					delegate(InstanceZoneObject obj, float dx, float dy, float dr)
					{
						InstanceUnit fighter = obj as InstanceUnit;
						// A unit is kept only if it is an ally of the attacker and its position
						// lies inside the query circle of radius addBuffRange around the attacker.
						if (attacker.IsAllies(fighter.Virtual as XmdsVirtual, false, true)
							&& CMath.includeRoundPoint(dx, dy, dr, fighter.X, fighter.Y))
						{
							return true;
						}
						return false;
					}, attacker.mUnit.X, attacker.mUnit.Y, this.addBuffRange
					, recoverUnitsAuto, attacker.mUnit.AoiStatus);

				for (int i = 0; i < recoverUnitsAuto.Count; i++)
				{
					recoverUnitsAuto[i].AddBuff(addBuffId,attacker.mUnit);
				}
			}

			return base.OnBuffHit(hitter, attacker, source, ref result);
		}
	} 
}
