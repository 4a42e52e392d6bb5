/*
 * Gives the owner of spell 100200 a timed proc. A direct hit on another unit may open a window
 * during which other skill code reads the effect as active, and each proc starts a cooldown.
 * OnInit registers OnHandleHitOther and starts the first cooldown. The hit handler rolls the
 * chance and sets both the next trigger time and the window's end. GetSkillValue answers queries
 * about the window and the configured values, and can close the window early. The value tables are
 * static and shared by every instance, while the timing state belongs to each instance.
 */
using CommonAI.Data;
using CommonAI.Zone;
using CommonAI.Zone.Formula;
using CommonLang;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;
using SydeTix.Plugin.Skills;

namespace SydeTix.Plugin.PassiveSkills.Magic
{
    /// <summary>
    /// 智爆（代码附带于法术100200，非配表）
    /// </summary>
    public class Other_100200_ZhiBao : XmdsPassiveSkillBase
    {
        public static readonly int ID = 100200;
        public static readonly int DAMAGE_INDEX = 10;

        /// <summary>
        /// Shared per-level tables, loaded in OnInitSkillParam, in this order: rate, damage
        /// percent, window length and cooldown.
        /// </summary>
        private static XmdsSkillValue mValueSet1;
        private static XmdsSkillValue mValueSet2;
        private static XmdsSkillValue mValueSet3;
        private static XmdsSkillValue mValueSet4;

        private int mUUID_1;

        private long mNextTirggerTime = 0;
        private long mBuffValidEndTime = 0;
        private byte mSkillLevel = 0;

        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        protected override void OnInit(GameSkill skillInfo, XmdsVirtual owner)
        {
            mUUID_1 = owner.RegistOnHitOther(OnHandleHitOther, skillInfo, true);
            mSkillLevel = (byte)skillInfo.SkillLevel;
            // The first proc is held back one full cooldown from init, so mValueSet4 must already
            // be loaded here.
            mNextTirggerTime = CUtils.localTimeMS + mValueSet4.GetValue(mSkillLevel);
        }

        private float OnHandleHitOther(float damage, XmdsVirtual hitted, XmdsVirtual attacker, AttackSource source, 
            ref XmdsVirtual.AtkResult result, DamageType damageType, GameSkill skill, ref bool isEndDispatch)
        {
            // Hits with no source, or coming from a buff, never roll, so buff ticks cannot open
            // the window.
            if (source == null || source.FromBuff != null)
            {
                return damage;
            }
            // Next returns 0 to 9999, so a rate of 2500 gives a 25% chance. The roll happens only
            // after the cooldown has passed, and it uses the level of the passed skill rather than
            // mSkillLevel.
            if (mNextTirggerTime < CUtils.localTimeMS && attacker.mUnit.RandomN.Next(0, 10000) < mValueSet1.GetValue(skill.SkillLevel))
            {
                mNextTirggerTime = CUtils.localTimeMS + mValueSet4.GetValue(skill.SkillLevel);
                mBuffValidEndTime = CUtils.localTimeMS + mValueSet3.GetValue(skill.SkillLevel);
            }
            return damage;
        }

        protected override void OnInitOver(XmdsVirtual unit, GameSkill info)
        {
            unit.ReInitOverBaseSkill(info);
        }

        protected override void OnSkillDataChange(GameSkill gs, XmdsVirtual unit)
        {
            mSkillLevel = (byte)gs.SkillLevel;
        }

        public override int GetSkillValue(AbstractSkillType type)
        {
            // INTERVAL returns the damage-percent table value, not the cooldown. PARAM returns
            // that table's extra value.
            if (type == AbstractSkillType.INTERVAL)
            {
                return mValueSet2.GetValue(mSkillLevel);
            }
            else if (type == AbstractSkillType.TRIGGERING)
            {
                return CUtils.localTimeMS < mBuffValidEndTime ? 1 : 0;
            }
            else if (type == AbstractSkillType.RELEASEDONESPELL)
            {
                // RELEASEDONESPELL ends the window at once, then falls through and returns 0.
                mBuffValidEndTime = 0;
            }
            else if (type == AbstractSkillType.PARAM)
            {
                return mValueSet2.GetValueExt(mSkillLevel);
            }
            return 0;
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData skillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            InitData(skillData, out mValueSet1, XmdsSkillData.XmdsSkillDataKey.RATE_1);
            InitData(skillData, out mValueSet2, XmdsSkillData.XmdsSkillDataKey.DMGPERCENT_1);
            InitData(skillData, out mValueSet3, XmdsSkillData.XmdsSkillDataKey.SPELLTIME_1);
            InitData(skillData, out mValueSet4, XmdsSkillData.XmdsSkillDataKey.INTERVAL_1);
        }

        protected override void OnDispose(XmdsVirtual owner)
        {
            // Unregisters the hit handler, then asks the base skill to drop what it holds for this
            // skill ID. If there is no base skill, it stops after unregistering.
            owner.UnRegistOnHitOther(mUUID_1);
            XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills.AbstractSkill clearSkill = owner.SkillHelper.GetPlayerSkillById(owner.SkillHelper.GetBaseSkillID());
            if (clearSkill == null)
                return;

            clearSkill.DoSkillDispose(SkillID);
        }
    }
}
