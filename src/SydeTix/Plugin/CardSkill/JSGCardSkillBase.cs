/*
 * Base class for card skills and for the deck bases built on it. TriggerCardSkill records when a
 * card skill fired and how many matching cards fed it, loads the strength for that count into the
 * player's CardModule, then runs the OnTriggerCardSkill hook. During damage, OnSkillDamagePerEvent
 * lets a subclass set the damage percent and then scales it against players.
 * OnSkillLogicAftercalDamage then raises the final hit by the stored-energy strength. Buff limits
 * are static and are loaded from buff templates the first time a card skill finishes init. The
 * deck bases read other CardModule strengths to boost heals, MP reduction and shields.
 */
using XmdsCommonServer.Plugin;
using CommonAI.Data;
using CommonAI.Zone.Formula;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using CommonAI.Zone;
using CommonAI.Zone.Helper;
using CommonAI.Zone.Instance;
using CommonLang;
using XmdsCommon.Plugin;
using XmdsCommon.JSGModule.Interface;
using XmdsCommonServer.XLS.Data;
using SydeTix.Plugin.Skills;
using SydeTix.Plugin.Interface;

namespace SydeTix.Plugin.CardSkill
{
    /// <summary>
    /// 卡牌技能
    /// </summary>
    public abstract class JSGCardSkillBase : XmdsSkillBase, IJSGCardSkill
    {
        /// <summary>
        /// 储能buff
        /// </summary>
        protected static readonly int BUFF_STOREENERGY = 1999000;
        /// <summary>
        /// 储能buff最小触发层数
        /// </summary>
        protected static readonly byte BUFF_STOREENERGY_TRIGGER_MIN = 3;
        /// <summary>
        /// 绝技伤害
        /// </summary>
        protected static readonly int BUFF_STOREENERGY_DMG = 500;

        /// <summary>
        /// Filled by LoadStaticData from the stored-energy buff template; 0 means not yet loaded.
        /// </summary>
        protected static int BUFF_STOREENERGY_MAXLAYER = 0;
        protected static int BUFF_STOREENERGY_TIME = 10000;

        /// <summary>
        /// Stack limit of the ability buff, read in LoadStaticData from the QingLong ability buff
        /// template.
        /// </summary>
        protected static int BUFF_ABILITY_MAXLAYER = 10;

        /// <summary>
        /// 马上触发技能的相同卡牌数量
        /// </summary>
        protected int mTriggerSameCards = 0;

        /// <summary>
        /// 技能触发时间
        /// </summary>
        protected long mTriggerTime = 0;

        /// <summary>
        /// 马上触发相同卡牌技能
        /// </summary>
        /// <param name="player"></param>
        /// <param name="hitter"></param>
        /// <param name="source"></param>
        /// <param name="skillData"></param>
        /// <param name="sameNums"></param>
        public virtual void TriggerCardSkill(XmdsVirtual player, XmdsVirtual hitter, AttackSource source, CardSkillData skillData, int sameNums)
        {
            // The time and count are kept on the instance so GetTriggerSameCards and the GetIndex
            // helpers can read them after this call.
            mTriggerTime = TimeUtil.GetTimestampMS();
            mTriggerSameCards = sameNums;

            //移除前置,和技能无关系了
            player.CardModule.TriggerSkillLoadStrength(skillData, sameNums);

            //给甲板、火神卡使用
            OnTriggerCardSkill(player, hitter, source, skillData, sameNums);

            // A count below 1 is only logged; the strength load and the hook above have already
            // run with it.
            if (sameNums < 1)
            {
                UnitSkill.log.Warn("TriggerCardSkill sames not valid:" + (player == null ? "null" : player.mUnit.PlayerUUID) + ", " + skillData.skillId + ", " + sameNums);
            }
        }

        /// <summary>
        /// 技能伤害，设置伤害百分比
        /// </summary>
        /// <param name="param"></param>
        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // The subclass sets SkillDamagePer first, so the player scaling below applies to its
            // result.
            OnGetCardSkillDamage(param);

