// Stand-in for the XMDS game server (XmdsCommon / XmdsCommonServer): the card module that card skills talk to.
using System.Collections.Generic;
using CommonAI.Data;
using CommonAI.Zone.Instance;
using XmdsCommon.JSGModule.Interface;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace XmdsCommon.JSGModule.Interface
{
    /// <summary>Card kinds; a card skill's spell for a kind is its id + 100 * (kind + 1).</summary>
    public enum CardType { SKILL = 0, attack = 1, hp = 3, ring = 4 }

    public enum CardStrengthenType { STOREENERGY, CURE, MADNESS, SHIELD }

    public enum CardLayerType { ADDLAYER }

    public class IntIntData
    {
        public int value1, value2;
    }

    /// <summary>How a strengthening stacks: onto which buff, up to how many layers.</summary>
    public class CardLayerRule
    {
        public readonly int BuffID, MaxLayer;
        public readonly CardLayerType Type;

        public CardLayerRule(int buffID, CardLayerType type, int maxLayer) { BuffID = buffID; Type = type; MaxLayer = maxLayer; }
    }

    public class NextCardStrengthenInfo
    {
        public CardStrengthenType type;
        public int bindBuffID;
    }
}

namespace XmdsCommon.Plugin
{
    public static class XmdsComSrvData
    {
        /// <summary>The card skill that bosses use.</summary>
        public const int BOSS_CARD_SKILLID = 1990000;
    }
}

namespace XmdsCommonServer.Plugin
{
    public class XmdsConfig
    {
        public static readonly XmdsConfig Instance = new XmdsConfig();

        /// <summary>Card skills hit players with this share of their damage.</summary>
        public float CARD_PLAYER_DMG_PER = 0.5f;
        /// <summary>Damage bonus (parts of 10000) of one store-energy layer.</summary>
        public int CARD_STOREENERGY_DMG = 500;
    }

    /// <summary>A unit's cards: the strengthenings its card skills have stored, by kind.</summary>
    public class JSGCardModule
    {
        private readonly XmdsVirtual mOwner;
        private readonly Dictionary<CardStrengthenType, IntIntData> mStrength = new Dictionary<CardStrengthenType, IntIntData>();

        /// <summary>The card skills of the unit.</summary>
        public readonly List<UnitSkill> CardSkills = new List<UnitSkill>();

        public JSGCardModule(XmdsVirtual owner) { mOwner = owner; }

        public IntIntData GetStrengthInfo(CardStrengthenType type)
        {
            IntIntData d;
            return mStrength.TryGetValue(type, out d) ? d : null;
        }

        /// <summary>Stores a strengthening for the next card skill: value per layer, up to the rule's layers.</summary>
        public NextCardStrengthenInfo AddNextStrengthInfo(CardType cardType, CardStrengthenType type, int value, int layers, int timeMS,
            int a, int minLayers, DamageType damageType, CardLayerRule rule)
        {
            IntIntData d;
            if (!mStrength.TryGetValue(type, out d)) mStrength[type] = d = new IntIntData();
            d.value2 = System.Math.Min(rule == null ? int.MaxValue : rule.MaxLayer, d.value2 + layers);
            d.value1 = d.value2 >= minLayers ? d.value2 * value : 0;
            InstanceZone.Log(string.Format("{0} card strength {1}: {2} layers", mOwner.mUnit.Name, type, d.value2));
            return new NextCardStrengthenInfo { type = type };
        }

        /// <summary>A card skill triggers: the strengthenings stored for it are used up.</summary>
        public void TriggerSkillLoadStrength(object skillData, int sameNums)
        {
            mStrength.Clear();
            InstanceZone.Log(string.Format("{0} card skill triggers with {1} same cards", mOwner.mUnit.Name, sameNums));
        }

        public void OnSkillDataChange(GameSkill gs) { }

        public void OnInitOver(GameSkill info, UnitSkill skill)
        {
            if (!CardSkills.Contains(skill)) CardSkills.Add(skill);
        }
    }
}
