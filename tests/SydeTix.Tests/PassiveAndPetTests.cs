/*
 * Tests a pet skill hit and the 501060 passive that saves its owner from a lethal hit. The save
 * tests use LethalHit to drop the player to 1 HP and retry the monster's default attack until one
 * lands. They then bracket the passive's cooldown with a 1000 ms update and a 3000 ms update.
 */
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using Xunit;

namespace SydeTix.Tests
{
    public class PassiveAndPetTests
    {
        [Fact]
        public void Pet_101501_HitsTheMonster()
        {
            var (zone, player, monster) = Host.Units();
            player.LearnSkill(101501, 2);
            Assert.True(player.LaunchSkill(101501, monster));
            Assert.True(monster.mUnit.CurrentHP < monster.mUnit.MaxHP);
        }

        /// <summary>The monster's normal attack hits the player at 1 HP until one lands (misses happen).</summary>
        private static void LethalHit(XmdsVirtual monster, XmdsVirtual player)
        {
            player.mUnit.CurrentHP = 1;
            // Stops after 20 tries, or as soon as HP leaves 1, whether the player died or was
            // saved.
            for (int i = 0; i < 20 && player.mUnit.CurrentHP == 1; i++)
            {
                // Setting CDPassMS this high before each try keeps the cooldown of the previous
                // try from refusing the launch.
                monster.mUnit.getSkillState(XmdsBattleSkill.DefaultSkillScriptID).CDPassMS = int.MaxValue / 2;
                monster.LaunchSkill(XmdsBattleSkill.DefaultSkillScriptID, player);
            }
        }

        [Fact]
        public void Priest_501060_SavesItsOwnerFromALethalHit_ButNotAgainWithinItsCooldown()
        {
            var (zone, player, monster) = Host.Units();
            player.LearnPassiveSkill(501060, 2);
            monster.LearnSkill(XmdsBattleSkill.DefaultSkillScriptID, 1);

            LethalHit(monster, player);
            // HP above 1 after the lethal hit, together with buff 501060 on the player, shows that
            // the save fired.
            Assert.True(player.mUnit.CurrentHP > 1);
            Assert.NotNull(player.mUnit.GetBuffByID(501060));

            zone.Update(1000);
            LethalHit(monster, player);
            Assert.True(player.mUnit.IsDead);
        }

        [Fact]
        public void Priest_501060_SavesAgainOnceTheClockPassesItsCooldown()
        {
            var (zone, player, monster) = Host.Units();
            player.LearnPassiveSkill(501060, 2);
            monster.LearnSkill(XmdsBattleSkill.DefaultSkillScriptID, 1);

            LethalHit(monster, player);
            zone.Update(3000);
            LethalHit(monster, player);

            Assert.True(player.mUnit.CurrentHP > 1);
        }
    }
}
