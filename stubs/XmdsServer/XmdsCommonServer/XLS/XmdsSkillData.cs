// Stand-in for the XMDS game server (XmdsCommonServer): the skill table, read from data/skills.txt.
using System;
using System.Collections.Generic;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace XmdsCommonServer.XLS.Data
{
    /// <summary>
    /// One parameter of a skill: a value per level ("10,20,30"), each may have columns ("1:2,3:4").
    /// A level past the last one takes the last value.
    /// </summary>
    public class XmdsSkillValue
    {
        private readonly List<int[]> mRows = new List<int[]>();
        private readonly bool mBad;

        public XmdsSkillValue(string text)
        {
            foreach (var row in (text ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                var cols = row.Split(':');
                var v = new int[cols.Length];
                for (int i = 0; i < cols.Length; i++)
                {
                    if (!int.TryParse(cols[i], out v[i])) mBad = true;
                }
                mRows.Add(v);
            }
        }

        public int GetValue(int lv, out bool isError)
        {
            isError = mBad || mRows.Count == 0;
            return Cell(lv - 1, 0);
        }

        public int GetValue(int lv)
        {
            bool isError;
            return GetValue(lv, out isError);
        }

        /// <summary>The second column at a level.</summary>
        public int GetValueExt(int lv) { return Cell(lv - 1, 1); }

        /// <summary>Row index (from 0) and column.</summary>
        public int GetValue(int index, int col) { return Cell(index, col); }

        private int Cell(int index, int col)
        {
            if (mRows.Count == 0) return 0;
            var row = mRows[Math.Max(0, Math.Min(mRows.Count - 1, index))];
            return row[Math.Max(0, Math.Min(row.Length - 1, col))];
        }
    }

    public class XmdsSkillData
    {
        public enum XmdsSkillDataKey
        {
            DamageCost, DamageCostModify, CDTime, CanAuto, CanIronMaiden,
            ADDSUCCESSRATE, AddHatredValue, AtkUp1, AttackChange_1, AttackPer_1, AttackPer_Up, AttackPer_Up_2,
            BPERSPACESHOOTMIN, BUFF_1, BUFF_1_VALUE, BUFF_2_VALUE, B_DM_1, B_DM_5, B_DM_9, BuffLifeTime, BuffOverLap1,
            BuffPropType1, BuffRate, BuffRate1, BuffValue, BuffValue1, Buff_LifeTime, Buff_Rate, Buff_Value,
            Buff_Value2, BulletSpeed, CRITICALPOSSIBILITY, ConsumeHP, DAMAGECOEFFICIENT, DM1_VALUE, DMGPERCENT_1, DM_1,
            DM_Fix, DP1_LVL_VALUE, DP1_VALUE, DP_1, DP_1_up, DP_Per_Continuous, DP_Up, DP_up, Damage,
            DamageBasePercent, DamageHPPer, DamageMax, DamageMod1, DamageModify, DamageModify_1, DamagePer, DamagePer1,
            DamagePerClb, DamagePerIncrement, DamagePerUp, DamagePer_1, DamagePer_Up, DamagePer_up, DamageProportion,
            DamageProportionUP, DamageUp1, DamageUpPercent, Duration, EffectType_M, Effect_Value_First, FORMULA_VALUE1,
            FORMULA_VALUE2, FORMULA_VALUE3, FORMULA_VALUE5, HP_Up1, HarmfulTime, INTERVAL_1, LifeTime, LifeTime1,
            ListProduct15, MasterValue1, MasterValue2, MaxOverlay, Modifier, ModifyDamage, NormalHitBuff_ID,
            OurProperty1, PVPLIFETIME, Param2, Probability, Product_Qut, Product_Qvl, QUERYID, RATE_1, REACHINTERVAL,
            Rate_1, RegisBuffRate, RegisBuffTime, SE_Value_10, SE_Value_11, SE_Value_12, SE_Value_14, SE_Value_7,
            SE_Value_8, SKILLATTR1, SKILLATTR10, SKILLATTR11, SKILLATTR13, SKILLATTR15, SKILLATTR6, SKILLATTR7,
            SPELLTIME_1, SkillDelayTime, SkillExclusive, SkillMaxEnergy, SkillMaxEnergyRateModify, SkillValue_1,
            SkillValue_10, SkillValue_11, SkillValue_13, SkillValue_6, SkillValue_7, SkillValue_9, Skill_DM_Mod_First,
            Skill_DP_Value_First, SlaveValue2, SlaveValue3, SlaveValue4, SlaveValue6, Spell_Value1, Spell_Value2,
            Spell_Value3, Spell_Value4, Spell_Value5, SumTimes, T3, THREAT, THREATE_VALUE, THreatValue, Tag1, Tag10,
            Tag11, Tag13, Tag15, Tag6, Tag7, Tag9, ThreatValue, TimeValue, VALUE1, VALUE2, VALUE3, VALUE4, Value1,
            Value2, Value3, Value_1, Value_4, Value_6, XMDS_SD_K_BUFF_LIFT_TIME_BASIC, XMDS_SD_K_BUFF_RATE,
            XMDS_SD_K_CRIT_ADD, XMDS_SD_K_DAMAGE_MODIFY, XMDS_SD_K_DAMAGE_MODIFY_RATIO,
            XMDS_SD_K_DAMAGE_PER_DAMAGE_BASIC, XMDS_SD_K_DAMAGE_PER_DAMAGE_UP_RATIO, XMDS_SD_K_THREAT_VALUE,
            XMD_SKILL_D_2NIGHT, XMD_SKILL_D_BRUSH_RATE, XMD_SKILL_D_KEEPTIME, XMD_SKILL_D_PDM_MIN, XMD_SKILL_D_PDP_MAX,
            XMD_SKILL_D_PDP_MIN, XMD_SKILL_D_POWER_MIN, XMD_SKILL_D_THREAT_TYPE, XSDK_AddAttackPercent,
            XSDK_AddCdPercent, XSDK_AttackPercent, XSDK_DurationAdd, XSDK_Duration_1, XSDK_FormulaValueA,
            XSDK_Probably, XmdsParameterKey_1, XmdsParameterKey_10, XmdsParameterKey_11, XmdsParameterKey_13,
            XmdsParameterKey_15, XmdsParameterKey_6, XmdsParameterKey_7, XmdsParameterKey_9, attach_time,
            buffLifeTime_1, buff_chance, hate_val, mReactionScore, skillParam_1, skillParam_2, skillParam_5,
            summon_value, threatValue,
            XDSK_AD_1, XDSK_AD_2, XDSK_BUFFPROPERTY_1, XDSK_BUFFRATE, XDSK_BUFFTIME, XDSK_DM_Formula1, XDSK_MAX_OVERLYA, XDSK_TD_Formula1,
        }

        public readonly int SkillID;
        private readonly Dictionary<string, string> mParams = new Dictionary<string, string>();

        public XmdsSkillData(int skillID) { SkillID = skillID; }

        public void Set(string key, string value) { mParams[key] = value; }

        /// <summary>A parameter the table does not hold for this skill is an error.</summary>
        public XmdsSkillValue GetParamValue(XmdsSkillDataKey key)
        {
            string v;
            if (!mParams.TryGetValue(key.ToString(), out v))
            {
                throw new KeyNotFoundException("skill " + SkillID + " has no parameter " + key);
            }
            return new XmdsSkillValue(v);
        }

        /// <summary>The skill's attack type, the table's AtkType column.</summary>
        public XmdsCommonServer.Plugin.XmdsVirtual.AttackType GetAtkType()
        {
            string v;
            return mParams.TryGetValue("AtkType", out v)
                ? Enum.Parse<XmdsCommonServer.Plugin.XmdsVirtual.AttackType>(v)
                : XmdsCommonServer.Plugin.XmdsVirtual.AttackType.NONE;
        }

        /// <summary>How many damage segments (key frames that hit) the skill's action has, the table's Segments column; else 1.</summary>
        public int GetSegments()
        {
            string v;
            return mParams.TryGetValue("Segments", out v) ? int.Parse(v) : 1;
        }
    }
}

namespace XmdsCommonServer.XLS.Data
{
    /// <summary>A monster's row: at which HP percents (in parts of 10000) it gets which shield.</summary>
    public class MonsterData
    {
        public int ID;
        public int[] AbilityPerHPList = new int[0];
        public int[] AbilityParList = new int[0];
    }
}

namespace XmdsCommonServer.Plugin
{
    using XmdsCommonServer.XLS.Data;

    public class XmdsDataMgr
    {
        private static readonly XmdsDataMgr sInstance = new XmdsDataMgr();
        private readonly Dictionary<int, XmdsSkillData> mSkills = new Dictionary<int, XmdsSkillData>();

        public static XmdsDataMgr GetInstance() { return sInstance; }

        /// <summary>Reads "skill-id key value" rows.</summary>
        public void Load(string path)
        {
            mSkills.Clear();
            foreach (var f in XmdsBattleSkill.ReadTable(path))
            {
                int id = int.Parse(f[0]);
                XmdsSkillData d;
                if (!mSkills.TryGetValue(id, out d)) mSkills[id] = d = new XmdsSkillData(id);
                d.Set(f[1], f.Length > 2 ? f[2] : "");
            }
        }

        private readonly Dictionary<int, MonsterData> mMonsters = new Dictionary<int, MonsterData>();

        /// <summary>Reads "monster-id hp-percents shields" rows.</summary>
        public void LoadMonsters(string path)
        {
            mMonsters.Clear();
            foreach (var f in XmdsBattleSkill.ReadTable(path))
            {
                var m = new MonsterData { ID = int.Parse(f[0]) };
                m.AbilityPerHPList = Array.ConvertAll(f[1].Split(','), int.Parse);
                m.AbilityParList = Array.ConvertAll(f[2].Split(','), int.Parse);
                mMonsters[m.ID] = m;
            }
        }

        public MonsterData GetMonsterData(int sceneType, int monsterID, int level, object b, bool c)
        {
            MonsterData m;
            return mMonsters.TryGetValue(monsterID, out m) ? m : null;
        }

        public XmdsSkillData GetXmdsSkillData(int skillID)
        {
            XmdsSkillData d;
            return mSkills.TryGetValue(skillID, out d) ? d : null;
        }
    }
}
