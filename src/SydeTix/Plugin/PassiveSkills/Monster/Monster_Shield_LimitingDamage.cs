/*
 * Gives monster owners staged damage-limiting shields tied to HP thresholds. OnInit looks up the
 * monster's data and copies two parallel lists: HP thresholds in PERER units (AbilityPerHPList)
 * and shield amounts (AbilityParList). Only when the lists are non-empty and of equal length does
 * it hook the on-hit-damage event and register a non-dispellable, non-harmful shield template
 * capped by LimitingDamage. When a hit drops HP below the current stage's threshold, the handler
 * sets the shield amount for the stage on the registered buff and reapplies the buff. State moves
 * from Init to Start, and to End once the last stage is reached, at which point the hook is
 * removed. Incoming damage is always returned unchanged.
 */
namespace SydeTix.Plugin.PassiveSkills.Monster
{
    using System;
    using System.Collections.Generic;
    using CommonAI.Zone.Formula;
    using XmdsCommon.Plugin;
    using XmdsCommonServer.Plugin;
    using XmdsCommonServer.Plugin.Units;
    using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
    using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
    using XmdsCommonServer.XLS.Data;
    using SydeTix.Plugin.Buffs;
    using SydeTix.Plugin.Skills;

    public class Monster_Shield_LimitingDamage : XmdsPassiveSkillBase
    {
        public static int ID = 999000;

        public static int LimitingDamage = 100;

        public static int Buff_ID = 999000;

        /// <summary>
        /// Used as LifeTimeMS of the shield template.
        /// </summary>
        public static int BuffLifeTime = 0x3b9ac9ff;

        /// <summary>
        /// Entry i of ConditionList pairs with entry i of ShieldList.
        /// </summary>
        private List<int> ConditionList = null;
        private List<int> ShieldList = null;

        /// <summary>
        /// Index of the current stage in both lists. GetTargetState never returns less than it, so
        /// it never decreases.
        /// </summary>
        private int ShieldState = 0;

        /// <summary>
        /// Init until the first shield is applied, Start while stages remain, End once the last
        /// stage is used and the hook is removed.
        /// </summary>
        private EventState State = EventState.Init;

        private XmdsVirtual mOwner = null;

        private int mUUID_1 = 0;

        public override int SkillID
        {
            get { return Monster_Shield_LimitingDamage.ID; }
        }

        protected override void OnInit(GameSkill skillInfo, XmdsVirtual owner)
        {
            mOwner = owner;
            // Owners that are not monsters get no hook and no shield.
            XmdsVirtual_Monster xmdsVirtual_Monster = owner as XmdsVirtual_Monster;
            if (xmdsVirtual_Monster != null)
            {
                int monsterID;
                XmdsInstanceMonster xmdsInstanceMonster = xmdsVirtual_Monster.mUnit as XmdsInstanceMonster;
                monsterID = xmdsInstanceMonster.MonsterID;
                MonsterData monsterData = XmdsDataMgr.GetInstance().GetMonsterData(owner.GetCurSceneType(), monsterID,
                    owner.GetUnitLv(), null, false);
                if (monsterData != null)
                {
                    this.ConditionList = new List<int>(monsterData.AbilityPerHPList);
                    this.ShieldList = new List<int>(monsterData.AbilityParList);
                    // Unequal or empty lists leave the skill inert, because neither the handler
                    // nor the buff is registered.
                    if (this.ConditionList.Count > 0 && this.ConditionList.Count == this.ShieldList.Count)
                    {
                        this.mUUID_1 = owner.RegistOnHitDamage(this.OnHandleOnHitDamage, skillInfo);
                        XmdsBuffPack xmdsBuffPack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
                        XmdsBuff_Shield_LimitingDamage xmdsBuff_Shield_LimitingDamage =
                            xmdsBuffPack.GetXmdsBuff(XmdsBuffProperties.XmdsBuffAbility.Shield_LimitingDamage) as
                                XmdsBuff_Shield_LimitingDamage;
                        xmdsBuff_Shield_LimitingDamage.AbsorbOverFlowDamage = false;
                        xmdsBuff_Shield_LimitingDamage.LimitingDamage = LimitingDamage;
                        var mBuffTemplate = xmdsBuffPack.mBuffTemplate;
                        (mBuffTemplate.Properties as XmdsBuffProperties).Dispelled = false;
                        mBuffTemplate.LifeTimeMS = BuffLifeTime;
                        mBuffTemplate.IsHarmful = false;
                        xmdsBuffPack.BindTemplateAndDispose();
                        owner.RegistSendBuff(mBuffTemplate);
                    }
                }
            }
        }

