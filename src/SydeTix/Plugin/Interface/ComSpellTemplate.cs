/*
 * Singleton, built on first use, that caches LaunchSpell objects taken from the key frames of
 * fixed spell templates, so code can cast spells that are not configured on a skill. Init fills
 * one map from two templates and a separate card map from a third. GetSpellByID and
 * GetSpellBySpellID read the first map. GetCardSpell reads the card map and falls back to
 * JSGGlobalData. The maps are static, and every lookup needs the instance from Instance(), which
 * makes sure Init has run.
 */
using System;
using CommonAI.Zone;
using CommonLang;
using CommonLang.Property;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using CommonAI.ZoneServer.JSGModule;
using XmdsCommonServer.Plugin;

namespace SydeTix.Plugin.Interface
{
    /// <summary>
    /// comspell
    /// </summary>
    public class ComSpellTemplate
    {
        static ComSpellTemplate instance;
        public static ComSpellTemplate Instance()
        {
            // Init runs once, when the first caller asks for the instance.
            if (instance == null)
            {
                instance = new ComSpellTemplate();
                instance.Init();
            }
            return instance;
        }
        /// <summary>
        /// Private, so the only instance is the one Instance() creates.
        /// </summary>
        private ComSpellTemplate() 
        {
        
        }
        private static readonly int BuffTemplateId = 123456;
        private static readonly int BuffTemplateId_PET = 123458;
        /// <summary>
        /// Template whose key frames fill mCardSpell.
        /// </summary>
        private static readonly int BuffTemplateId_CARDSKILL = 1999999;
        //特殊的只建议在代码里创建的法术
        private static HashMap<int, LaunchSpell> mCacheSpell = new HashMap<int, LaunchSpell>();
        //卡牌的法术
        private static HashMap<int, LaunchSpell> mCardSpell = new HashMap<int, LaunchSpell>();

        private void Init()
        {
            SpellTemplate template = XmdsBattleSkill.GetSpellTemplate(BuffTemplateId);
            for (Int32 i = 0; i < template.KeyFrames.Count; i++)
            {
                // Each key frame's spell is stored under its own SpellID, so lookups use spell
                // IDs, not template IDs.
                mCacheSpell.Put(template.KeyFrames[i].Spell.SpellID, template.KeyFrames[i].Spell);
            }

            template = XmdsBattleSkill.GetSpellTemplate(BuffTemplateId_PET);
            for (Int32 j = 0; j < template.KeyFrames.Count; j++)
            {
                // Pet spells go into the same map as the general ones.
                mCacheSpell.Put(template.KeyFrames[j].Spell.SpellID, template.KeyFrames[j].Spell);
            }

            //卡牌
            template = XmdsBattleSkill.GetSpellTemplate(BuffTemplateId_CARDSKILL);
            // The card template may be absent. In that case the card map stays empty and
            // GetCardSpell relies only on its fallback.
            if (template != null)
            {
                for (Int32 j = 0; j < template.KeyFrames.Count; j++)
                {
                    mCardSpell.Put(template.KeyFrames[j].Spell.SpellID, template.KeyFrames[j].Spell);
                }
            }
        }

        /// <summary>
        /// 通过ID读取一个法术
        /// </summary>
        public LaunchSpell GetSpellByID(XmdsSpellID spellID)
        {
            // The enum value is cast to the SpellID key of the general map.
            return mCacheSpell.Get((int)spellID);
        }

        /// <summary>
        /// Each member's value is used directly as a SpellID key by GetSpellByID.
        /// </summary>
        public enum XmdsSpellID
        {
            //无效法术
            INVALIDID = 0,
            //对自身
            Self = 1,
            //法术上限(不创建法术)
            SPELLLIMIT = 999999,

            /// <summary>
            /// 扇形分裂
            /// </summary>
            [Desc("治疗1-3，分裂扇")]
            SPLIT_FAN = 510131,

