/*
 * Saves the owner from lethal hits on a cooldown, rather than only once. OnInit registers the buff
 * template with a lifetime based on the level at init, starts the base timer with the CD_Time
 * formula value and hooks the on-hit-damage event. When the timer is not in cooldown and a hit
 * would be lethal, the handler cancels the damage, sets HP to 1 and sends a Destructive float tip.
 * It then applies a flat DAMAGE_SUFFER_RANGE buff, heals a percentage of MaxHP and restarts the
 * cooldown. The buff value and the heal are computed from the hitter's current skill level.
 */
namespace SydeTix.Plugin.PassiveSkills
{
    using System;
    using CommonAI.Zone;
    using XmdsCommon.Plugin;
    using XmdsCommonServer.Plugin;
    using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
    using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
    using XmdsCommonServer.XLS.Data;
    using SydeTix.Plugin.Buffs;
    using SydeTix.Plugin.Skills;

    public class Priest_501060_Passive : XmdsPassiveSkillBase
    {
        public static int ID = 501060;

        public static int Buff_ID = 501060;

        public static XmdsSkillValue Buff_Value;

        public static XmdsSkillValue AddHPPercent;

        public static XmdsSkillValue BuffLifeTime;

        public static XmdsSkillValue CD_Time;

        /// <summary>
        /// Id of the hit-damage registration, removed in OnDispose.
        /// </summary>
        private int mUUID = 0;

        public override int SkillID
        {
            get { return Priest_501060_Passive.ID; }
        }

        protected override void OnInit(GameSkill skillInfo, XmdsVirtual owner)
        {
            XmdsBuffPack xmdsBuffPack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            BuffTemplate mBuffTemplate = xmdsBuffPack.mBuffTemplate;
            mBuffTemplate.IsHarmful = false;
            // The lifetime is fixed here from the level at init. A later level change does not
            // update it.
            mBuffTemplate.LifeTimeMS = this.GetTargetFormulaValue(skillInfo.SkillLevel, BuffLifeTime);
            owner.RegistSendBuff(mBuffTemplate);
            xmdsBuffPack.BindTemplateAndDispose();
            // The base timer set up here drives IsCD and RestartTimer in the handler.
            this.SetTimer(this.GetTargetFormulaValue(skillInfo.SkillLevel, CD_Time));
            this.mUUID = owner.RegistOnHitDamage(this.OnHandleOnHitDamage, skillInfo);
        }

        private float OnHandleOnHitDamage(float damage, XmdsVirtual hitter, XmdsVirtual attacker, CommonAI.Zone.Formula.AttackSource source, GameSkill sk, ref XmdsVirtual.AtkResult result)
        {
            if (!this.IsCD)
            {
                // Uses <=, so a hit that exactly empties HP also triggers the save.
                if (hitter.mUnit.CurrentHP - damage <= 0f)
                {
                    // Both sides are told about the full damage even though it is zeroed next.
                    attacker.SendHPChangeMessage(hitter.mUnit.ID, (int)(-damage));
                    hitter.SendHPChangeMessage(hitter.mUnit.ID, (int)(-damage));
                    damage = 0f;
                    hitter.mUnit.CurrentHP = 1;
                    BattleFloatTipsEventB2C hmsg = new BattleFloatTipsEventB2C();
                    hmsg.Type = XmdsConstConfig.BattleFloatTipsType.Destructive;
                    hitter.SendBattleFloatTipsEventB2C(hmsg);
                    // The buff and heal values use the level found on the hitter's entry for this
                    // skill, not the sk parameter.
                    GameSkill gameSkill = hitter.SkillHelper.GetGameSkill(this.SkillID);
                    XmdsBuff_PropChange xmdsBuff_PropChange =
                        hitter.GetRegisBuffVirtual(Priest_501060_Passive.Buff_ID, 0) as XmdsBuff_PropChange;
                    // A flat value rather than a percentage, written into the registered buff
                    // instance just before AddBuff.
                    xmdsBuff_PropChange.IsPercent = false;
                    xmdsBuff_PropChange.CurrentValue = this.GetTargetFormulaValue(gameSkill.SkillLevel, Buff_Value);
                    xmdsBuff_PropChange.CurentChangeType = CommonAI.Zone.Formula.AttackJobType.DAMAGE_SUFFER_RANGE;
                    hitter.mUnit.AddBuff(Priest_501060_Passive.Buff_ID, hitter.mUnit);
                    float num = this.GetTargetFormulaValue(gameSkill.SkillLevel, AddHPPercent);
                    num /= XmdsDamageCalculator.PERER;
                    // The heal is a share of MaxHP: a formula value of one fifth of PERER with
                    // MaxHP 10000 gives num2 2000, added on top of the 1 HP left.
                    int num2 = (int)(num * hitter.mUnit.MaxHP);
                    hitter.AddHP(num2, hitter.mUnit, true);
                    // Restarts the cooldown, so another lethal hit before it ends goes through
                    // normally.
                    base.RestartTimer();
                }
            }
            return damage;
        }

        protected override void OnDispose(XmdsVirtual owner)
        {
            owner.UnRegistOnHitDamage(this.mUUID);
        }

        protected override void OnInitSkillParam()
        {
            // The data keys are not in order: value 1 is the buff, value 3 the heal, value 2 the
            // lifetime and value 4 the cooldown.
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(Priest_501060_Passive.ID);
            this.InitData(data, out Priest_501060_Passive.Buff_Value,
                XmdsSkillData.XmdsSkillDataKey.Spell_Value1);
            this.InitData(data, out Priest_501060_Passive.AddHPPercent,
                XmdsSkillData.XmdsSkillDataKey.Spell_Value3);
            this.InitData(data, out Priest_501060_Passive.BuffLifeTime,
                XmdsSkillData.XmdsSkillDataKey.Spell_Value2);
            this.InitData(data, out Priest_501060_Passive.CD_Time,
                XmdsSkillData.XmdsSkillDataKey.Spell_Value4);
        }
    }
}
