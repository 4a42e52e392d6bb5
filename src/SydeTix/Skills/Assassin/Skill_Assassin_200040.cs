/*
 * Defines a melee skill that spends the stacks built by Assassin_200010 for bonus damage.
 * OnRegistEvent adds a SkillDamageAdd handler, which multiplies a per-stack bonus by the
 * attacker's overlay level of buff 200010. OnInit registers a state-skill-end handler, so buff
 * 200010 is taken off the caster when a state skill with this ID ends. Percent, flat modifier,
 * bonus and threat are static values loaded from the table row for ID.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS;
using XmdsCommonServer.XLS.Data;

namespace SydeTix.Plugin.Skills.Assassin
{
    public class Assassin_200040 : XmdsSkillBase
    {
        public new static int ID = 200040;
        public static XmdsCommonServer.Plugin.XmdsVirtual.AttackType AtkType_1 = XmdsCommonServer.Plugin.XmdsVirtual.AttackType.NEAR_ATTACK;

        /// <summary>
        /// 目标buffID
        /// </summary>
        public static int TargetBuffID = 200010;
        
        public static XmdsSkillValue DP_1;

        public static XmdsSkillValue DP_up;
        public static XmdsSkillValue DM_1;
        /// <summary>
        /// 伤害系数
        /// </summary>
        public static XmdsSkillValue Damage_up;

        public static XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get { return ID; }

        }
        protected override void OnRegistEvent()
        {
            // Adds the damage-add handler on top of the events the base class registers.
            RegistEvent(EventType.SkillDamageAdd, OnSkillDamageAddEvent);

            base.OnRegistEvent();
        }
        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            var dp = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = dp;
        }
        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int dm = 0;
            dm = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = dm;
        }
        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        private void OnSkillDamageAddEvent(BattleParams param)
        {
            var buff = param.Attacker.mUnit.GetBuffByID(TargetBuffID);
            if (buff != null)
            {
                // OverlayLevel plus one is the multiplier. With OverlayLevel 2 and a Damage_up
                // value of 150, SkillDamageAdd becomes 150 * 3 = 450. Without the buff,
                // SkillDamageAdd is left as it was.
                var ol = buff.OverlayLevel + 1;
                var ad = GetTargetFormulaValue(param.GameSkill.SkillLevel, Damage_up);

                param.SkillDamageAdd = ad * ol;
            }
        }

        protected virtual void OnStateEndEvent(XmdsCommonServer.Plugin.XmdsVirtual owner, 
            InstanceUnit.StateSkill state, GameSkill gs)
        {
            // Compares with the static ID 200040 rather than SkillID, so only state skills with
            // that exact ID trigger the removal.
            if (state.SkillData.ID == ID)
            {
                // Takes buff 200010 off the caster when this skill's state ends, so later uses
                // find no buff until Assassin_200010 adds it again.
                owner.mUnit.removeBuff(TargetBuffID,"code");
            }
        }

        protected override void OnInit(GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref SkillTemplate template)
        {
            // Hooks OnStateEndEvent for this unit and skill.
            unit.RegistStateSkillEndEvent(OnStateEndEvent, info, false);
        }

   

        protected override void OnInitSkillParam()
        {
            var data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            AtkType_1 = data.GetAtkType();
            InitData(data, out DP_1, XmdsSkillData.XmdsSkillDataKey.DP1_VALUE);

            InitData(data, out DP_up, XmdsSkillData.XmdsSkillDataKey.DP1_LVL_VALUE);
            
            InitData(data, out DM_1, XmdsSkillData.XmdsSkillDataKey.DM1_VALUE);

            // Per-stack bonus read from FORMULA_VALUE3 of the table row.
            InitData(data, out Damage_up, XmdsSkillData.XmdsSkillDataKey.FORMULA_VALUE3);

            InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.THREATE_VALUE);

        }
    }
}
