/*
 * Launches monster skills at the player and checks their effects: summons that guard the caster
 * and expire, a plain hit, a self speed buff, and a revive that needs a dead ally. Each test
 * learns one skill on the monster from Host.Units and launches it at the player.
 */
using System.Linq;
using XmdsCommonServer.Plugin.Units;
using Xunit;

namespace SydeTix.Tests
{
    public class MonsterSkillTests
    {
        [Fact]
        public void Monster_1703002_SummonsUnitsThatGuardItAndDieWhenTheirTimeIsUp()
        {
            var (zone, player, monster) = Host.Units();
            monster.LearnSkill(1703002, 2);

            Assert.True(monster.LaunchSkill(1703002, player));

            // Summons are found by type among the zone's units, and their number must match the
            // monster's own summon count.
            var summons = zone.Units.OfType<XmdsInstanceSummonUnit>().ToList();
            Assert.NotEmpty(summons);
            Assert.All(summons, s => Assert.Same(monster.mUnit, s.GuardTarget));
            Assert.Equal(summons.Count, monster.GetSummonUnitListCount());
            // A 60000 ms update is expected to run past the lifetime of every summon.
            zone.Update(60000);
            Assert.All(summons, s => Assert.True(s.IsDead));
        }

        [Fact]
        public void Monster_10420201_OfTheTaltadorFiles_HitsThePlayer()
        {
            var (zone, player, monster) = Host.Units();
            monster.LearnSkill(10420201, 2);

            Assert.True(monster.LaunchSkill(10420201, player));

            Assert.True(player.mUnit.CurrentHP < player.mUnit.MaxHP);
        }

        [Fact]
        public void Monster_6050602_SpeedsItselfUpOnItsSecondSegment()
        {
            var (zone, player, monster) = Host.Units();
            monster.LearnSkill(6050602, 1);

            Assert.True(monster.LaunchSkill(6050602, player));

            Assert.NotNull(monster.mUnit.GetBuffByID(1210));
        }

        [Fact]
        public void Monster_10090202_LaunchesOnlyWithADeadAllyBesideItAndBringsItBack()
        {
            var (zone, player, monster) = Host.Units();
            var ally = zone.AddUnit("Ally", 2, 10, 8000, 1000, true);
            monster.LearnSkill(10090202, 1);
            // The ally is added with the monster's value 2 and is still alive, so the skill
            // refuses to launch until the ally is killed.
            Assert.False(monster.LaunchSkill(10090202, player));

            ally.kill();
            Assert.True(monster.LaunchSkill(10090202, player));

            Assert.False(ally.IsDead);
        }
    }
}
