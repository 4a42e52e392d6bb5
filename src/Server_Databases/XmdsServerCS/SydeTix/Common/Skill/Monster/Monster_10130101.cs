/*
 * Defines a monster skill that deals percentage damage and may also inflict a bleed buff, Buff_ID
 * 1050. OnInit takes the buff pack's template, marks it harmful and registers it on the unit as a
 * buff it sends. OnSkillLogicEvent looks that buff up on the attacker by Buff_ID, sets its
 * periodic damage and lifetime for the skill level, and adds it to the hit unit. OnInitSkillParam
 * fills the static per-level values that every hook reads.
 */
using CommonAI.Zone;
using XmdsCommon.Plugin;
using static XmdsCommonServer.Plugin.XmdsVirtual;
using XmdsCommonServer.XLS.Data;
using SydeTix;
using SydeTix.Plugin.Buffs;
using SydeTix.Plugin.Skills.Monster;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Plugin.Skills.Monster
{
    public class Monster_10130101 : XmdsSkillBase
    {
        public static int ID = 10130101;
        public static AttackType AtkType_1 = (AttackType)1;

        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;
        public static int Buff_ID = 1050;
        public static XmdsSkillValue Buff_Rate;
        public static XmdsSkillValue BuffLifeTime;
        public static XmdsSkillValue BuffDamageHP;
        public static XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            int value = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = value;
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {            
            // RandomPercent is rolled against Buff_Rate at the skill level; if the roll fails, no
            // bleed is applied and nothing below runs.
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate)))
            {
                UnitBuff ubuff = param.Attacker.GetRegisBuffVirtual(Buff_ID);
                if (ubuff != null)
                {
                    XmdsBuff_Bleed bt = ubuff as XmdsBuff_Bleed;
                    int damage = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffDamageHP);
                    // Raw bleed damage from BuffDamageHP goes through the damage calculator as
                    // magic damage from attacker to hitter.
                    damage = XmdsDamageCalculator.GetDamage(damage, XmdsCommonServer.Plugin.XmdsVirtual.AttackType.MAGIC, param.Attacker, param.Hitter);
                    // The total is split over the whole seconds of the lifetime using integer
                    // division: 3000 damage with a 5000 ms lifetime gives 5000 / 1000 = 5 and a
                    // ChangeValue of 600.
                    bt.ChangeValue = damage / (GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime) / 1000);
                }
                BuffTemplate bt1 = param.Attacker.GetRegistBuff(Buff_ID);
                // The lifetime is written to the registered template before AddBuff, so the buff
                // applied next carries this level's duration.
                bt1.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);
                param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
            }            
        }

        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            XmdsBuffPack pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            XmdsBuff_Bleed xt = (XmdsBuff_Bleed)pack.GetXmdsBuff(XmdsBuffProperties.XmdsBuffAbility.Bleed);
            BuffTemplate bt = pack.mBuffTemplate;
            pack.BindTemplateAndDispose();
            bt.IsHarmful = true;            
            // Registers the harmful bleed template on the unit so the logic hook can later find it
            // by Buff_ID.
            unit.RegistSendBuff(bt);
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData data = XmdsCommonServer.Plugin.XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = data.GetAtkType();
            InitData(data, out DP_1, XmdsSkillData.XmdsSkillDataKey.SE_Value_7);
            InitData(data, out DP_up, XmdsSkillData.XmdsSkillDataKey.SE_Value_8);
            // BuffDamageHP, BuffLifeTime and Buff_Rate come from SE_Value_14, 12 and 11; the
            // lifetime is treated as milliseconds both for LifeTimeMS and for the per-second
            // split.
            InitData(data, out BuffDamageHP, XmdsSkillData.XmdsSkillDataKey.SE_Value_14);
            InitData(data, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.SE_Value_12);
            InitData(data, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.SE_Value_11);
            InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.mReactionScore);
        }
    }    
}
