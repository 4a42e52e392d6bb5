/*
 * Checks two sword skills. 100020 stuns with buff 1080 on some hits but not on all of them, and
 * 101040 gives its caster buff 101030 only while the launch runs.
 */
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

            var stunnedOnHit = new List<bool>();
            // Each of ten rounds launches the skill and records whether a landed hit stunned. It
            // then advances 3000 ms so that both the cooldown and the stun end before the next
            // round.
            for (int i = 0; i < 10; i++)
            {
                int hp = monster.mUnit.CurrentHP;
                Assert.True(player.LaunchSkill(100020, monster));
                bool stunned = monster.mUnit.GetBuffByID(1080) != null;
                Assert.Equal(stunned, monster.mUnit.IsControlled);
                // Only rounds where HP dropped are counted, so misses do not affect the stun rate.
                if (monster.mUnit.CurrentHP < hp) stunnedOnHit.Add(stunned);
                zone.Update(3000);
                Assert.Null(monster.mUnit.GetBuffByID(1080));
            }

            // A hit stuns at the skill table's buff rate (Tag10, 50%), not every time.
            Assert.Contains(true, stunnedOnHit);
            Assert.Contains(false, stunnedOnHit);
        }

        [Fact]
        public void Sword_101040_GivesItsCasterStrengthOnItsSecondSegmentUntilTheLaunchEnds()
        {
            var (zone, player, monster) = Host.Units();
            var added = new List<int>();
            // The hook records the ID of every buff template offered to the player and returns
            // true.
            player.RegistTryAddBuffEvent((ref BuffTemplate t, XmdsVirtual a, XmdsVirtual h) => { added.Add(t.ID); return true; });
            player.LearnSkill(101040, 3);

            Assert.True(player.LaunchSkill(101040, monster));

            Assert.Contains(101030, added);
            // Buff 101030 was offered during the launch but is gone once LaunchSkill returns.
            Assert.Null(player.mUnit.GetBuffByID(101030));
        }
    }
}
