/*
 * Tests the buff factory and several buff kinds on a shared host. Template registers a new buff
 * template under a unique id with the given abilities, and Prepare goes through the factory pack
 * the way a script would, binds it and registers the template on the sender. It then returns the
 * sender's registered buff so a test can set its values before mUnit.AddBuff puts it on a unit.
 * Each test then advances zone.Update, or calls DispatchHitEvents, and checks HP, SP, a property
 * or the damage that is left.
 */
using System;
using System.Collections.Generic;
using CommonAI.Zone;
using SydeTix.Plugin.Buffs;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using Xunit;
using Ability = XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffAbility;

namespace SydeTix.Tests
{
    public class BuffTests
    {
        /// <summary>
        /// Starting id for the templates made here; it only grows, under a lock, so tests that
        /// xUnit runs in parallel never register the same id twice.
        /// </summary>
        private static int sNextID = 990000;

        /// <summary>
        /// Host.Load runs before each registration. The properties get one ability node per
        /// argument. The fixed HitIntervalMS of 1000 is what the tick tests count on: Burn and
        /// AddHP each expect one tick per 1000 ms of zone time.
        /// </summary>
        private static int Template(int lifeTimeMS, params Ability[] abilities)
        {
            Host.Load();
            var prop = new XmdsBuffProperties();
            foreach (var a in abilities) prop.BuffAbilityList.Add(new XmdsBuffProperties.XmdsBuffAbilityNode { ability = a });
            int id;
            lock (typeof(BuffTests)) id = ++sNextID;
            XmdsBattleSkill.RegistBuffTemplate(new BuffTemplate { ID = id, LifeTimeMS = lifeTimeMS, HitIntervalMS = 1000, Properties = prop });
            return id;
        }

        /// <summary>The script way: a pack from the factory, its buff set up, bound and registered on the sender.</summary>
        private static T Prepare<T>(XmdsVirtual sender, int buffID, Ability ability) where T : XmdsBuffBase
        {
            // The cast to T throws if the factory built another class for the ability. The object
            // returned at the end is the one the sender holds after RegistSendBuff, and it is the
            // one the tests change (ChangeValue, AbsorbDamageSum and so on).
            var pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(buffID);
            var buff = (T)pack.GetXmdsBuff(ability);
            var template = pack.mBuffTemplate;
            // The template is read from the pack before binding, because it is registered on the
            // sender just after.
            pack.BindTemplateAndDispose();
            sender.RegistSendBuff(template);
            return (T)sender.GetRegisBuffVirtual(buffID, 0);
        }

        /// <summary>
        /// Pairs each ability with the buff class the factory must build for it; BUFF_STATE maps to
        /// the plain XmdsBuffBase.
        /// </summary>
        public static IEnumerable<object[]> FactoryCases()
        {
            yield return new object[] { Ability.BUFF_STATE, typeof(XmdsBuffBase) };
            yield return new object[] { Ability.BUFF_ABILITY_Burn, typeof(XmdsBuff_Burn) };
            yield return new object[] { Ability.BUFF_ABILITY_ChangeMoveSpeed, typeof(XmdsBuff_MoveSpeedChange) };
            yield return new object[] { Ability.BUFF_ABILITY_Stun, typeof(XmdsBuff_Stun) };
            yield return new object[] { Ability.BUFF_ABILITY_PropertyChanger, typeof(XmdsBuff_PropChange) };
            yield return new object[] { Ability.BUFF_ABILITY_AddHP, typeof(XmdsBuff_AddHP) };
            yield return new object[] { Ability.BUFF_ABILITY_Frozen, typeof(XmdsBuff_Frozen) };
            yield return new object[] { Ability.BUFF_ABILITY_SpeedUpAndIngoreCtr, typeof(XmdsBuff_SpeedUpAndIngoreCtr) };
            yield return new object[] { Ability.BUFF_ABILITY_Fridge, typeof(Xmds_Fridge) };
            yield return new object[] { Ability.BUFF_ABILITY_Stealth, typeof(XmdsBuff_Stealth) };
            yield return new object[] { Ability.BUFF_ABILITY_Bleed, typeof(XmdsBuff_Bleed) };
            yield return new object[] { Ability.BUFF_ABILITY_IngoreCtrl, typeof(XmdsBuff_IngoreCtrl) };
            yield return new object[] { Ability.BUFF_ABILITY_Sap, typeof(XmdsBuff_Sap) };
            yield return new object[] { Ability.BUFF_ABILITY_AbsorbDamage, typeof(XmdsBuff_Shield_AbsorbDamage) };
            yield return new object[] { Ability.BUFF_ABILITY_ShadowState, typeof(XmdsBuff_ShadowState) };
            yield return new object[] { Ability.BUFF_ABILITY_Brand, typeof(XmdsBuff_Brand) };
            yield return new object[] { Ability.BUFF_ABILITY_Mocking, typeof(XmdsBuff_Mocking) };
            yield return new object[] { Ability.BUFF_ABILITY_HandleHitOther, typeof(XmdsBuff_Event_OnHitOther) };
            yield return new object[] { Ability.BUFF_ABILITY_HandleHitDamage, typeof(XmdsBuff_Event_OnHitDamage) };
            yield return new object[] { Ability.BUFF_ABILITY_ActiveSkill, typeof(XmdsBuff_ActiveSkill) };
            yield return new object[] { Ability.BUFF_ABILITY_ChangeSkillTotalTime, typeof(XmdsBuff_ChangeSkillTotalTime) };
            yield return new object[] { Ability.BUFF_ABILITY_Silent, typeof(XmdsBuff_Silent) };
            yield return new object[] { Ability.BUFF_ABILITY_Invincible, typeof(XmdsBuff_Invincible) };
            yield return new object[] { Ability.BUFF_ABILITY_Nothingness, typeof(XmdsBuff_Nothingness) };
            yield return new object[] { Ability.BUFF_ABILITY_LinkUnit, typeof(XmdsBuff_UnitLink) };
            yield return new object[] { Ability.BUFF_ABILITY_Selectable, typeof(XmdsBuff_Selectable) };
            yield return new object[] { Ability.BUFF_ABILITY_LimitingDamage, typeof(XmdsBuff_Shield_LimitingDamage) };
            yield return new object[] { Ability.BUFF_ABILITY_Fear, typeof(XmdsBuff_Fear) };
            yield return new object[] { Ability.BUFF_ABILITY_IronMaiden, typeof(XmdsBuff_Shield_IronMaiden) };
            yield return new object[] { Ability.BUFF_ABILITY_Mark, typeof(XmdsBuff_Mark) };
        }