            [Desc("战士4-6，气血冲击")]
            WARRIOR_4_6 = 110461,
            [Desc("战士2-6，护盾破碎")]
            WARRIOR_2_6_DunBreak = 110261,

            /// <summary>
            /// 宠物环绕技-冰冻射线
            /// </summary>
            [Desc("宠物Give-冰冻射线")]
            ROUND_FROZENLINE = 100000,
            [Desc("治疗普攻强化-飞花")]
            REMEDY_NORMALATK_1 = 510002,
            [Desc("治疗普攻强化-弹射")]
            REMEDY_NORMALATK_2 = 510003,

            [Desc("宠物Give-溅射")]
            PETGIVE_SPUTTER = 100001,
            [Desc("宠物Give-范围伤害")]
            PETGIVE_ROUNDDAMAGE = 100002,


            /// <summary>
            /// 法师，闪现后回原地范围伤害
            /// </summary>
            [Desc("法师，闪现后回原地范围伤害")]
            FS_MOVE_BACK = 310008,

            /// <summary>
            /// 进攻技能（周本boss五行特效）
            /// </summary>
            [Desc("周本boss五行特效-金")]
            BOSS_ZB_EFFECT_GOLD = 91301,
            [Desc("周本boss五行特效-木")]
            BOSS_ZB_EFFECT_WOOD = 91302,
            [Desc("周本boss五行特效-水")]
            BOSS_ZB_EFFECT_WATER = 91303,
            [Desc("周本boss五行特效-火")]
            BOSS_ZB_EFFECT_FIRE = 91304,
            [Desc("周本boss五行特效-土")]
            BOSS_ZB_EFFECT_SOIL = 91305,
            [Desc("周本boss五行-冲击波")]
            BOSS_ZB_EFFECT_DAMAGE = 91306,

            /// <summary>
            /// 战妖斩击
            /// </summary>
            [Desc("斩妖技-战士1")]
            ZHANYAO_ZS_1 = 70010,
            [Desc("斩妖技-战士2")]
            ZHANYAO_ZS_2 = 70011,
            [Desc("斩妖技-法师1")]
            ZHANYAO_FS_1 = 70020,
            [Desc("斩妖技-法师2")]
            ZHANYAO_FS_2 = 70021,
            [Desc("斩妖技-治疗1")]
            ZHANYAO_NM_1 = 70030,
            [Desc("斩妖技-治疗2")]
            ZHANYAO_NM_2 = 70031,

            [Desc("天书-天火")]
            TIANSHU_1 = 100101,
            [Desc("天书-地火")]
            TIANSHU_2 = 100102,
            [Desc("天书-阳雷")]
            TIANSHU_3 = 100103,
            [Desc("天书-阴雷")]
            TIANSHU_4 = 100104,
            [Desc("天书-天火-敌")]
            TIANSHU_1_ENEMY = 100105,
            [Desc("天书-地火-敌")]
            TIANSHU_2_ENEMY = 100106,
            [Desc("天书-阳雷-敌")]
            TIANSHU_3_ENEMY = 100107,
            [Desc("天书-阴雷-敌")]
            TIANSHU_4_ENEMY = 100108,

            [Desc("天书-敌人")]
            TIANSHU_5 = 100109,
            [Desc("天书-")]
            TIANSHU_5_ENEMY = 100110,

            DUNGEON_DEADSPELL = 910190,
        }

        /// <summary>
        /// getter
        /// </summary>
        public LaunchSpell GetSpellBySpellID(int spellID)
        {
            // Same lookup as GetSpellByID, for callers holding a plain int.
            return mCacheSpell.Get(spellID);
        }

        /// <summary>
        /// get Card
        /// </summary>
        public LaunchSpell GetCardSpell(int spellID)
        {
            // A spell from the card template wins; otherwise JSGGlobalData supplies an
            // unconfigured spell for the ID.
            LaunchSpell spell = mCardSpell.Get(spellID);

            if (spell == null)
            {
                spell = JSGGlobalData.GetUnConfigSpellByID(spellID);
            }

            return spell;
        }
    }
}
