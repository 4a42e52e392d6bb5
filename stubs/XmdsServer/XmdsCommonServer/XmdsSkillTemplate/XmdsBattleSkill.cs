// Stand-in for the XMDS game server (XmdsCommonServer): the script registry and the server's tables, read from data/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CommonAI.Zone;
using XmdsCommon.Plugin;
using XmdsCommonServer.XLS.Data;

namespace XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills
{
    public static class XmdsBattleSkill
    {
        public const int DefaultSkillScriptID = 0;

        /// <summary>The id of a script base that is no script itself.</summary>
        private const int NoID = -1;

        private static readonly Dictionary<int, BuffTemplate> sBuffs = new Dictionary<int, BuffTemplate>();
        private static readonly Dictionary<int, SpellTemplate> sSpells = new Dictionary<int, SpellTemplate>();
        private static readonly Dictionary<int, UnitInfo> sUnits = new Dictionary<int, UnitInfo>();
        private static readonly Dictionary<int, Type> sSkills = new Dictionary<int, Type>();
        private static readonly Dictionary<int, Type> sPassives = new Dictionary<int, Type>();
        private static readonly Dictionary<int, BattleFunctionEvent> sEvents = new Dictionary<int, BattleFunctionEvent>();

        /// <summary>Scripts whose parameter init failed, with the reason.</summary>
        public static readonly List<string> Failures = new List<string>();

        public static int SkillCount { get { return sSkills.Count; } }
        public static int PassiveCount { get { return sPassives.Count; } }
        public static int EventCount { get { return sEvents.Count; } }

        /// <summary>Reads the skill table, the buff templates and the spell templates from a data folder.</summary>
        public static void LoadData(string dir)
        {
            XmdsDataMgr.GetInstance().Load(Path.Combine(dir, "skills.txt"));
            XmdsDataMgr.GetInstance().LoadMonsters(Path.Combine(dir, "monsters.txt"));
            sBuffs.Clear();
            foreach (var f in ReadTable(Path.Combine(dir, "buffs.txt")))
            {
                // id life-time-ms hit-interval-ms max-overlay harmful abilities
                var prop = new XmdsBuffProperties();
                foreach (var a in f[5].Split(',', StringSplitOptions.RemoveEmptyEntries))
                {
                    var node = new XmdsBuffProperties.XmdsBuffAbilityNode();
                    node.ability = Enum.Parse<XmdsBuffProperties.XmdsBuffAbility>(a);
                    prop.BuffAbilityList.Add(node);
                }
                int maxOverlay = int.Parse(f[3]);
                var t = new BuffTemplate
                {
                    ID = int.Parse(f[0]), LifeTimeMS = int.Parse(f[1]), HitIntervalMS = int.Parse(f[2]),
                    MaxOverlay = maxOverlay, IsOverlay = maxOverlay > 1, IsHarmful = f[4] == "1", Properties = prop,
                };
                sBuffs[t.ID] = t;
            }
            LoadUnits(Path.Combine(dir, "units.txt"));
            sSpells.Clear();
            foreach (var f in ReadTable(Path.Combine(dir, "spells.txt")))
            {
                // id name buff-id skill-id segment damage [launched spell ids]
                var s = new SpellTemplate
                {
                    ID = int.Parse(f[0]), Name = f[1], BuffID = int.Parse(f[2]), SkillID = int.Parse(f[3]), Segment = int.Parse(f[4]),
                    Damage = int.Parse(f[5]),
                };
                foreach (var k in (f.Length > 6 ? f[6] : "").Split(',', StringSplitOptions.RemoveEmptyEntries))
                {
                    var frame = new UnitActionData.KeyFrame();
                    frame.Spell.SpellID = int.Parse(k);
                    s.KeyFrames.Add(frame);
                }
                sSpells[s.ID] = s;
            }
        }

        /// <summary>Reads the unit templates (id name max-hp) that skills summon.</summary>
        private static void LoadUnits(string path)
        {
            sUnits.Clear();
            foreach (var f in ReadTable(path))
            {
                var u = new UnitInfo { TemplateID = int.Parse(f[0]), Name = f[1], MaxHP = int.Parse(f[2]) };
                sUnits[u.TemplateID] = u;
            }
        }