        [Theory]
        [MemberData(nameof(FactoryCases))]
        public void FactoryBuildsTheClassOfEachAbility_AndThePackFindsItAgain(Ability ability, Type type)
        {
            // Each case gets its own 1000 ms template holding only that ability. XmdsBuffPackTest
            // must then report that the ability is in the pack.
            int id = Template(1000, ability);
            var pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(id);
            Assert.IsType(type, pack.GetXmdsBuff(ability));
            Assert.True(XmdsBuffFactory.GetInstance().XmdsBuffPackTest(id, ability));
        }

        [Fact]
        public void FactoryRefusesAnAbilityWithNoBuffClass_AndUnknownTemplatesGiveNoPack()
        {
            int id = Template(1000, Ability.XBA_REALDAMAGE);
            // Assert.Throws in xUnit needs the exact type, so the factory must throw
            // System.Exception itself and not a subclass when an ability has no buff class.
            Assert.Throws<Exception>(() => XmdsBuffFactory.GetInstance().GetXmdsBuffPack(id));
            // A template id that was never registered gives null, not an exception.
            Assert.Null(XmdsBuffFactory.GetInstance().GetXmdsBuffPack(-5));
            // A pack built from a Stun-only template must not report Burn.
            Assert.False(XmdsBuffFactory.GetInstance().XmdsBuffPackTest(Template(1000, Ability.BUFF_ABILITY_Stun), Ability.BUFF_ABILITY_Burn));
        }

        [Fact]
        public void Burn_HurtsOnEveryTickUntilItEnds()
        {
            var (zone, player, monster) = Host.Units();
            int id = Template(3000, Ability.BUFF_ABILITY_Burn);
            Prepare<XmdsBuff_Burn>(player, id, Ability.BUFF_ABILITY_Burn).ChangeValue = 100;

            monster.mUnit.AddBuff(id, player.mUnit);
            Assert.Equal(8000, monster.mUnit.CurrentHP); // FirstTimeEnable is off: no hit at once
            // One second gives one tick of 100: 8000 - 100 = 7900.
            zone.Update(1000);
            Assert.Equal(7900, monster.mUnit.CurrentHP);
            // Only 2000 ms of the 3000 ms life remain, so just two more ticks land (7900 - 200 =
            // 7700) and the buff is then removed, even though 5000 ms pass.
            zone.Update(5000);
            Assert.Equal(7700, monster.mUnit.CurrentHP);
            Assert.Null(monster.mUnit.GetBuffByID(id));
        }

        [Fact]
        public void AddHP_HealsOnEveryTick()
        {
            var (zone, player, monster) = Host.Units();
            player.mUnit.CurrentHP = 1000;
            int id = Template(2000, Ability.BUFF_ABILITY_AddHP);
            Prepare<XmdsBuff_AddHP>(player, id, Ability.BUFF_ABILITY_AddHP).ChangeValue = 250;

            player.mUnit.AddBuff(id, player.mUnit);
            // Two ticks in 2000 ms: 1000 + 2 × 250 = 1500.
            zone.Update(2000);
            Assert.Equal(1500, player.mUnit.CurrentHP);
        }

