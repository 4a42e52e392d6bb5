/*
 * Saves the owner once from a lethal hit. It cancels the damage, leaves 1 HP and applies an absorb
 * shield. A protection timer then runs for Proteced_Time, and when it expires the owner is healed
 * by MaxHP if the shield is still on. OnInit prepares the shield template with absorb amount
 * Buff_Value_1, lifetime Buff_LTime and a non-harmful flag, registers it, then hooks the
 * on-hit-damage event. The hit handler starts the timer, OnUpdate advances it, and CheckBuffState
 * runs when it expires. The one-time flag, not the base cooldown timer, decides whether the save
 * can happen.
 */
namespace SydeTix.Plugin.PassiveSkills.Monster
{
    using CommonAI.Zone.Formula;
    using CommonLang;
    using CommonAI.Zone;
    using XmdsCommon.Plugin;
    using XmdsCommonServer.Plugin;
    using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
    using SydeTix.Plugin.Buffs;
    using SydeTix.Plugin.Skills;

    public class Monster_10320403_Passive : XmdsPassiveSkillBase
    {
        public static int ID = 10320403;

        /// <summary>
        /// The shield buff shares the skill's ID.
        /// </summary>
        public static int Buff_ID = ID;

        public static int Buff_LTime = 20000;

        public static int Buff_CDTime = 180000;

        public static int Buff_Value_1 = 1000;

        public static int Proteced_Time = 10000;

        private int mUUID = 0;

        /// <summary>
        /// Created lazily on the first save and reused afterwards through Reset.
        /// </summary>
        private TimeExpire<int> mBuffTimer = null;

        /// <summary>
        /// True only while the protection timer is counting. OnUpdate ignores the timer otherwise.
        /// </summary>
        private bool mStartCountTime = false;

        private XmdsVirtual mOwner = null;

        /// <summary>
        /// Nothing in this class clears this flag, so the save happens at most once per instance.
        /// </summary>
        private bool mHasDone = false;

        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnInit(GameSkill skillInfo, XmdsVirtual owner)
        {
            mOwner = owner;
            XmdsBuffPack xmdsBuffPack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            XmdsBuff_Shield_AbsorbDamage xmdsBuff_Shield_AbsorbDamage =
                (XmdsBuff_Shield_AbsorbDamage)xmdsBuffPack.GetXmdsBuff(XmdsBuffProperties.XmdsBuffAbility.Shield_AbsorbDamage);
            // The shield amount and the template fields are set on the pack before
            // BindTemplateAndDispose.
            xmdsBuff_Shield_AbsorbDamage.AbsorbDamageSum = Buff_Value_1;
            BuffTemplate mBuffTemplate = xmdsBuffPack.mBuffTemplate;
            mBuffTemplate.IsHarmful = false;
            mBuffTemplate.LifeTimeMS = Buff_LTime;
            owner.RegistSendBuff(mBuffTemplate);
            xmdsBuffPack.BindTemplateAndDispose();
            SetTimer(Buff_CDTime);
            mUUID = owner.RegistOnHitDamage(OnHandleOnHitDamage, skillInfo);
        }

        protected override void OnUpdate(int intervalMS)
        {
            if (mBuffTimer != null && mStartCountTime)
            {
                if (mBuffTimer.Update(intervalMS))
                {
                    // The flag is cleared before the check so that the expiry is handled only
                    // once.
                    mStartCountTime = false;
                    mBuffTimer.Reset();
                    CheckBuffState();
                }
            }
            base.OnUpdate(intervalMS);
        }

        private float OnHandleOnHitDamage(float damage, XmdsVirtual hitter, XmdsVirtual attacker, AttackSource source, GameSkill sk, ref XmdsVirtual.AtkResult result)
        {
            if (!mHasDone)
            {
                // Uses <=, so a hit that exactly empties HP also counts: CurrentHP 500 and damage
                // 500 trigger the save.
                if (hitter.mUnit.CurrentHP - damage <= 0f)
                {
                    mHasDone = true;
                    // Both attacker and hitter are told about the full incoming damage, even
                    // though it is zeroed below and no HP is lost.
                    attacker.SendHPChangeMessage(hitter.mUnit.ID, (int)(-damage));
                    hitter.SendHPChangeMessage(hitter.mUnit.ID, (int)(-damage));
                    damage = 0f;
                    // HP is forced to 1 rather than left unchanged, so the unit ends at 1 HP even
                    // if it had more before the hit.
                    hitter.mUnit.CurrentHP = 1;
                    if (mBuffTimer == null)
                    {
                        mBuffTimer = new TimeExpire<int>(Proteced_Time);
                    }
                    else
                    {
                        mBuffTimer.Reset(Proteced_Time);
                    }
                    mStartCountTime = true;
                    hitter.mUnit.AddBuff(Buff_ID, hitter.mUnit);
                    RestartTimer();
                }
            }
            return damage;
        }

        private void CheckBuffState()
        {
            if (mOwner != null)
            {
                // If the shield has already expired or been removed, no heal happens.
                if (mOwner.mUnit.GetBuffByID(Monster_10320403_Passive.Buff_ID) != null)
                {
                    // Adds MaxHP worth of HP, then removes the shield explicitly.
                    mOwner.AddHP(mOwner.mUnit.MaxHP, mOwner.mUnit, false);
                    mOwner.mUnit.removeBuff(Monster_10320403_Passive.Buff_ID, "code");
                }
            }
        }

        protected override void OnDispose(XmdsVirtual owner)
        {
            owner.UnRegistOnHitDamage(mUUID);
        }
    }
}
