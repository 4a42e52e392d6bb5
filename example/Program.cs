// The example host: does the server's part (reads data/, has the stand-in register the scripts,
// makes a player and a monster) and runs what the command line names.
using System;
using System.IO;
using CommonAI.Zone.Instance;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

public static class Program
{
    private const int StepMS = 500;

    public static int Main(string[] args)
    {
        string data = FindData();
        InstanceZone.Trace = Console.WriteLine;
        XmdsBattleSkill.LoadData(data);
        XmdsBattleSkill.LoadScripts(typeof(SydeTix.Plugin.Skills.XmdsSkillBase).Assembly);
        Console.WriteLine("loaded {0} active skills, {1} passive skills, {2} function events; {3} init failures",
            XmdsBattleSkill.SkillCount, XmdsBattleSkill.PassiveCount, XmdsBattleSkill.EventCount, XmdsBattleSkill.Failures.Count);
        foreach (var f in XmdsBattleSkill.Failures)
        {
            Console.WriteLine("  failed: " + f);
        }
        if (args.Length == 0)
        {
            return XmdsBattleSkill.Failures.Count == 0 ? 0 : 1;
        }

        bool isEvent = args[0] == "event", byMonster = args[0] == "monster";
        int n = isEvent || byMonster ? 1 : 0;
        if (args.Length <= n)
        {
            Console.WriteLine("usage: example [monster] <skillId> [level] [casts] [mp] [targetHP] | example event <eventId>");
            return 1;
        }
        int id = int.Parse(args[n]);
        if (isEvent ? XmdsBattleSkill.GetFunctionEvent(id) == null : !XmdsBattleSkill.IsPassiveSkill(id) && XmdsBattleSkill.CreateSkill(id) == null)
        {
            Console.WriteLine(isEvent ? "no function event {0}" : "no skill or passive skill {0}", id);
            return 1;
        }

        var zone = new InstanceZone(1);
        var player = zone.AddUnit("Player", 1, 10, 5000, 1000).Virtual;
        var monster = zone.AddUnit("Monster", 2, 10, 8000, 1000, true).Virtual;

        if (isEvent)
        {
            // "event <eventId>": a scene triggers the event on the player
            var evt = XmdsBattleSkill.GetFunctionEvent(id);
            var eventData = evt.CreateParams();
            var aoi = eventData as SydeTix.Plugin.FunctionEvent.XmdsBattleFunctionEventAOI_10003.ParamsData;
            if (aoi != null)
            {
                // the scene's data for the AOI event: a training dummy of force 2 beside the player, killed to leave
                aoi.deadExit = true;
                aoi.killForce = 2;
                aoi.units = new System.Collections.Generic.List<SydeTix.Plugin.FunctionEvent.XmdsBattleFunctionEventAOI_10003.ParamsData.UnitCreateInfo>
                {
                    new SydeTix.Plugin.FunctionEvent.XmdsBattleFunctionEventAOI_10003.ParamsData.UnitCreateInfo { id = 500030, force = 2, relativePos = true, x = 2 },
                };
            }
            player.mUnit.CurrentHP = player.mUnit.MaxHP / 2;
            Print(player);
            evt.TriggerEvent(player, eventData);
            Run(zone, 10000);
            Print(player);
            return 0;
        }

        // "monster <skillId> ...": the monster casts on the player
        var caster = byMonster ? monster : player;
        var target = byMonster ? player : monster;
        int level = args.Length > n + 1 ? int.Parse(args[n + 1]) : 1;
        int casts = args.Length > n + 2 ? int.Parse(args[n + 2]) : 1;
        if (args.Length > n + 3)
        {
            caster.mUnit.CurrentMP = int.Parse(args[n + 3]);
        }
        // the target starts wounded, so that heals show
        target.mUnit.CurrentHP = target.mUnit.MaxHP * 3 / 4;
        if (args.Length > n + 4)
        {
            // 0: the target is dead
            target.mUnit.CurrentHP = int.Parse(args[n + 4]);
        }
        if (XmdsBattleSkill.IsPassiveSkill(id))
        {
            // a passive: the caster, nearly dead (so that passives that save it show), gets it,
            // then the two units trade normal attacks
            caster.mUnit.CurrentHP = 150;
            caster.LearnPassiveSkill(id, level);
            caster.LearnSkill(XmdsBattleSkill.DefaultSkillScriptID, 1);
            target.LearnSkill(XmdsBattleSkill.DefaultSkillScriptID, 1);
            for (int i = 0; i < casts; i++)
            {
                caster.LaunchSkill(XmdsBattleSkill.DefaultSkillScriptID, target);
                target.LaunchSkill(XmdsBattleSkill.DefaultSkillScriptID, caster);
                Run(zone, 1000);
            }
            Print(player);
            Print(monster);
            return 0;
        }
        caster.LearnSkill(id, level);
        var state = caster.mUnit.getSkillState(id);
        Console.WriteLine("auto-launch test: {0}", state.Script.SkillAutoLaunchTest(state, caster));
        for (int i = 0; i < casts; i++)
        {
            caster.LaunchSkill(id, target);
            // the clock runs past the cooldown before the next cast
            Run(zone, Math.Max(StepMS, state.Data.CoolDownMS));
        }
        var card = state.Script as XmdsCommon.JSGModule.Interface.IJSGCardSkill;
        if (card != null)
        {
            // a card skill: the card module plays two attack cards, which triggers it
            var cards = new SydeTix.Plugin.CardSkill.CardSkillData { skillId = id, type = XmdsCommon.JSGModule.Interface.CardType.attack };
            card.TriggerCardSkill(caster, target, new CommonAI.Zone.Formula.AttackSource(), cards, 2);
        }
        Run(zone, 15000);
        Print(player);
        Print(monster);
        return 0;
    }

    /// <summary>Advances the zone's clock so buffs tick and run out.</summary>
    private static void Run(InstanceZone zone, int timeMS)
    {
        for (int t = 0; t < timeMS; t += StepMS)
        {
            zone.Update(StepMS);
        }
    }

    private static void Print(XmdsVirtual v)
    {
        Console.WriteLine("{0}: HP {1}/{2} MP {3}/{4}", v.mUnit.Name, v.mUnit.CurrentHP, v.mUnit.MaxHP, v.mUnit.CurrentMP, v.mUnit.MaxMP);
    }

    private static string FindData()
    {
        for (var dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
        {
            string d = Path.Combine(dir.FullName, "data");
            if (File.Exists(Path.Combine(d, "skills.txt"))) return d;
        }
        throw new DirectoryNotFoundException("data/ not found");
    }
}