        [Fact]
        public void AddHP_ForSender_HealsTheSenderNotTheUnitThatHoldsIt()
        {
            var (zone, player, monster) = Host.Units();
            player.mUnit.CurrentHP = monster.mUnit.CurrentHP = 1000;
            int id = Template(2000, Ability.BUFF_ABILITY_AddHP);
            var buff = Prepare<XmdsBuff_AddHP>(player, id, Ability.BUFF_ABILITY_AddHP);
            buff.ChangeValue = 250;
            buff.ForSender = true;

            // The monster holds the buff, but with ForSender set the heal goes to the player who
            // sent it: 1000 + 2 × 250 = 1500, and the monster stays at 1000.
            monster.mUnit.AddBuff(id, player.mUnit);
            zone.Update(2000);
            Assert.Equal(1500, player.mUnit.CurrentHP);
            Assert.Equal(1000, monster.mUnit.CurrentHP);
        }

        [Fact]
        public void Shield_AbsorbsHitsUntilUsedUp()
        {
            var (zone, player, monster) = Host.Units();
            int id = Template(10000, Ability.BUFF_ABILITY_AbsorbDamage);
            Prepare<XmdsBuff_Shield_AbsorbDamage>(player, id, Ability.BUFF_ABILITY_AbsorbDamage).AbsorbDamageSum = 50;
            monster.mUnit.AddBuff(id, player.mUnit);

            int damage = 80;
            var result = new XmdsVirtual.AtkResult();
            // Only the hit handlers run here, not TakeDamage, so the test checks the damage they
            // leave and not the HP. The shield takes 50 of the 80, leaving 30, and a shield that
            // is used up is removed.
            monster.DispatchHitEvents(ref damage, player, monster, new CommonAI.Zone.Formula.AttackSource(), ref result);

            Assert.Equal(30, damage);
            Assert.Null(monster.mUnit.GetBuffByID(id));
        }

        [Fact]
        public void LimitingDamageShield_SpendsTheDamageItTakes_UpToTheLimit()
        {
            var (zone, player, monster) = Host.Units();
            int id = Template(10000, Ability.BUFF_ABILITY_LimitingDamage);
            var shield = Prepare<XmdsBuff_Shield_LimitingDamage>(player, id, Ability.BUFF_ABILITY_LimitingDamage);
            shield.AbsorbDamageSum = 100;
            shield.LimitingDamage = 50;
            monster.mUnit.AddBuff(id, player.mUnit);

            // Both hits are fully absorbed. The first spends 20 of the shield; the 80 is capped at
            // the limit of 50. That spends 70 of 100, so 30 is left, and the assert reads it from
            // the monster's CurrentSP.
            foreach (int hit in new[] { 20, 80 })
            {
                int damage = hit;
                var result = new XmdsVirtual.AtkResult();
                monster.DispatchHitEvents(ref damage, player, monster, new CommonAI.Zone.Formula.AttackSource(), ref result);
                Assert.Equal(0, damage);
            }

            Assert.Equal(30, monster.mUnit.CurrentSP);
        }

        [Fact]
        public void PropChange_ChangesThePropertyWhileItLasts()
        {
            var (zone, player, monster) = Host.Units();
            int id = Template(1000, Ability.BUFF_ABILITY_PropertyChanger);
            var buff = Prepare<XmdsBuff_PropChange>(player, id, Ability.BUFF_ABILITY_PropertyChanger);
            buff.CurentChangeType = (int)XmdsVirtual.UnitAttributeType.Defence;
            buff.CurrentValue = 30;
            // The defence before the buff, so the test can check both the +30 and the return to it
            // once the 1000 ms life ends.
            int def = monster.MirrorProp.Def;

            monster.mUnit.AddBuff(id, player.mUnit);
            Assert.Equal(def + 30, monster.MirrorProp.Def);
            zone.Update(1000);
            Assert.Equal(def, monster.MirrorProp.Def);
        }

        [Fact]
        public void IgnoreControl_KeepsStunsOff()
        {
            var (zone, player, monster) = Host.Units();
            int guard = Template(5000, Ability.BUFF_ABILITY_IngoreCtrl);
            int stun = Template(5000, Ability.BUFF_ABILITY_Stun);
            Prepare<XmdsBuff_IngoreCtrl>(player, guard, Ability.BUFF_ABILITY_IngoreCtrl);
            Prepare<XmdsBuff_Stun>(player, stun, Ability.BUFF_ABILITY_Stun);

            // Order matters: the ignore-control buff must already be on the monster when the stun
            // arrives. The stun is then refused, so it is never held and the unit never counts as
            // controlled.
            monster.mUnit.AddBuff(guard, player.mUnit);
            monster.mUnit.AddBuff(stun, player.mUnit);

            Assert.Null(monster.mUnit.GetBuffByID(stun));
            Assert.False(monster.mUnit.IsControlled);
        }
    }
}