        /// <summary>
        /// Picks the stage for the post-hit HP, not the current HP.
        /// </summary>
        private int GetTargetState(int maxHP, int curHP, float damage)
        {
            int num = -1;
            int num2 = (int)(curHP - damage);
            // The result is the post-hit HP fraction, scaled by PERER and truncated.
            float num3 = num2 / (float)maxHP;
            num3 = (int)(num3 * XmdsDamageCalculator.PERER);
            // Counts the thresholds that are above the scaled fraction, starting from -1. With
            // thresholds {7000, 4000, 1000} and a fraction of 3500, two entries are above it and
            // num becomes 1. A fraction above every threshold gives -1.
            for (int i = 0; i < this.ConditionList.Count; i++)
            {
                if (num3 < (float)this.ConditionList[i])
                {
                    num++;
                }
            }
            // The value is clamped at the current stage, so a heal cannot move the shield back to
            // an earlier stage.
            num = Math.Max(num, this.ShieldState);
            return num;
        }

        private float OnHandleOnHitDamage(float damage, XmdsVirtual hitter, XmdsVirtual attacker, AttackSource source, GameSkill sk, ref XmdsVirtual.AtkResult result)
        {
            if (this.State == EventState.End)
            {
                return damage;
            }
            int maxHP = hitter.mUnit.MaxHP;
            int currentHP = hitter.mUnit.CurrentHP;
            int num = 0;
            // Threshold of the current stage. With MaxHP 20000 and a threshold equal to half of
            // PERER, the threshold is 10000.
            num = (int)(maxHP * (this.ConditionList[this.ShieldState] * 1f / XmdsDamageCalculator.PERER));
            if (currentHP - damage < (float)num)
            {
                int targetState = this.GetTargetState(maxHP, currentHP, damage);
                // On the first crossing, stage 0 is applied even if the hit skips past several
                // thresholds. targetState is not used in this branch.
                if (this.State == EventState.Init)
                {
                    XmdsBuff_Shield_LimitingDamage xmdsBuff_Shield_LimitingDamage =
                        this.mOwner.GetRegisBuffVirtual(Monster_Shield_LimitingDamage.Buff_ID, 0) as
                            XmdsBuff_Shield_LimitingDamage;
                    // The amount is written into the registered buff instance, and the buff is
                    // then removed and added again so that the new amount takes effect.
                    xmdsBuff_Shield_LimitingDamage.AbsorbDamageSum = this.ShieldList[this.ShieldState];
                    this.mOwner.mUnit.removeBuff(Monster_Shield_LimitingDamage.Buff_ID, "code");
                    this.mOwner.mUnit.AddBuff(Monster_Shield_LimitingDamage.Buff_ID);
                    this.State = EventState.Start;
                    // With a single-entry list, this first application is also the last, and the
                    // hook is removed immediately.
                    if (this.ShieldState + 1 >= this.ConditionList.Count)
                    {
                        this.State = EventState.End;
                        this.mOwner.UnRegistOnHitDamage(this.mUUID_1);
                    }
                }
                else if (targetState != this.ShieldState)
                {
                    this.ShieldState = targetState;
                    XmdsBuff_Shield_LimitingDamage xmdsBuff_Shield_LimitingDamage2 =
                        this.mOwner.GetRegisBuffVirtual(Monster_Shield_LimitingDamage.Buff_ID, 0) as
                            XmdsBuff_Shield_LimitingDamage;
                    xmdsBuff_Shield_LimitingDamage2.AbsorbDamageSum = this.ShieldList[this.ShieldState];
                    this.mOwner.mUnit.removeBuff(Monster_Shield_LimitingDamage.Buff_ID, "code");
                    this.mOwner.mUnit.AddBuff(Monster_Shield_LimitingDamage.Buff_ID);
                    this.State = EventState.Start;
                    if (this.ShieldState + 1 >= this.ConditionList.Count)
                    {
                        this.State = EventState.End;
                        this.mOwner.UnRegistOnHitDamage(this.mUUID_1);
                    }
                }
            }
            return damage;
        }

        public enum EventState : byte
        {
            Init,

            Start,

            End
        }
    }
}
