/*
 * Implements a near-attack monster skill whose damage uses a level-scaled percentage plus a fixed
 * modifier. OnInit registers buff 100040 on the unit as a non-harmful ignore-control buff with a
 * 3000 ms lifetime. It also subscribes OnStateEndEvent to the unit's state-skill end. When the
 * ending state belongs to this skill, that handler removes the buff from its owner. The damage
 * numbers are static values loaded by OnInitSkillParam.
 */
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using SydeTix.Plugin.Buffs;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin.Units;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI;

//圣石兵 圣石守卫
namespace SydeTix.Plugin.Skills.Monster
{
    public class Monster_10170403 : XmdsSkillBase
    {
        public static int ID = 10170403;

        public override int SkillID { get { return ID; } }

        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.NearAtk;

        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;
        public static XmdsSkillValue DM_1;
        public static XmdsSkillValue ThreatValue;

        public static int Buff_ID = 100040;
        /// <summary>
        /// This is the buff's lifetime in milliseconds, fixed in code and not read from data.
        /// </summary>
        public static int Buff_Time = 3000;

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            // The handler checks the ending state's skill ID before it acts, because the
            // subscription is made on the unit.
            unit.RegistStateSkillEndEvent(OnStateEndEvent, info, false);
            XmdsBuffPack buffPack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            XmdsBuff_IngoreCtrl buff = (XmdsBuff_IngoreCtrl)buffPack.GetXmdsBuff(XmdsBuffProperties.XmdsBuffAbility.IgnoreControl);
            // The ignore-control-ability mode is chosen before the pack is bound.
            buff.BuffUseType = (int)XmdsBuff_IngoreCtrl.Xmds_IngoreCtrlBuffType.IgnoreControlAbility;

            BuffTemplate bt = buffPack.mBuffTemplate;
            bt.LifeTimeMS = Buff_Time;
            bt.IsHarmful = false;
            // Binding happens after the lifetime and the harmful flag are set, so the registered
            // template carries both.
            buffPack.BindTemplateAndDispose();
            unit.RegistSendBuff(bt);
        }

        protected virtual void OnStateEndEvent(XmdsVirtual owner, InstanceUnit.StateSkill state, GameSkill gs)
        {
            if (state.SkillData.ID == SkillID)
            {
                owner.mUnit.removeBuff(Buff_ID, "code");
            }
        }
        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            int per = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = per;
        }

        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            // The fixed damage modifier comes from the DM_Fix column for this level.
            int DM = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = DM;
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
            XmdsSkillData xsd = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = xsd.GetAtkType();
            InitData(xsd, out DP_1, XmdsSkillData.XmdsSkillDataKey.DamagePer);
            InitData(xsd, out DP_up, XmdsSkillData.XmdsSkillDataKey.DamagePer_Up);
            InitData(xsd, out DM_1, XmdsSkillData.XmdsSkillDataKey.DM_Fix);
            InitData(xsd, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }
}
