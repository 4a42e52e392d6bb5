/*
 * Exercises function events and the spell cache against the loaded data. Event 10000 is checked
 * for an instant heal followed by a heal-over-time buff. Event 10003 is checked for the view group
 * it builds and then tears down. The spell cache is checked for lookup by XmdsSpellID and by card
 * spell ID.
 */
using System.Collections.Generic;
using CommonAI.Zone.Instance;
using SydeTix.Plugin.FunctionEvent;
using SydeTix.Plugin.Interface;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using Xunit;

namespace SydeTix.Tests
{
    public class EventAndSpellTests
    {
        [Fact]
        public void Event_10000_HealsAtOnceAndThenOverTime()
        {
            var (zone, player, monster) = Host.Units();
            player.mUnit.CurrentHP = 1000;

            XmdsBattleSkill.GetFunctionEvent(10000).TriggerEvent(player, null);

            // With a max HP of 5000, 5000 * 500 / 10000 gives an instant 250, which takes HP from
            // 1000 to 1250.
            Assert.Equal(1000 + 5000 * 500 / 10000, player.mUnit.CurrentHP);
            Assert.NotNull(player.mUnit.GetBuffByID(1020));
            zone.Update(5000);
            // The 5000 ms update is expected to apply five ticks of 5000 * 100 / 10000 = 50, which
            // reaches 1500, and buff 1020 has expired afterwards.
            Assert.Equal(1250 + 5 * (5000 * 100 / 10000), player.mUnit.CurrentHP);
            Assert.Null(player.mUnit.GetBuffByID(1020));
        }

        [Fact]
        public void Event_10003_PutsThePlayerAndItsUnitsInAViewGroupThatEndsWhenTheyAreKilled()
        {
            var (zone, player, monster) = Host.Units();
            var evt = XmdsBattleSkill.GetFunctionEvent(10003);
            var data = (XmdsBattleFunctionEventAOI_10003.ParamsData)evt.CreateParams();
            // The one spawned unit uses the value 2, the same as killForce, and the count
            // assertion below looks at units with that value.
            data.killForce = 2;
            data.deadExit = true;
            data.units = new List<XmdsBattleFunctionEventAOI_10003.ParamsData.UnitCreateInfo>
            {
                new XmdsBattleFunctionEventAOI_10003.ParamsData.UnitCreateInfo { id = 500030, force = 2, relativePos = true, x = 2 },
            };

            evt.TriggerEvent(player, data);

            var aoi = player.mUnit.AoiStatus;
            Assert.NotNull(aoi);
            Assert.Equal(1, aoi.GetUnitCountByForce(2));
            // With deadExit set, killing a unit of the group is expected to clear the player's
            // AoiStatus.
            aoi.Units[1].kill();
            Assert.Null(player.mUnit.AoiStatus);
        }

        [Fact]
        public void SpellCache_FindsASpellByItsXmdsSpellID_AndACardSpellEvenWhenNoTemplateListsIt()
        {
            Host.Load();
            var spell = ComSpellTemplate.Instance().GetSpellByID(ComSpellTemplate.XmdsSpellID.TIANSHU_1);
            Assert.Equal((int)ComSpellTemplate.XmdsSpellID.TIANSHU_1, spell.SpellID);
            // SPELLLIMIT is expected to yield no spell, while GetCardSpell still returns a spell
            // for 4242.
            Assert.Null(ComSpellTemplate.Instance().GetSpellByID(ComSpellTemplate.XmdsSpellID.SPELLLIMIT));
            Assert.Equal(91301, ComSpellTemplate.Instance().GetCardSpell(91301).SpellID);
            Assert.Equal(4242, ComSpellTemplate.Instance().GetCardSpell(4242).SpellID);
        }
    }
}
