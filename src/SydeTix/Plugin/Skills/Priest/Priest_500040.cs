/*
 * Implements a magic skill that sends two spells, treating damage stage 1 as damage and stage 2 as
 * healing. The damage percentage, flat bonus and threat are scaled by level from static XLS
 * values. OnInit registers both spells and a try-send callback on the caster. That callback limits
 * how many units the second spell can affect to the level-dependent Max_Count.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;


using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.XLS.Data;

using SydeTix.Plugin.Buffs;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Plugin.Skills.Priest
{
    public class Priest_500040 : XmdsSkillBase
    {
        public static int ID = 500040;//技能的定义ID

        #region 技能用到的数值由XLS读出来的数值

        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;
        public static XmdsSkillValue DM_1;
        public static XmdsSkillValue ThreatValue;
        /// <summary>
        /// Upper bound on the units the second spell in SpellGroup can affect; it is applied each
        /// time that spell is about to be sent.
        /// </summary>
        public static XmdsSkillValue Max_Count; 

        #endregion

        #region 技能用的到的其他参数
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Magic;
        /// <summary>
        /// The two spell template IDs. OnTrySendSpell recognises the second one by TemplateID, so
        /// their order matters.
        /// </summary>
        public static int[] SpellGroup = { 500040, 500041 };
        #endregion


        #region Override

        //技能编号
        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnRegistEvent()
        {
            RegistEvent(EventType.UseFormluaType, OnUseFormluaTypeEvent);

            base.OnRegistEvent();
        }

        //技能基础伤害系数
        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            int per = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = per;
        }

        //技能加值区
        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int skilldm = 0;
            skilldm = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = skilldm;
        }

        //技能攻击类型
        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        //技能仇恨值
        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        /// <summary>
        /// Stage IDs other than 1 and 2 leave UseFormulaType as it was.
        /// </summary>
        private void OnUseFormluaTypeEvent(BattleParams param)
        {
            if (param.AtkProp.DamagePerID == 1)
            {
                param.UseFormulaType = BattleParams.FormulaType.Damage;
            }
            if (param.AtkProp.DamagePerID == 2)
            {
                param.UseFormulaType = BattleParams.FormulaType.Heal;
            }
        }


        #endregion

        //技能初始化
        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            //先设定要施放的法术
            unit.RegistSendSpell(XmdsBattleSkill.GetSpellTemplate(SpellGroup[0]));
            unit.RegistSendSpell(XmdsBattleSkill.GetSpellTemplate(SpellGroup[1]));
            // The try-send callback is registered together with the GameSkill info. base.OnInit is
            // still called afterwards so the base class's setup runs.
            unit.RegistTrySendSpellEvent(OnTrySendSpell, info);
            base.OnInit(info, unit, ref template);
        }

        /// <summary>
        /// Only the second spell is changed. The level is looked up from the launcher's own copy of
        /// this skill on every send, so the limit follows the current skill level.
        /// </summary>
        private void OnTrySendSpell(ref SpellTemplate spell, XmdsVirtual launcher)
        {
            if (spell.TemplateID == SpellGroup[1])
            {
                int level = launcher.SkillHelper.GetGameSkill(this.SkillID).SkillLevel;
                // Example: if Max_Count evaluates to 5 at the launcher's level, the second spell
                // affects at most 5 units.
                spell.MaxAffectUnit = GetTargetFormulaValue(level, Max_Count); 
            } 
        }

        #region normal  Method

        //处理从XLS来得参数
        protected override void OnInitSkillParam()
        {
            XmdsSkillData xmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = xmdsSkillData.GetAtkType();
            InitData(xmdsSkillData, out DP_1, XmdsSkillData.XmdsSkillDataKey.DP_1);
            InitData(xmdsSkillData, out DP_up, XmdsSkillData.XmdsSkillDataKey.DP_1_up);
            InitData(xmdsSkillData, out DM_1, XmdsSkillData.XmdsSkillDataKey.DM_1);
            InitData(xmdsSkillData, out Max_Count, XmdsSkillData.XmdsSkillDataKey.skillParam_1);
            InitData(xmdsSkillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.threatValue);
        }

        #endregion
    }
}
