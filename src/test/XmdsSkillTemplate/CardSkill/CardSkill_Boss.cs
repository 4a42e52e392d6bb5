/*
 * Implements a boss card skill whose damage and debuffs depend on which card type fired and on how
 * many matching cards were involved. OnInitSkillParam loads the tuning values from five data rows,
 * and OnInit registers two attribute-change buff templates on the unit. TriggerCardSkill tunes
 * those templates for the card type, records the match count in mTriggerCards and launches the
 * card spell. When that spell's damage resolves, OnSkillFinalDamageModifyEvent reads mTriggerCards
 * again to scale the damage, so a trigger has to come before the damage it affects.
 */
using CommonAI.Data;
using CommonLang;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Formula;
using CommonAI.Zone.Helper;

using XmdsCommon.Plugin;
using XmdsCommon.JSGModule.Interface;

using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin;

using SydeTix.Plugin.Interface;
using SydeTix.Plugin.Buffs;

namespace SydeTix.Plugin.Skills.CardSkill
{
    public class CardSkill_Boss : XmdsSkillBase, IJSGCardSkill
    {
        /// <summary>
        /// Base skill ID. The four other data rows sit at offsets of 100, and card effect spell IDs
        /// are built from the same base in GetEffectID.
        /// </summary>
        public static readonly int ID = XmdsComSrvData.BOSS_CARD_SKILLID;   //卡牌特殊技能

        /// <summary>
        /// These values are static, so every instance shares one set. They are filled by
        /// OnInitSkillParam, one or two columns per data row.
        /// </summary>
        private static XmdsSkillValue mValue0_1;
        private static XmdsSkillValue mValue1_1;

        private static XmdsSkillValue mValue2_1;
        private static XmdsSkillValue mValue2_2;

        private static XmdsSkillValue mValue3_1;
        private static XmdsSkillValue mValue3_2;

        private static XmdsSkillValue mValue4_1;
        private static XmdsSkillValue mValue4_2;
        /// <summary>
        /// Match count from the last TriggerCardSkill call. It is kept per instance and read later
        /// as the index into the value tables.
        /// </summary>
        private int mTriggerCards = 0;

        /// <summary>
        /// Buff template IDs. OnInit registers them, TriggerCardSkill retunes them, and the damage
        /// handler applies them to the target.
        /// </summary>
        private static readonly int Buff_2_1 = 1999900;
        private static readonly int Buff_4_1 = 1999901;

        public override int SkillID
        {
            get
            {
                return CardSkill_Boss.ID;
            }
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            // The first pack holds a single attribute-change buff aimed at defence. Its strength
            // and duration are filled in later by TriggerCardSkill.
            XmdsBuffPack body = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_2_1);
            XmdsBuff_PropChange buff = (XmdsBuff_PropChange)body.GetXmdsBuff(0);
            BuffTemplate bt = body.mBuffTemplate;
            buff.CurentChangeType = XmdsVirtual.UnitAttributeType.defin;
            body.BindTemplateAndDispose();
            unit.RegistSendBuff(bt);


