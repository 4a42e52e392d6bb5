/*
 * Shares one loaded copy of the skill data and scripts across every test, and gives each test a
 * fresh zone holding one player and one monster.
 */
using System.IO;
using CommonAI.Zone.Instance;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Tests
{
    /// <summary>Loads data/ and the script assembly once, as the example host does, and makes units.</summary>
    public static class Host
    {
        private static readonly object sLock = new object();
        private static bool sLoaded;

        public static void Load()
        {
            // The lock and flag make test classes running in parallel load only once. sLoaded is
            // set only after both loads return, so a load that throws is tried again on the next
            // call.
            lock (sLock)
            {
                if (sLoaded) return;
                string dir = Directory.GetCurrentDirectory();
                while (!File.Exists(Path.Combine(dir, "data", "skills.txt"))) dir = Path.GetDirectoryName(dir);
                XmdsBattleSkill.LoadData(Path.Combine(dir, "data"));
                XmdsBattleSkill.LoadScripts(typeof(SydeTix.Plugin.Skills.XmdsSkillBase).Assembly);
                sLoaded = true;
            }
        }

        public static (InstanceZone zone, XmdsVirtual player, XmdsVirtual monster) Units(int seed = 1)
        {
            Load();
            // A new zone per call keeps units and time separate between tests, while the loaded
            // data stays shared.
            var zone = new InstanceZone(seed);
            var player = zone.AddUnit("Player", 1, 10, 5000, 1000).Virtual;
            var monster = zone.AddUnit("Monster", 2, 10, 8000, 1000, true).Virtual;
            return (zone, player, monster);
        }
    }
}
