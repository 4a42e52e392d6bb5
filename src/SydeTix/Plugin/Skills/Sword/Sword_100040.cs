/*
 * Defines a single-target physical skill that deals half the usual formula damage and gives the
 * caster a non-harmful buff that is cleared when the skill's state ends. OnInit registers the buff
 * template with a fixed 3000 ms lifetime. It also subscribes OnStateEndEvent, which removes the
 * buff once a state skill whose ID matches SkillID ends. Both SkillID and the handler are virtual,
 * so a derived skill reuses the subscription and the removal under its own ID. OnInitSkillParam
 * loads the damage and threat formulas from the data row for ID.
 */
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.XLS;

namespace SydeTix.Plugin.Skills.Sword
{
    /// <summary>
    /// 怒气斩
    /// </summary>
    public class Sword_100040 : XmdsSkillBase
    {
        public  static int ID = 100040;

        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.PhysAttackSingle;

        public static XmdsSkillValue DP_1, DP_up, DM_1, ThreatValue;

        /// <summary>
        /// Buff_ID equals the skill ID; Buff_Time is a fixed lifetime in milliseconds and is not
        /// read from the skill data.
        /// </summary>
        public static int Buff_ID = 100040, Buff_Time = 3000;

      

        #region 公共属性

        public override int SkillID
        {
            get
            {
                return ID;
            }
        }
        #endregion

        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
           
            // The handler is passed as a virtual method, so a derived class's override is the one
            // that runs.
            unit.RegistStateSkillEndEvent(OnStateEndEvent, info, false);
                       
            SydeTix.Plugin.Buffs.XmdsBuffPack pack = SydeTix.Plugin.Buffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            // Takes the buff part stored under ability 21 from the pack and sets its use type
            // before the template is bound.
            SydeTix.Plugin.Buffs.XmdsBuff_IngoreCtrl ctrl= (SydeTix.Plugin.Buffs.XmdsBuff_IngoreCtrl)pack.GetXmdsBuff((XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffAbility)21);

            ctrl.BuffUseType = 2;
            CommonAI.Zone.BuffTemplate template1 = pack.mBuffTemplate;
            template1.LifeTimeMS = Buff_Time;
            template1.IsHarmful = false;
            pack.BindTemplateAndDispose();
            unit.RegistSendBuff(template1);
                 
        }

        protected virtual void OnStateEndEvent(XmdsCommonServer.Plugin.XmdsVirtual owner, CommonAI.Zone.Instance.InstanceUnit.StateSkill state, XmdsCommon.Plugin.GameSkill gs)
        {
            // Compares with the virtual SkillID, so under a derived skill only that skill's state
            // ending removes the buff.
            if (state.SkillData.ID == SkillID)
            {
                owner.mUnit.removeBuff(Buff_ID,"code");
            }
        }

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // Integer division halves and truncates: a formula result of 15001 becomes 7500.
            int value = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel)/2;
            param.SkillDamagePer = value;


        }


        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            // The damage modifier is halved and truncated in the same way as the damage percent.
            int value = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1) / 2;
            param.SkillDamageModify = value;
        }


        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData skillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            AtkType_1 = skillData.GetAtkType();

            InitData(skillData, out DP_1, XmdsSkillData.XmdsSkillDataKey.Tag6);
            InitData(skillData, out DP_up, XmdsSkillData.XmdsSkillDataKey.Tag7);
            InitData(skillData, out DM_1, XmdsSkillData.XmdsSkillDataKey.Tag9);
            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.Tag1);
        }
    }
}