            // The second pack holds two attribute-change buffs: index 0 changes attack and index 1
            // changes neaRange. TriggerCardSkill addresses them by these indices.
            XmdsBuffPack body1 = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_4_1);
            BuffTemplate bt1 = body1.mBuffTemplate;
            XmdsBuff_PropChange buff1 = (XmdsBuff_PropChange)body1.GetXmdsBuff(0);
            buff1.CurentChangeType = XmdsVirtual.UnitAttributeType.atk;
            XmdsBuff_PropChange buff2 = (XmdsBuff_PropChange)body1.GetXmdsBuff(1);
            buff2.CurentChangeType = XmdsVirtual.UnitAttributeType.neaRange;
            body1.BindTemplateAndDispose();
            unit.RegistSendBuff(bt1);
        }

        protected override bool OnSkillFinalDamageModifyEvent(BattleParams param)
        {
            // Converts DamagePerID to a zero-based branch selector and forces all card damage to
            // be magic.
            int SpellIDOffset = param.AtkProp.DamagePerID - 1; //作为技能触发的ID号
            param.UseDamageType = DamageType.magic;
            if (SpellIDOffset == 0)
            {
                // Offset 0 does not replace the damage but reduces it by a share of the hit unit's
                // own max HP. For example, MaxHP 50000 with a table value of 200 gives 50000 ×
                // 0.0001 × 200 = 1000 less damage.
                param.HitDamge -= CUtils.CastInt(param.Hitter.MirrorProp.MaxHP * 0.0001f * mValue1_1.GetValue(mTriggerCards - 1));
            }
            else if (SpellIDOffset == 1)
            {
                // Offsets 1 to 3 replace the damage with a share of the attacker's max HP, read in
                // units of 0.0001, at the current match count. Each offset then adds its own
                // effect to the target.
                param.HitDamge = CUtils.CastInt(param.Attacker.MirrorProp.MaxHP * 0.0001f * mValue2_1.GetValue(mTriggerCards - 1));
                param.Hitter.mUnit.AddBuff(Buff_2_1, param.Attacker.mUnit);
            }
            else if (SpellIDOffset == 2)
            {
                param.HitDamge = CUtils.CastInt(param.Attacker.MirrorProp.MaxHP * 0.0001f * mValue3_1.GetValue(mTriggerCards - 1));
                param.Hitter.mUnit.AddMP(-mValue3_2.GetValue(mTriggerCards - 1), param.Attacker.mUnit);
            }
            else if (SpellIDOffset == 3)
            {
                param.HitDamge = CUtils.CastInt(param.Attacker.MirrorProp.MaxHP * 0.0001f * mValue4_1.GetValue(mTriggerCards - 1));
                param.Hitter.mUnit.AddBuff(Buff_4_1, param.Attacker.mUnit);
            }
            else
            {
                // Any other offset uses a fixed column, index 1, instead of the match count.
                param.HitDamge = CUtils.CastInt(param.Attacker.MirrorProp.MaxHP * 0.0001f * mValue0_1.GetValue(1));
            }

            return true;
        }

        /// <summary>
        /// A ring card maps straight to SkillID. Any other type maps to SkillID + 100 × (enum value
        /// + 1); for example, an enum value of 1 gives SkillID + 200.
        /// </summary>
        public int GetEffectID(CardType cardType, int sameNums)
        {
            if (cardType == CardType.ring)
            {
                return this.SkillID;
            }
            else
                return this.SkillID + 100 * (((int)cardType) + 1);
        }

        public void TriggerCardSkill(XmdsVirtual player, XmdsVirtual attacker, AttackSource source, SydeTix.Plugin.CardSkill.CardSkillData skillData, int sameNums)
        {
            // Before the spell fires, the shared registered template is tuned from VALUE2 at the
            // match count. Column 1 sets the duration, and the later columns set the attribute
            // amounts, which are stored negated.
            if (skillData.type == CardType.attack)
            {
                BuffTemplate bt = player.GetRegistBuff(Buff_2_1);
                bt.LifeTimeMS = mValue2_2.GetValue(sameNums - 1, 1);
                XmdsBuff_PropChange buff2 = player.GetRegisBuffVirtual(Buff_2_1, 0) as XmdsBuff_PropChange;
                buff2.CurrentValue = -mValue2_2.GetValue(sameNums - 1, 2);
            }
            else if (skillData.type == CardType.hp)
            {
                BuffTemplate bt = player.GetRegistBuff(Buff_4_1);
                bt.LifeTimeMS = mValue4_2.GetValue(sameNums - 1, 1);
                XmdsBuff_PropChange buff1 = player.GetRegisBuffVirtual(Buff_4_1, 0) as XmdsBuff_PropChange;
                buff1.CurrentValue = -mValue4_2.GetValue(sameNums - 1, 2);
                XmdsBuff_PropChange buff2 = player.GetRegisBuffVirtual(Buff_4_1, 1) as XmdsBuff_PropChange;
                buff2.CurrentValue = -mValue4_2.GetValue(sameNums - 1, 3);
            }
            // This is set before the spell launches so that the damage event raised by the spell
            // reads the matching table index.
            mTriggerCards = sameNums;
            unitLaunchSpell(player, attacker, this.GetEffectID(skillData.type, sameNums), true);
        }

        protected void unitLaunchSpell(XmdsVirtual launcher, XmdsVirtual attacker, int spellID, bool fromBody = true)
        {
            var ls = ComSpellTemplate.Instance().GetCardSpell(spellID);
            // The spell is centred on the launcher when fromBody is true or no attacker is given;
            // otherwise it is centred on the attacker. TriggerCardSkill always passes true.
            var affact = fromBody || attacker == null ? launcher : attacker;
            launcher.mUnit.Parent.unitLaunchSpell(XmdsSkillType.SKILL_CARD, launcher.mUnit, ls, affact.mUnit.X, affact.mUnit.Y);
        }

        protected override void OnInitSkillParam()
        {
            //玄武
            XmdsSkillData skillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(this.SkillID);
            InitData(skillData, out mValue0_1, XmdsSkillData.XmdsSkillDataKey.VALUE1);
            //朱雀
            skillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(this.SkillID + 100);
            InitData(skillData, out mValue1_1, XmdsSkillData.XmdsSkillDataKey.VALUE1);

            //白虎
            skillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(this.SkillID + 200);
            InitData(skillData, out mValue2_1, XmdsSkillData.XmdsSkillDataKey.VALUE1);
            InitData(skillData, out mValue2_2, XmdsSkillData.XmdsSkillDataKey.VALUE2);

            //青龙
            skillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(this.SkillID + 300);
            InitData(skillData, out mValue3_1, XmdsSkillData.XmdsSkillDataKey.VALUE1);
            InitData(skillData, out mValue3_2, XmdsSkillData.XmdsSkillDataKey.VALUE2);

            //麒麟
            skillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(this.SkillID + 400);
            InitData(skillData, out mValue4_1, XmdsSkillData.XmdsSkillDataKey.VALUE1);
            InitData(skillData, out mValue4_2, XmdsSkillData.XmdsSkillDataKey.VALUE2);
        }

        /// <summary>
        /// This overload keyed by skill level returns 0 for every input.
        /// </summary>
        public int GetEffectID(int skillLv, int sameNums)
        {
            return 0;
        }
    }
}
