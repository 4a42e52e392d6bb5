/*
 * Implements a protective skill that puts an absorb-damage shield buff on the hit unit instead of
 * dealing damage. The shield amount comes from a random roll within the caster's magic attack
 * range, scaled by the skill's damage percentage and flat bonus. Its duration is the XLS lifetime
 * at the current level. OnInit registers the buff template, marked not harmful, on the caster, and
 * OnSkillLogicEvent sets up the buff and applies it on each hit.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;


using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.XLS.Data;

using SydeTix.Plugin.Buffs;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;

namespace SydeTix.Plugin.Skills.Priest
{
    /// <summary>
    /// 神圣加护
    /// </summary>
    public class Priest_500050 : XmdsSkillBase
    {
        public static int ID = 500050;//技能的定义ID

        #region 技能用到的数值由XLS读出来的数值

        /// <summary>
        /// Shield duration in milliseconds, written onto the registered template before each
        /// application.
        /// </summary>
        public static XmdsSkillValue BuffLifeTime;

        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;
        public static XmdsSkillValue DM_1;
        public static XmdsSkillValue ThreatValue;

        #endregion

        #region 技能用的到的其他参数
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Magic;

        public static int Buff_1 = 500050;
        #endregion


        #region Override

        //技能编号
        public override int SkillID
        {
            get { return ID; }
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


        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // FormulaType.None is set here as well as in OnUseFormluaTypeEvent, so no damage
            // formula is applied to the unit this hit lands on.
            param.UseFormulaType = BattleParams.FormulaType.None;

            XmdsBuff_Shield_AbsorbDamage buff = (XmdsBuff_Shield_AbsorbDamage)param.Attacker.GetRegisBuffVirtual(Buff_1,0);
            
            
            // Picks a value between the caster's MinMag and MaxMag using the unit's random source
            // as the base shield amount.
            int damage = XmdsDamageCalculator.GetValueFromRange(param.Attacker.mUnit.RandomN,
                                        param.Attacker.MirrorProp.MinMag, param.Attacker.MirrorProp.MaxMag);
            // SkillDamagePer and SkillDamageModify are read from param, so this depends on the
            // percentage and bonus handlers having filled them earlier for the same hit.
            damage = XmdsDamageCalculator.GetSkillDamage(
                damage, param.SkillDamagePer,
                (param.SkillDamageModify + param.DamageModifyAdd));

            // The absorb total is set on the registered buff virtual before the buff is added, so
            // the shield carries this cast's value.
            buff.AbsorbDamageSum = damage;

            BuffTemplate buffT = param.Attacker.GetRegistBuff(Buff_1);
            buffT.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);

            param.Hitter.mUnit.AddBuff(Buff_1, param.Attacker.mUnit);
           
        }

        protected override void OnRegistEvent()
        {
            RegistEvent(EventType.UseFormluaType, OnUseFormluaTypeEvent);

            base.OnRegistEvent();
        }

        private void OnUseFormluaTypeEvent(BattleParams param)
        {
            param.UseFormulaType = BattleParams.FormulaType.None;
        }

        #endregion

        //技能初始化
        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            // Prepared at init; OnSkillLogicEvent later fetches both the buff virtual and the
            // template by Buff_1.
            XmdsBuffPack pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_1);
            BuffTemplate buff = pack.mBuffTemplate;
            buff.IsHarmful = false;
            pack.BindTemplateAndDispose();
            unit.RegistSendBuff(buff);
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
            InitData(xmdsSkillData, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.buffLifeTime_1);
            InitData(xmdsSkillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.threatValue);
        }

        #endregion
    }
}
