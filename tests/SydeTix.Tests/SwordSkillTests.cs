using Xunit;

namespace SydeTix.Tests
{
    public class SwordSkillTests
    {
        [Fact]
        public void Sword_100020_HitsAndStunsItsTarget()
        {
            var (zone, player, monster) = Host.Units();
            player.LearnSkill(100020, 3);

            Assert.True(player.LaunchSkill(100020, monster));

            Assert.True(monster.mUnit.CurrentHP < monster.mUnit.MaxHP);
            Assert.NotNull(monster.mUnit.GetBuffByID(1080));
            Assert.True(monster.mUnit.IsControlled);
            zone.Update(3000);
            Assert.Null(monster.mUnit.GetBuffByID(1080));
        }
    }
}
