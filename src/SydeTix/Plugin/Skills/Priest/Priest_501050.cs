/*
 * A magic damage skill whose hit with DamagePerID 1 deals no formula damage. Instead it puts a
 * buff on the caster that raises defense by a percent, changes move speed and attaches a hit
 * callback. The callback drains a share of the hit unit's maximum MP and, once MP runs out, blocks
 * that unit's current skill state. OnInit registers the buff template and a handler that removes
 * the buff when a skill state of this skill ends, so the buff lasts no longer than that state or
 * its own lifetime, whichever ends first. Every value is read at the base skill level from statics
 * filled in OnInitSkillParam.
 */
using XmdsCommonServer.XLS.Data;
using CommonAI.Zone;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using CommonAI.Zone.Instance;
using SydeTix.Plugin.Buffs;


namespace SydeTix.Plugin.Skills.Priest
{
    public class Priest_501050 : XmdsSkillBase
    {
        public static int ID = 501050;
        public override int SkillID
        {
            get
            {
                return ID;
            }
        }
        /// <summary>
        /// Default only; OnInitSkillParam replaces it with the attack type from the skill data.
        /// </summary>
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Mag;
        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;
        public static XmdsSkillValue DM_1;
        public static XmdsSkillValue BuffLifeTime;
        public static XmdsSkillValue MPCost;
        /// <summary>
        /// Also the ID of the registered buff, whose sub-effects 0, 1 and 2 are configured in
        /// OnSkillLogicEvent.
        /// </summary>
        public static int Buff_1 = 501050;
        public static XmdsSkillValue DefUp;
        public static XmdsSkillValue SpeedUp;
        public static XmdsSkillValue ThreatValue;
        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            int per = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = per;
        }
        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int max = 0;
            max = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = max;
        }
        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }
        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }
        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            unit.RegistStateSkillEndEvent(OnStateEndEvent, info);

            XmdsBuffPack buffP = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_1);
            BuffTemplate bt = buffP.mBuffTemplate;
            bt.FirstTimeEnable = false;
            buffP.BindTemplateAndDispose();
            bt.IsHarmful = false;

            unit.RegistSendBuff(bt);
        }
        protected override void OnSkillLogicEvent(BattleParams param)
        {
            if (param.AtkProp.DamagePerID == 1)
            {
                // Turning the formula off keeps this hit from dealing damage, so it only applies
                // the buff.
                param.UseFormulaType = BattleParams.FormulaType.None;

                // Sub-effect 0 raises Def by a percent taken from DefUp.
                XmdsBuff_PropChange buff = param.Attacker.GetRegisBuffVirtual(Buff_1, 0) as XmdsBuff_PropChange;
                buff.IsPercent = true;
                buff.CurentChangeType = (int)BattleParams.BonusPropType.Def;
                buff.CurrentValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, DefUp);

                // Sub-effect 1 takes its percent from SpeedUp; sub-effect 2 carries the MP drain
                // callback.
                XmdsBuff_MoveSpeedChange buff2 = param.Attacker.GetRegisBuffVirtual(Buff_1, 1) as XmdsBuff_MoveSpeedChange;
                buff2.ChangePercent = GetTargetFormulaValue(param.GameSkill.SkillLevel, SpeedUp);
                XmdsBuffBase buffOnHit = param.Attacker.GetRegisBuffVirtual(Buff_1, 2) as XmdsBuffBase;
                buffOnHit.SetOnHitCallBack(param.GameSkill, OnXmdsBuffHitEvent);

                BuffTemplate bt = param.Attacker.GetRegistBuff(Buff_1);
                bt.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);

                // Added to the caster itself, with no separate source unit.
                param.Attacker.mUnit.AddBuff(Buff_1);

            }
        }

        private void OnXmdsBuffHitEvent(BattleParams param)
        {
            //按比例扣MP
            float per = 1f * GetTargetFormulaValue(param.GameSkill.SkillLevel, MPCost) / 
                XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator.XmdsDamageCalculator.PERER;
            // A table value of one twentieth of PERER gives 0.05, so a unit with 2000 max MP loses
            // 100; the cast drops any fraction.
            int cost = (int)(param.Hitter.mUnit.MaxMP * per);
            param.Hitter.AddMP(-cost, false);
            // When the drain empties MP, the unit's skill in progress is blocked; a unit that is
            // not in a skill state is left alone.
            if (param.Hitter.mUnit.CurrentMP <= 0)
            {
                InstanceUnit.StateSkill state = param.Hitter.mUnit.CurrentState as InstanceUnit.StateSkill;
                if (state != null)
                {
                    state.block();
                }
            }
        }

        private void OnStateEndEvent(XmdsVirtual owner, InstanceUnit.StateSkill state, GameSkill gs)
        {
            // Other skills ending on the same unit leave the buff in place.
            if (state.SkillData.ID == ID)
            {
                owner.mUnit.removeBuff(Buff_1, "code");
            }
        }
        protected override void OnInitSkillParam()
        {
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            // The attack type is read from data before the values, overriding the field default.
            AtkType_1 = data.GetAtkType();
            InitData(data, out DP_1, XmdsSkillData.XmdsSkillDataKey.DamagePer1);
            InitData(data, out DP_up, XmdsSkillData.XmdsSkillDataKey.DamageUp1);
            InitData(data, out DM_1, XmdsSkillData.XmdsSkillDataKey.DamageMod1);
            InitData(data, out MPCost, XmdsSkillData.XmdsSkillDataKey.Value1);
            InitData(data, out DefUp, XmdsSkillData.XmdsSkillDataKey.Value2);
            InitData(data, out SpeedUp, XmdsSkillData.XmdsSkillDataKey.Value3);
            InitData(data, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.LifeTime1);
            InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
    
            

        }
    }
}
