/*
 * Gives the owner a one-time defensive reaction when a hit is about to push its HP below a share
 * of MaxHP. OnInit configures the buff pack: when the pack has at least two buffs, the first
 * becomes a percentage INVINCIBLE_PROTECTION change and the second a percentage CRIT_ELITE_RANGE
 * change. OnInit then registers the template with lifetime Buff_Time and hooks the on-hit-damage
 * event. When the threshold is crossed, the owner receives the buff and casts the spell that has
 * this skill's ID on itself. The incoming damage is never changed.
 */
namespace SydeTix.Plugin.PassiveSkills.Monster
{
    using System.Collections.Generic;
    using CommonAI.Zone.Formula;
    using CommonAI.Zone.Instance;
    using CommonLang.Vector;
    using CommonAI.Zone;
    using XmdsCommon.Plugin;
    using XmdsCommonServer.Plugin;
    using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
    using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
    using SydeTix.Plugin.Buffs;
    using SydeTix.Plugin.Skills;

    public class Monster_10330403_Passive : XmdsPassiveSkillBase
    {
        public static int ID = 10330403;

        public static int Buff_Time = 30000;

        public static int Buff_ID = 10330403;

        public static int Buff_Value_1 = 1000;

        public static int Buff_Value_2 = 1000;

        public static int Condition_1 = 5000;

        /// <summary>
        /// Set once the reaction fires. Nothing in this class resets it.
        /// </summary>
        private bool HasDone = false;

        private int mUUID = 0;

        public override int SkillID
        {
            get { return Monster_10330403_Passive.ID; }
        }

        protected override void OnInit(GameSkill skillInfo, XmdsVirtual owner)
        {
            XmdsBuffPack xmdsBuffPack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            List<XmdsBuffBase> xmdsBuffList = xmdsBuffPack.GetXmdsBuffList();
            // With fewer than two buffs in the pack the property changes are skipped, but the
            // template is still registered.
            if (xmdsBuffList.Count >= 2)
            {
                XmdsBuff_PropChange xmdsBuff_PropChange = (XmdsBuff_PropChange)xmdsBuffList[0];
                xmdsBuff_PropChange.CurentChangeType = AttackJobType.INVINCIBLE_PROTECTION;
                xmdsBuff_PropChange.CurrentValue = Buff_Value_1;
                xmdsBuff_PropChange.IsPercent = true;
                xmdsBuff_PropChange = (XmdsBuff_PropChange)xmdsBuffList[1];
                xmdsBuff_PropChange.CurentChangeType = AttackJobType.CRIT_ELITE_RANGE;
                xmdsBuff_PropChange.CurrentValue = Buff_Value_2;
                xmdsBuff_PropChange.IsPercent = true;
            }
            BuffTemplate mBuffTemplate = xmdsBuffPack.mBuffTemplate;
            mBuffTemplate.IsHarmful = false;
            mBuffTemplate.LifeTimeMS = Buff_Time;
            owner.RegistSendBuff(mBuffTemplate);
            xmdsBuffPack.BindTemplateAndDispose();
            this.mUUID = owner.RegistOnHitDamage(this.OnHandleOnHitDamage, skillInfo);
        }

        private float OnHandleOnHitDamage(float damage, XmdsVirtual hitter, XmdsVirtual attacker, AttackSource source, GameSkill sk, ref XmdsVirtual.AtkResult result)
        {
            if (!this.HasDone)
            {
                // The threshold is MaxHP scaled by Condition_1 / PERER and truncated to int. With
                // MaxHP 8000 and a ratio of 0.5 it is 4000.
                int num =
                    (int)(hitter.mUnit.MaxHP * ((Condition_1 * 1f) / XmdsDamageCalculator.PERER));
                // The test uses predicted HP and a strict comparison. From CurrentHP 5000, a hit
                // of 1500 leaves 3500, which is below 4000, so it triggers. A result exactly at
                // 4000 does not.
                if (hitter.mUnit.CurrentHP - damage < num)
                {
                    this.HasDone = true;
                    hitter.mUnit.AddBuff(Monster_10330403_Passive.Buff_ID, hitter.mUnit);
                    LaunchSpell launchSpell = new LaunchSpell();
                    // The spell ID is the skill ID itself.
                    launchSpell.SpellID = this.SkillID;
                    // The spell is cast at the owner's own position, with the owner as target.
                    hitter.mUnit.Parent.unitLaunchSpell(hitter.mUnit, launchSpell, hitter.mUnit.X, hitter.mUnit.Y, hitter.mUnit.ID, null);
                }
            }
            return damage;
        }

        protected override void OnDispose(XmdsVirtual owner)
        {
            owner.UnRegistOnHitDamage(this.mUUID);
        }
    }
}
