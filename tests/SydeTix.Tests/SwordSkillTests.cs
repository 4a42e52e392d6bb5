using System.Collections.Generic;
using CommonAI.Zone;
using XmdsCommonServer.Plugin;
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

        [Fact]
        public void Sword_101040_GivesItsCasterStrengthOnItsSecondSegmentUntilTheLaunchEnds()
        {
            var (zone, player, monster) = Host.Units();
            var added = new List<int>();
            player.RegistTryAddBuffEvent((ref BuffTemplate t, XmdsVirtual a, XmdsVirtual h) => { added.Add(t.ID); return true; });
            player.LearnSkill(101040, 3);

            Assert.True(player.LaunchSkill(101040, monster));

            Assert.Contains(101030, added);
            Assert.Null(player.mUnit.GetBuffByID(101030));
        }
    }
}
