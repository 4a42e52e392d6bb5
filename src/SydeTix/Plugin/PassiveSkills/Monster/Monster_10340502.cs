/*
 * Unlocks two extra active skills for the owner once its HP falls below a share of MaxHP, and
 * chains the second skill to the first after a delay. The hit handler checks the HP threshold. On
 * the first crossing it unhooks itself, adds both skills at level 1 and keeps the second one
 * disabled. The try-launch hook refuses both skills while HP is at or above the threshold. Casting
 * the first skill starts a CountTime timer, and no other cast of the first skill is allowed while
 * that timer is counting. When OnUpdate sees the timer expire, LaunchSkill enables the second
 * skill, clears its cooldown and casts it.
 */
namespace SydeTix.Plugin.PassiveSkills.Monster
{
    using CommonAI.Zone.Formula;
    using CommonAI.Zone.Instance;
    using CommonLang;
    using XmdsCommon.Plugin;
    using XmdsCommonServer.Plugin;
    using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
    using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
    using SydeTix.Plugin.Skills;

    public class Monster_10340502 : XmdsPassiveSkillBase
    {
        public static int ID = 10340502;

        /// <summary>
        /// Read as a fraction of PERER and applied to MaxHP, both in the hit handler and in the
        /// launch hook.
        /// </summary>
        public static int Condition_1 = 3000;

        public static int ActiveSkillID_1 = 10340512;

        public static int ActiveSkillID_2 = 10340522;

        public static int CountTime = 10000;

        private bool HasDone = false;

        private int mUUID_1 = 0;

        /// <summary>
        /// Id of the try-launch hook registration.
        /// </summary>
        private int mUUID_2 = 0;

        private XmdsVirtual mOwner = null;

        /// <summary>
        /// Created lazily on the first cast of the first skill and reused afterwards through Reset.
        /// </summary>
        private TimeExpire<int> mBuffTimer = null;

        /// <summary>
        /// True while the delay before the second skill is running. It is also used to refuse new
        /// casts of the first skill.
        /// </summary>
        private bool mStartCountTime = false;

        public override int SkillID
        {
            get { return Monster_10340502.ID; }
        }

        protected override void OnInit(GameSkill skillInfo, XmdsVirtual owner)
        {
            this.mOwner = owner;
            this.mUUID_1 = owner.RegistOnHitDamage(this.OnHandleOnHitDamage, skillInfo);
            this.mUUID_2 = owner.RegistTryLaunchSkillEvent(this.OnTryLaunchSkillEventHandle, skillInfo, true);
        }

        private float OnHandleOnHitDamage(float damage, XmdsVirtual hitter, XmdsVirtual attacker, AttackSource source, GameSkill sk, ref XmdsVirtual.AtkResult result)
        {
            if (!this.HasDone)
            {
                int num =
                    (int)(hitter.mUnit.MaxHP *
                          ((Monster_10340502.Condition_1 * 1f) / XmdsDamageCalculator.PERER));
                // The hit is checked against both predicted HP and current HP with a strict
                // comparison.
                if (hitter.mUnit.CurrentHP - damage < num || hitter.mUnit.CurrentHP < num)
                {
                    this.HasDone = true;
                    // The handler unregisters itself, so it does not run again after the skills
                    // are added.
                    this.mOwner.UnRegistOnHitDamage(this.mUUID_1);
                    hitter.SkillHelper.AddActiveSkill(new GameSkill
                    {
                        SkillID = Monster_10340502.ActiveSkillID_1,
                        SkillType = GameSkill.XmdsSkillType.MonsterAderSkill,
                        SkillLevel = 1,
                        TalentSkillLevel = 1
                    });
                    hitter.SkillHelper.AddActiveSkill(new GameSkill
                    {
                        SkillID = Monster_10340502.ActiveSkillID_2,
                        SkillType = GameSkill.XmdsSkillType.MonsterAderSkill,
                        SkillLevel = 1,
                        TalentSkillLevel = 1
                    });
                    // The second skill stays disabled until LaunchSkill enables it once the delay
                    // expires.
                    hitter.mUnit.SetSkillActive(Monster_10340502.ActiveSkillID_2, false, false);
                }
            }
            return damage;
        }

        protected override void OnDispose(XmdsVirtual owner)
        {
            owner.UnRegistOnHitDamage(this.mUUID_1);
            this.mOwner = null;
        }

        private bool OnTryLaunchSkillEventHandle(ref InstanceUnit.SkillState skill, XmdsVirtual launcher, ref InstanceUnit.LaunchSkillParam param)
        {
            // This HP gate applies to both extra skills. Returning false refuses the launch: with
            // MaxHP 10000 and a threshold of 3000, a cast at 3000 HP or more is blocked.
            if (skill.ID == Monster_10340502.ActiveSkillID_1 || skill.ID == Monster_10340502.ActiveSkillID_2)
            {
                int num =
                    (int)(launcher.mUnit.MaxHP *
                          ((Monster_10340502.Condition_1 * 1f) / XmdsDamageCalculator.PERER));
                if (!(launcher.mUnit.CurrentHP < num))
                {
                    return false;
                }
            }
            // Only the first skill drives the timer. A second cast while counting returns false.
            if (skill.ID == Monster_10340502.ActiveSkillID_1)
            {
                if (!this.mStartCountTime)
                {
                    if (this.mBuffTimer == null)
                    {
                        this.mBuffTimer = new TimeExpire<int>(Monster_10340502.CountTime);
                    }
                    else
                    {
                        this.mBuffTimer.Reset(Monster_10340502.CountTime);
                    }
                    this.mStartCountTime = true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        protected override void OnUpdate(int intervalMS)
        {
            if (this.mBuffTimer != null && this.mStartCountTime)
            {
                if (this.mBuffTimer.Update(intervalMS))
                {
                    // The flag is cleared before launching, so each expiry fires the second skill
                    // only once.
                    this.mStartCountTime = false;
                    this.mBuffTimer.Reset();
                    this.LaunchSkill();
                }
            }
            base.OnUpdate(intervalMS);
        }

        private void LaunchSkill()
        {
            if (this.mOwner != null)
            {
                // The second skill is enabled and its cooldown cleared before the launch call,
                // which uses default launch parameters.
                this.mOwner.mUnit.SetSkillActive(Monster_10340502.ActiveSkillID_2, true, false);
                this.mOwner.mUnit.ClearSkillCD(Monster_10340502.ActiveSkillID_2);
                this.mOwner.mUnit.launchSkill(Monster_10340502.ActiveSkillID_2, default(InstanceUnit.LaunchSkillParam));
            }
        }
    }
}
