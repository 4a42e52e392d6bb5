/*
 * Tests that cast skills through the registry on a small test host. Each test gets a zone, a
 * player and a monster from Host.Units and has the player learn a skill at a level. It then
 * launches the skill at the monster and checks HP, MP or buffs afterwards. zone.Update moves the
 * clock forward in milliseconds, so tick damage, cooldowns and timed buffs can be observed between
 * launches.
 */
using System.Collections.Generic;
using Xunit;

namespace SydeTix.Tests
{
    /// <summary>One skill of each class, cast through the registry as the server does.</summary>
    public class SkillClassTests
    {
        /// <summary>
        /// Returns the HP the monster lost from a single launch. Every call passes the same seed,
        /// so in a comparison between two calls only the skill level differs.
        /// </summary>
        private static int DamageAt(int skillID, int level)
        {
            var (zone, player, monster) = Host.Units(seed: 7);
            player.LearnSkill(skillID, level);
            player.LaunchSkill(skillID, monster);
            return monster.mUnit.MaxHP - monster.mUnit.CurrentHP;
        }

        [Fact]
        public void Hunter_400020_HitsHarderAtAHigherLevel()
        {
            int low = DamageAt(400020, 1);
            Assert.True(low > 0);
            Assert.True(DamageAt(400020, 5) > low);
        }

        [Fact]
        public void Magic_300010_HitsAndBurnsOnEveryTick()
        {
            var (zone, player, monster) = Host.Units();
            player.LearnSkill(300010, 2);
            player.LaunchSkill(300010, monster);
            int afterHit = monster.mUnit.CurrentHP;
            Assert.True(afterHit < monster.mUnit.MaxHP);
            Assert.NotNull(monster.mUnit.GetBuffByID(300010));

            // Moves the clock forward 1000 ms. HP must now fall below the value after the hit, so
            // the buff did its own damage on a tick, apart from the first hit.
            zone.Update(1000);
            Assert.True(monster.mUnit.CurrentHP < afterHit);
        }

        [Fact]
        public void Priest_502020_HealsTheMostWoundedAllyNotTheEnemyItIsCastAt()
        {
            var (zone, player, monster) = Host.Units();
            var ally = zone.AddUnit("Ally", 1, 10, 5000, 1000);
            // The ally is left at 1000 HP and the monster at 4000, which makes the ally the more
            // wounded unit. The skill is cast at the monster, yet the monster's HP must stay at
            // 4000.
            ally.CurrentHP = 1000;
            monster.mUnit.CurrentHP = 4000;
            player.LearnSkill(502020, 2);
            player.LaunchSkill(502020, monster);
            Assert.True(ally.CurrentHP > 1000);
            Assert.Equal(4000, monster.mUnit.CurrentHP);
        }

        [Fact]
        public void Assassin_200010_StacksComboPointsUpToTheMaxOverlay()
        {
            var (zone, player, monster) = Host.Units();
            player.LearnSkill(200010, 1);
            for (int i = 0; i < 4; i++)
            {
                // Setting the passed cooldown time to a large value lets all four launches in the
                // loop go through without advancing the zone clock.
                player.mUnit.getSkillState(200010).CDPassMS = int.MaxValue / 2;
                player.LaunchSkill(200010, monster);
            }
            var combo = player.mUnit.GetBuffByID(200010);
            Assert.NotNull(combo);
            // After four launches the stack is expected to sit at one below MaxOverlay.
            Assert.Equal(combo.Data.MaxOverlay - 1, combo.OverlayLevel);
        }

        [Fact]
        public void Assassin_202030_StunsAHitAtItsTableRate()
        {
            var (zone, player, monster) = Host.Units();
            player.LearnSkill(202030, 1);

            var stunnedOnHit = new List<bool>();
            for (int i = 0; i < 10; i++)
            {
                int hp = monster.mUnit.CurrentHP;
                Assert.True(player.LaunchSkill(202030, monster));
                // A stun is recorded only for launches that actually lowered HP, so launches that
                // did no damage don't count as stun misses.
                if (monster.mUnit.CurrentHP < hp) stunnedOnHit.Add(monster.mUnit.GetBuffByID(202030) != null);
                // Waits 3000 ms between launches, so each later launch must pass its launch check
                // again.
                zone.Update(3000);
            }

            // XSDK_Probably is 50%: some hits stun, some don't.
            Assert.Contains(true, stunnedOnHit);
            Assert.Contains(false, stunnedOnHit);
        }

        [Fact]
        public void Alchemist_9002_LaunchesAndCostsMP()
        {
            var (zone, player, monster) = Host.Units();
            player.LearnSkill(9002, 1);
            Assert.True(player.LaunchSkill(9002, monster));
            Assert.True(player.mUnit.CurrentMP < player.mUnit.MaxMP);
        }
    }

    /// <summary>
    /// Checks the gate in front of a launch: MP cost, refusal when MP is short, and cooldown.
    /// </summary>
    public class LaunchCheckTests
    {
        [Fact]
        public void TooLittleMP_RefusesTheLaunch_AndLeavesMPAsItWas()
        {
            var (zone, player, monster) = Host.Units();
            player.LearnSkill(100020, 1);
            // 10 MP is below the cost of this skill at level 1.
            player.mUnit.CurrentMP = 10;
            var ss = player.mUnit.getSkillState(100020);

            // The launch test and the launch itself must both refuse.
            Assert.False(ss.Script.SkillAutoLaunchTest(ss, player));
            Assert.False(player.LaunchSkill(100020, monster));
            // A refused launch spends no MP and leaves the monster at full HP.
            Assert.Equal(10, player.mUnit.CurrentMP);
            Assert.Equal(monster.mUnit.MaxHP, monster.mUnit.CurrentHP);
        }

        [Fact]
        public void ALaunchCostsTheMPOfTheSkillTable()
        {
            var (zone, player, monster) = Host.Units();
            player.LearnSkill(100020, 2);
            var ss = player.mUnit.getSkillState(100020);
            Assert.True(ss.Script.SkillAutoLaunchTest(ss, player));

            player.LaunchSkill(100020, monster);

            // DamageCost 100 (1% of max MP 1000) plus DamageCostModify 30 at level 2
            Assert.Equal(1000 - 10 - 30, player.mUnit.CurrentMP);
        }

        [Fact]
        public void ASkillOnCooldownIsRefusedUntilTheClockPassesIt()
        {
            var (zone, player, monster) = Host.Units();
            player.LearnSkill(100020, 1);
            Assert.True(player.LaunchSkill(100020, monster));
            // An immediate second launch falls inside the cooldown. After 3000 ms the same skill
            // launches again.
            Assert.False(player.LaunchSkill(100020, monster));
            zone.Update(3000);
            Assert.True(player.LaunchSkill(100020, monster));
        }
    }
}