        /// <summary>A copy of a unit template, which the caller may change.</summary>
        public static UnitInfo GetUnitInfo(int templateID)
        {
            UnitInfo u;
            return sUnits.TryGetValue(templateID, out u) ? (UnitInfo)u.Clone() : null;
        }

        internal static IEnumerable<string[]> ReadTable(string path)
        {
            foreach (var line in File.ReadAllLines(path))
            {
                var l = line.Trim();
                if (l.Length == 0 || l.StartsWith("#")) continue;
                yield return l.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        /// <summary>
        /// Finds every concrete skill, passive skill and function event in the script assembly, keys it by its id
        /// and runs its parameter init once.
        /// </summary>
        public static void LoadScripts(Assembly scripts)
        {
            sSkills.Clear(); sPassives.Clear(); sEvents.Clear(); Failures.Clear();
            foreach (var type in scripts.GetTypes())
            {
                if (type.IsAbstract || type.IsGenericTypeDefinition || type.GetConstructor(Type.EmptyTypes) == null) continue;
                try
                {
                    if (typeof(UnitSkill).IsAssignableFrom(type))
                    {
                        var s = (UnitSkill)Activator.CreateInstance(type);
                        if (s.SkillID == NoID) continue;
                        Register(sSkills, s.SkillID, type);
                        s.InitSkillParam();
                    }
                    else if (typeof(UnitPassiveSkill).IsAssignableFrom(type))
                    {
                        var s = (UnitPassiveSkill)Activator.CreateInstance(type);
                        if (s.SkillID == NoID) continue;
                        Register(sPassives, s.SkillID, type);
                        s.InitSkillParam();
                    }
                    else if (typeof(BattleFunctionEvent).IsAssignableFrom(type))
                    {
                        var e = (BattleFunctionEvent)Activator.CreateInstance(type);
                        if (e.GetEventID() == NoID) continue;
                        sEvents[e.GetEventID()] = e;
                        e.Init();
                        if (e.InitError != null) Failures.Add(type.FullName + ": " + e.InitError);
                    }
                }
                catch (Exception ex)
                {
                    var inner = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                    Failures.Add(type.FullName + ": " + inner.Message);
                }
            }
        }

        /// <summary>Two scripts under one id: the first stays and the second is a failure.</summary>
        private static void Register(Dictionary<int, Type> table, int id, Type type)
        {
            if (table.ContainsKey(id))
            {
                throw new InvalidOperationException("id " + id + " is " + table[id].FullName + "'s already");
            }
            table[id] = type;
        }

        public static UnitSkill CreateSkill(int skillID)
        {
            Type t;
            return sSkills.TryGetValue(skillID, out t) ? (UnitSkill)Activator.CreateInstance(t) : null;
        }

        public static UnitPassiveSkill CreatePassiveSkill(int skillID)
        {
            Type t;
            return sPassives.TryGetValue(skillID, out t) ? (UnitPassiveSkill)Activator.CreateInstance(t) : null;
        }

        public static bool IsPassiveSkill(int skillID) { return sPassives.ContainsKey(skillID); }

        public static BattleFunctionEvent GetFunctionEvent(int eventID)
        {
            BattleFunctionEvent e;
            return sEvents.TryGetValue(eventID, out e) ? e : null;
        }

        /// <summary>Adds a buff template as the editor's data would.</summary>
        public static void RegistBuffTemplate(BuffTemplate template) { sBuffs[template.ID] = template; }

        /// <summary>A buff template; with clone set, a copy that the caller may change and bind scripts to.</summary>
        public static BuffTemplate GetBuffTemplate(int buffID, bool clone = true)
        {
            BuffTemplate t;
            if (!sBuffs.TryGetValue(buffID, out t)) return null;
            return clone ? t.Clone() : t;
        }

        public static SpellTemplate GetSpellTemplate(int spellID)
        {
            SpellTemplate s;
            return sSpells.TryGetValue(spellID, out s) ? s : null;
        }
    }
}
