/*
 * Checks the boss card skill end to end: learning it registers two buffs on the monster, and
 * triggering the skill's script directly with attack card data damages the player and leaves buff
 * 1999900 on it.
 */
using CommonAI.Zone.Formula;
using SydeTix.Plugin.CardSkill;
using XmdsCommon.JSGModule.Interface;
using XmdsCommon.Plugin;
using Xunit;

namespace SydeTix.Tests
{
    public class CardSkillTests
    {
        [Fact]
        public void CardSkill_Boss_RegistersItsBuffs_AndTwoAttackCardsLaunchItsSpellOnThePlayer()
        {
            var (zone, player, monster) = Host.Units();
            monster.LearnSkill(XmdsComSrvData.BOSS_CARD_SKILLID, 1);
            Assert.NotNull(monster.GetRegistBuff(1999900));
            Assert.NotNull(monster.GetRegistBuff(1999901));

            // The learned skill's script is cast to IJSGCardSkill so that TriggerCardSkill can be
            // called without a normal launch.
            var card = (IJSGCardSkill)monster.mUnit.getSkillState(XmdsComSrvData.BOSS_CARD_SKILLID).Script;
            card.TriggerCardSkill(monster, player, new AttackSource(),
                new CardSkillData { skillId = XmdsComSrvData.BOSS_CARD_SKILLID, type = CardType.attack }, 2);

            Assert.True(player.mUnit.CurrentHP < player.mUnit.MaxHP);
            Assert.NotNull(player.mUnit.GetBuffByID(1999900));
        }
    }
}
