// Stand-in for the XMDS game server (engine library CommonAI): buff, skill and spell templates.
using System.Collections.Generic;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace CommonAI.Data
{
    /// <summary>A pet's fate kind; the column of a skill value that adds to its trigger rate.</summary>
    public enum UnitFateType { None, Gold, Wood, Water, Fire, Earth }

    public enum DamageType { Normal, Damage = Normal, PHYSICAL = Normal, Heal, HEAL = Heal, magic }
}

namespace CommonAI.Zone.Helper
{
    public enum XmdsSkillType
    {
        NONE, SKILL, normalAtk, BUFF, freeDamage, SKILL_CARD, SKILL_IMMEDIATE, SKILL_MASTER_HIDE, MonsterAderSkill, SkillType, STLIMIT,
    }

    public enum SkillActiveState { ASS_IDLE, ASS_IDLE_shanxing }
}

namespace CommonAI.Zone
{
    /// <summary>One attack of a skill or spell.</summary>
    public class AttackData
    {
        public XmdsCommon.Plugin.XmdsAttackProperties Properties;
    }

    /// <summary>Tells the client that a unit's ability (passive) triggered.</summary>
    public class UnitTriggerAblity
    {
        public readonly uint UnitID;
        public readonly int AbilityID;

        public UnitTriggerAblity(uint unitID, int abilityID) { UnitID = unitID; AbilityID = abilityID; }

        public override string ToString() { return "TriggerAblity " + AbilityID; }
    }

    /// <summary>Tells the client a buff's overlay.</summary>
    public class BuffDataNotify
    {
        public readonly uint UnitID, SenderID;
        public readonly int BuffID, Layer;

        public BuffDataNotify(uint unitID, int buffID, uint senderID, int layer)
        {
            UnitID = unitID; BuffID = buffID; SenderID = senderID; Layer = layer;
        }

        public override string ToString() { return "BuffData " + BuffID + " layer " + Layer; }
    }

    public class BuffTemplate
    {
        public int ID;
        public string Name;
        public int LifeTimeMS;
        /// <summary>Time between two hits (ticks) of the buff.</summary>
        public int HitIntervalMS = 1000;
        public int MaxOverlay = 1;
        public bool IsHarmful;
        public bool IsSilent;
        public bool MakeStun;
        public bool IsInvisible;
        public bool FirstTimeEnable = true;
        public bool IsRemoveOnSenderRemoved;
        /// <summary>A new add stacks one more overlay (up to MaxOverlay) instead of only starting again.</summary>
        public bool IsOverlay;
        public object Properties;

        /// <summary>The buff scripts bound to this template (see UnitBuff.OverrideTemplate).</summary>
        public List<UnitBuff> UnitBuffs = new List<UnitBuff>();

        public BuffTemplate Clone()
        {
            var t = (BuffTemplate)MemberwiseClone();
            t.UnitBuffs = new List<UnitBuff>(UnitBuffs);
            return t;
        }
    }

    /// <summary>One action of a skill; its key frames launch spells.</summary>
    public class UnitActionData
    {
        public class KeyFrame
        {
            public LaunchSpell Spell = new LaunchSpell();
        }

        public int TotalTimeMS;
        public List<KeyFrame> KeyFrames = new List<KeyFrame> { new KeyFrame(), new KeyFrame() };
    }

    /// <summary>A spell that a skill, buff or event launches on the zone.</summary>
    public class LaunchSpell
    {
        public int SpellID;
        public int ChainLevel;
        public int Count = 1;
        public float Angle;

        public object Clone() { return MemberwiseClone(); }
    }

    /// <summary>A summonable unit's template.</summary>
    public class UnitInfo
    {
        public int TemplateID;
        public string Name;
        public int LifeTimeMS;
        public int MaxHP = 1000;
        public float BodySize = 0.5f;
        public object Clone() { return MemberwiseClone(); }
    }

    public class AddUnitEvent
    {
        public class SyncInfo { public string Name; }
        public SyncInfo Sync = new SyncInfo();
    }

    public class SkillTemplate
    {
        public enum CastTarget { NA, Enemy, Friend, Friends, FriendFightingOrPK, Self }

        public int ID;
        public string Name;
        public int TemplateID { get { return ID; } }
        public int CoolDownMS;
        public float AttackRange = 5;
        public List<UnitActionData> ActionQueue = new List<UnitActionData> { new UnitActionData() };
        public XmdsCommon.Plugin.XmdsSkillProperties Properties = new XmdsCommon.Plugin.XmdsSkillProperties();
    }

    public class SpellTemplate
    {
        public int ID;
        public int TemplateID { get { return ID; } }
        public int MaxAffectUnit = 1;
        /// <summary>The spells the spell launches in turn.</summary>
        public List<UnitActionData.KeyFrame> KeyFrames = new List<UnitActionData.KeyFrame>();
        public SpellTemplate Clone() { return (SpellTemplate)MemberwiseClone(); }
        public string Name;
        public int BuffID;
        public int SkillID;
        /// <summary>Which damage segment (DamagePerID) of its skill its hit is.</summary>
        public int Segment = 1;
        /// <summary>Damage of its hit when no skill of the launcher computes it.</summary>
        public int Damage;
    }
}

namespace CommonAI.ZoneServer.JSGModule
{
    public static class JSGGlobalData
    {
        /// <summary>A card spell that no spell template lists: launched by its id alone.</summary>
        public static CommonAI.Zone.LaunchSpell GetUnConfigSpellByID(int spellID)
        {
            return new CommonAI.Zone.LaunchSpell { SpellID = spellID };
        }
    }
}