            // Only hits on player units that are not heals are scaled by CARD_PLAYER_DMG_PER.
            if (param.Hitter.IsPlayerUnit() && param.UseDamageType != DamageType.HEAL)
            {
                param.SkillDamagePer = CUtils.CastInt(param.SkillDamagePer * XmdsConfig.Instance.CARD_PLAYER_DMG_PER);
            }
        }

        /// <summary>
        /// //设置储能加成，需要包含在OnSkillLogicAftercalDamage中，因为要打印hitResult的值
        /// </summary>
        /// <param name="param"></param>
        protected override void OnSkillLogicAftercalDamage(BattleParams param)
        {
            IntIntData intIntData = param.Attacker.CardModule.GetStrengthInfo(CardStrengthenType.STOREENERGY);
            if (intIntData != null && intIntData.value1 > 0)
            {
                // Values above 50000 are logged but still applied.
                if (intIntData.value1 > 50000)
                {
                    UnitSkill.log.Warn("JSGCardSkillBase OnSkillLogicAftercalDamage notice: " + SkillID + ", " + intIntData.value1);
                }
                // value1 is in basis points: 2000 turns a 1000 hit into 1200.
                param.HitResult = CUtils.CastInt(param.HitResult * (1 + 0.0001f * intIntData.value1));
            }
        }

        /// <summary>
        /// get effect id
        /// </summary>
        public virtual int GetEffectID(int skillLv, int sameNums)
        {
            return SkillID;
        }

        /// <summary>
        /// 可以马上触发技能后的逻辑
        /// </summary>
        public virtual void OnTriggerCardSkill(XmdsVirtual player, XmdsVirtual hitter, AttackSource source, CardSkillData skillData, int sameNums)
        {

        }

        /// <summary>
        /// 触发卡牌技能的时候技能伤害
        /// </summary>
        protected virtual void OnGetCardSkillDamage(BattleParams param)
        {

        }

        protected override void OnSkillDataChange(GameSkill gs, XmdsVirtual unit)
        {
            unit.CardModule.OnSkillDataChange(gs);
        }

        protected override void OnInitOver(XmdsVirtual unit, GameSkill info)
        {
            unit.CardModule.OnInitOver(info, this);

            // Static data loads on the first init while the max layer is still 0. The fallback
            // sets the max layer to 1, so the data is not loaded again.
            if (BUFF_STOREENERGY_MAXLAYER == 0)
            {
                LoadStaticData();
            }
        }

        /// <summary>
        /// 怪物或宠物使用技能
        /// </summary>
        protected void unitLaunchSpell(XmdsVirtual launcher, XmdsVirtual hitter, int spellID, bool fromBody = true)
        {
            if (launcher == null)
            {
                UnitSkill.log.Error("JSGCardSkillBase unitLaunchSpell launch_null 1: " + spellID + ", CardSkillID: " + SkillID);
                return;
            }
            // With no hitter given, the launcher's current hate target is used; if there is no
            // target, nothing is cast.
            if (hitter == null)
            {
                InstanceUnit self = launcher.GetHateSystem().GetHated(false);
                if (self == null)
                {
                    return;
                }
                hitter = self.Virtual as XmdsVirtual;
                if (hitter == null)
                {
                    UnitSkill.log.Error("JSGCardSkillBase unitLaunchSpell launch_null 2: " + spellID + ", CardSkillID: " + SkillID);
                    return;
                }
            }

            // Looks in the card spell map first, then falls back to JSGGlobalData.
            LaunchSpell spell = ComSpellTemplate.Instance().GetCardSpell(spellID);

            //选择放法术位置：主角还是敌人
            XmdsVirtual position = (fromBody == true || hitter == null) ? launcher : hitter;

            if (hitter == null)
            {
                launcher.mUnit.Parent.unitLaunchSpell(XmdsSkillType.SKILL, launcher.mUnit, spell, position.mUnit.X, position.mUnit.Y, 0);
            }
            else
            {
                // Casts the spell at the chosen position and aims it at the hitter's unit ID.
                launcher.mUnit.Parent.unitLaunchSpell(XmdsSkillType.SKILL, launcher.mUnit, spell, position.mUnit.X, position.mUnit.Y, hitter.mUnit.ID);
            }

        }

