/*
 * Tracks sword-shadow stacks as decimal digits in the ExtData of a single buff. Each skill cast
 * appends a digit for the launcher's talent level, or adds the buff with that digit when the buff
 * is missing. A normal skill then consumes the leading digit and one layer. The class has only
 * static members and keeps no state of its own.
 */
using System;
using CommonAI.Zone;
using CommonAI.Zone.Formula;
using CommonAI.Zone.Helper;
using CommonAI.Zone.Instance;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using CommonLang;

namespace SydeTix.Plugin.Buffs
{
    /// <summary>
    /// 天赋-剑影
    /// </summary>
	public class XmdsBuff_SwordShadow
	{
		public enum SwordShadownType : ushort
		{
			NormalAtk = 0,
			Normal = 1,
			TalentLv1 = 2,
			TalentLv2 = 3,
			TalentLv3 = 4,
		}

		public static readonly int BuffID = 310601;

		private static void UpdateBuffExtData(ref InstanceUnit.BuffState buffState, SwordShadownType addType)
		{
			// Appends addType as the lowest digit: 23 with TalentLv2 (3) becomes 233. Above 100000
			// only the last five digits are kept, so 123412 becomes 23412.
			buffState.BuffExtData = (buffState.BuffExtData * 10) + (UInt16)addType;
			if (buffState.BuffExtData > 100000)
			{
				buffState.BuffExtData = buffState.BuffExtData % 100000;
			}
		}

		public static void LauncherSkillAddSwordShadow(XmdsVirtual launcher)
		{
			if (launcher == null)
				return;

			SwordShadownType addType = SwordShadownType.Normal;
			Byte talentLevel = launcher.GetPlayerCache().GetTalentLv();
			if (talentLevel == 1)
				addType = SwordShadownType.TalentLv1;
			else if (talentLevel == 2)
				addType = SwordShadownType.TalentLv2;
			else if (talentLevel == 3)
				addType = SwordShadownType.TalentLv3;

			InstanceUnit.BuffState buffState = launcher.mUnit.GetBuffByID(BuffID);
			if (buffState == null)
			{
				launcher.mUnit.AddBuff(BuffID, launcher.mUnit, 0, false, false, false, (int)addType);
			}
			else
			{
				UpdateBuffExtData(ref buffState, addType);
				launcher.mUnit.AddBuff(BuffID, launcher.mUnit);
			}
		}

		public static void LanucherNormalSkill(XmdsVirtual launcher, ref InstanceUnit.BuffState state)
		{
			int step = 0;
			// With ExtData 23, GetShadowIndex returns 2 with step 10, so ExtData becomes 3 and the
			// overlay level drops by one. Step stays 0 when the launcher or state is null, and
			// then nothing changes.
			int curIndex = XmdsBuff_SwordShadow.GetShadowIndex(launcher, ref state, ref step);
			if (step > 0)
			{
				state.SetLayerLevel((byte)(state.OverlayLevel - 1));
				state.BuffExtData = state.BuffExtData - (step * curIndex);
				if (state.BuffExtData < 0)
				{
					state.BuffExtData = 0;
				}
				launcher.Talent__Add(0);
			}
		}
		
		public static int GetShadowIndex(XmdsVirtual launcher, ref InstanceUnit.BuffState state, ref int step)
		{
			if (launcher == null || state == null)
				return 0;

			step = 1;
			int index = state.BuffExtData;
			// Divides down to the leading digit and records its place value in step. A leading
			// value outside 1 to 4 returns 0.
			while (index > 10)
			{
				step = step * 10;
				index = index / 10;
			}
			if (index <= 0 || index > 4)
				return 0;

			return index;
		}

	}
}
