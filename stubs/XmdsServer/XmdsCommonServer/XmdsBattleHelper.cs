// Stand-in for the XMDS game server (XmdsCommonServer): battle helpers and the damage formulas.
using System;
using CommonAI.Zone.Instance;
using XmdsCommonServer.Plugin.Units;
using XmdsCommon.Plugin;

namespace XmdsCommonServer.Plugin
{
    public static class XmdsBattleHelper
    {
        public static void LogError(string msg) { InstanceZone.Log("ERROR " + msg); }

        /// <summary>The formula's value at a level (a level past the end takes the last value).</summary>
        public static int GetTargetFormulaValue(int lv, int[] formula, int skillID)
        {
            if (formula == null || formula.Length == 0)
            {
                LogError("skill " + skillID + " has no formula");
                return 0;
            }
            return formula[Math.Max(0, Math.Min(formula.Length - 1, lv - 1))];
        }

        /// <summary>The unit that summoned this one, if any.</summary>
        public static XmdsVirtual GetSummonMaster(XmdsVirtual unit)
        {
            var summon = unit.mUnit as XmdsInstanceSummonUnit;
            return summon != null && summon.SummonerUnit != null ? summon.SummonerUnit.Virtual : null;
        }

        /// <summary>A summoned unit fights with its master's battle properties.</summary>
        public static void SetSummonUnitProp(XmdsVirtual unit, XmdsVirtual master)
        {
            var p = unit.MirrorProp;
            var m = master.MirrorProp;
            p.MinPhy = m.MinPhy; p.MaxPhy = m.MaxPhy; p.MinMag = m.MinMag; p.MaxMag = m.MaxMag;
            p.Def = m.Def; p.Res = m.Res; p.Hit = m.Hit; p.Crit = m.Crit;
        }

        /// <summary>Abilities that take control of a unit, which an ignore-control buff keeps off.</summary>
        public static bool BuffIsControlAbility(XmdsBuffProperties.XmdsBuffAbility ability)
        {
            switch (ability)
            {
                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_Stun:
                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_Frozen:
                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_Fear:
                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_Silent:
                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_Sap:
                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_Mocking:
                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_ChangeMoveSpeed:
                    return true;
            }
            return false;
        }
    }
}

namespace XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator
{
    public static class XmdsDamageCalculator
    {
        /// <summary>Rates and percentages are in parts of PERER.</summary>
        public const float PERER = 10000f;

        public static bool IsInRandomRange(int rate, Random random, int max) { return random.Next(max) < rate; }

        public static int GetValueFromRange(Random random, int min, int max) { return random.Next(min, Math.Max(min, max) + 1); }

        public static int GetSkillDamage(int value, int damagePer, int damageModify)
        {
            return (int)(value * (damagePer / PERER)) + damageModify;
        }

        /// <summary>The target's defence (physical) or resistance (magic) takes off the damage; at least 1 is left.</summary>
        public static int GetDamage(int value, XmdsVirtual.AttackType type, XmdsVirtual attacker, XmdsVirtual hitter)
        {
            var p = hitter.MirrorProp;
            int def = type == XmdsVirtual.AttackType.MAGIC ? p.Res : p.Def;
            def = (int)(def * (1 - attacker.MirrorProp.IgnoreDefensePer / PERER));
            return Math.Max(1, value - def);
        }

        public static int GetDamage(int value, XmdsVirtual attacker, XmdsVirtual hitter)
        {
            return GetDamage(value, XmdsVirtual.AttackType.PHYSICAL, attacker, hitter);
        }

        public static int GetCritDamage(int damage, XmdsVirtual attacker, XmdsVirtual hitter)
        {
            return (int)(damage * (attacker.MirrorProp.CritDamage / PERER));
        }
    }
}