        /// <summary>
        /// get;
        /// </summary>
        public int GetTriggerSameCards()
        {
            return mTriggerSameCards;
        }

        /// <summary>
        /// Maps a table position by card count: with 2 cards the result is index itself, and each
        /// extra card moves it by 2. For example, 3 cards and index 1 give 6 + 1 - 4 = 3.
        /// </summary>
        public int GetIndex2(int index)
        {
            return mTriggerSameCards * 2 + index - 4;
        }

        /// <summary>
        /// Same as GetIndex2 with a stride of 3: 2 cards give index, and 3 cards with index 1 give
        /// 9 + 1 - 6 = 4.
        /// </summary>
        public int GetIndex3(int index)
        {
            return mTriggerSameCards * 3 + index - 6;
        }
        /// <summary>
        /// Stride of 4: 2 cards give index, and 3 cards with index 2 give 12 + 2 - 8 = 6.
        /// </summary>
        public int GetIndex4(int index)
        {
            return mTriggerSameCards * 4 + index - 8;
        }

        /// <summary>
        /// 读取静态数据
        /// </summary>
        void LoadStaticData()
        {
            // A missing template falls back to 1 layer and 10 seconds.
            BuffTemplate template = XmdsBattleSkill.GetBuffTemplate(BUFF_STOREENERGY);
            if (template != null)
            {
                BUFF_STOREENERGY_MAXLAYER = template.MaxOverlay;
                BUFF_STOREENERGY_TIME = template.LifeTimeMS;
            }
            else
            {
                BUFF_STOREENERGY_MAXLAYER = 1;
                BUFF_STOREENERGY_TIME = 1000 * 10;
            }

            //永久绝技buff可叠加多层
            BuffTemplate template1 = XmdsBattleSkill.GetBuffTemplate(CardSkill_QingLongBase.BuffID_TYPE_ABILITY);
            if (template1 != null)
            {
                BUFF_ABILITY_MAXLAYER = template1.MaxOverlay;
            }
            else
            {
                BUFF_ABILITY_MAXLAYER = 10;
            }
        }

        protected void AddXuShi(XmdsVirtual player, int addLayers)
        {
            // This rule caps stacks on the stored-energy buff at BUFF_STOREENERGY_MAXLAYER.
            CardLayerRule layerRule = new CardLayerRule(BUFF_STOREENERGY, CardLayerType.ADDLAYER, BUFF_STOREENERGY_MAXLAYER);
            // Queues a stored-energy strength on the player's next skill card. It passes the
            // configured damage, addLayers stacks, the buff lifetime and
            // BUFF_STOREENERGY_TRIGGER_MIN. OnSkillLogicAftercalDamage later reads this strength
            // type.
            NextCardStrengthenInfo strengthenInfo = player.CardModule.AddNextStrengthInfo(CardType.SKILL, CardStrengthenType.STOREENERGY, XmdsConfig.Instance.CARD_STOREENERGY_DMG, addLayers, BUFF_STOREENERGY_TIME, 1, BUFF_STOREENERGY_TRIGGER_MIN, DamageType.PHYSICAL, layerRule);

            if (strengthenInfo != null)
            {
                // Binds the buff ID only when an entry was returned.
                strengthenInfo.bindBuffID = BUFF_STOREENERGY;
            }
        }
    }

    #region 劲技引擎甲板、火神使用的方法
    /// <summary>
    /// 朱雀剑甲板
    /// </summary>
    public abstract class CardSkill_ZhuQuBase : JSGCardSkillBase
    {
        /// <summary>
        /// 技能触发的BUFFID
        /// </summary>
        public static readonly int BuffID_TYPE_ABILITY = 1200000;
    }

    /// <summary>
    /// 青龙剑甲板
    /// </summary>
    public abstract class CardSkill_QingLongBase : JSGCardSkillBase
    {
        /// <summary>
        /// 技能触发的BUFFID
        /// </summary>
        public static readonly int BuffID_TYPE_ABILITY = 1100000;

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            // Every hit on another unit passes through OnHandleHitOther so that heals can be
            // boosted.
            unit.RegistOnHitOther(OnHandleHitOther, info);
        }

        /// <summary>
        /// 治疗加成触发
        /// </summary>
        protected float OnHandleHitOther(float damage, XmdsVirtual hitted, XmdsVirtual attacker, AttackSource source, ref XmdsVirtual.AtkResult result, DamageType damageType, GameSkill skill, ref bool isEndDispatch)
        {
            // Negative damage is treated as a heal; positive damage passes through unchanged.
            if (damage < 0)
            {
                return GetHealFinalValue(attacker, damage);
            }
            return damage;
        }

        /// <summary>
        /// 治疗加成
        /// </summary>
        /// <param name="player"></param>
        /// <param name="healValue"></param>
        /// <returns></returns>
        public float GetHealFinalValue(XmdsVirtual player, float healValue)
        {
            IntIntData intIntData = player.CardModule.GetStrengthInfo(CardStrengthenType.CURE);
            if (intIntData != null && intIntData.value1 > 0)
            {
                // CURE strength is in basis points: a heal of -1000 with value1 2000 becomes
                // -1200.
                return healValue * (1 + intIntData.value1 * 0.0001f);
            }
            return healValue;
        }
    }

    /// <summary>
    /// 白虎剑甲板
    /// </summary>
    public abstract class CardSkill_BaiHuBase : JSGCardSkillBase
    {
        /// <summary>
        /// 技能触发的BUFFID
        /// </summary>
        public static readonly int BuffID_TYPE_ABILITY = 1300000;
        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            // MP reduction events go through OnReduceOtherMpEvent so that MADNESS strength can
            // enlarge them.
            unit.RegistReduceMPEvent(OnReduceOtherMpEvent, info);
        }

        /// <summary>
        /// 白虎触发
        /// </summary>
        private bool OnReduceOtherMpEvent(int mp, InstanceUnit sender, InstanceUnit hitter, out int finalMP, AttackSource source)
        {
            finalMP = mp;
            // Only reductions from SKILL-type sources are boosted.
            if (source == null || source.FromSkillType != XmdsSkillType.SKILL)
            {
                return false;
            }
            IntIntData intIntData = (sender.Virtual as XmdsVirtual).CardModule.GetStrengthInfo(CardStrengthenType.MADNESS);
            if (intIntData != null && intIntData.value1 > 0)
            {
                // MP 100 with value1 5000 becomes 150. The handler returns false in every case and
                // reports the change only through finalMP.
                finalMP = finalMP + CUtils.CastInt(finalMP * (0.0001f * intIntData.value1));
            }

            return false;
        }
    }

    /// <summary>
    /// 玄武剑甲板
    /// </summary>
    public abstract class CardSkill_XuanWuBase : JSGCardSkillBase
    {
        /// <summary>
        /// 技能触发的BUFFID
        /// </summary>
        public static readonly int BuffID_TYPE_ABILITY = 1400000;

        /// <summary>
        /// 护盾增益，统一方法给怪物带护盾调用
        /// </summary>
        public int GetHuDunFinalValue(XmdsVirtual player, int huDunValue)
        {
            IntIntData intIntData = player.CardModule.GetStrengthInfo(CardStrengthenType.SHIELD);
            if (intIntData != null && intIntData.value1 > 0)
            {
                // A shield of 1000 with SHIELD value1 3000 becomes 1300.
                return CUtils.CastInt(huDunValue * (1 + intIntData.value1 * 0.0001f));
            }
            return huDunValue;
        }
    }

    /// <summary>
    /// 两仪剑甲板
    /// </summary>
    public abstract class CardSkill_LiangYiBase : JSGCardSkillBase
    {

    }

    #endregion
}
