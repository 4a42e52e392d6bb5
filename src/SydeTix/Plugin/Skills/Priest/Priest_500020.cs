/*
 * Implements a magic attack skill that, on its first damage stage, may put a bleed buff on the
 * target; the bleed's per-second value comes from an XLS amount run through the magic damage
 * formula. OnInit prepares two harmful buff templates on the caster, and OnSkillLogicEvent rolls
 * the chance and sets up the bleed before adding it. Every handler reads the static values that
 * OnInitSkillParam loads. A registered event also sets the hit chance bonus to the calculator's
 * PERER constant.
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
    public class Priest_500020 : XmdsSkillBase
    {
        public static int ID = 500020;//技能的定义ID

        #region 技能用到的数值由XLS读出来的数值

        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;

        public static XmdsSkillValue DM_1;

        public static XmdsSkillValue ThreatValue;
       
        /// <summary>
        /// Bleed duration in milliseconds; OnSkillLogicEvent divides it by 1000 to get the whole
        /// seconds the damage is spread over.
        /// </summary>
        public static XmdsSkillValue Buff_LifeTime;
        public static XmdsSkillValue Buff_Value;
        public static XmdsSkillValue Buff_Rate;

        #endregion

        #region 技能用的到的其他参数

        //技能攻击类型
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Magic;

        //buff编号
        public static int Buff_1 = 500020;
        /// <summary>
        /// Buff_2 is registered on the caster in OnInit alongside Buff_1, but only Buff_1 is
        /// configured and applied in this file.
        /// </summary>
        public static int Buff_2 = 500021;

        #endregion

        #region Override

        //技能编号
        public override int SkillID
        {
            get { return ID; }
        }

        /// <summary>
        /// Adds a HitRateAdd handler; base.OnRegistEvent is still called so the base class's own
        /// registrations also take place.
        /// </summary>
        protected override void OnRegistEvent()
        {
            //增加命中率
            RegistEvent(EventType.HitRateAdd, OnHitRateAddEvent);
            base.OnRegistEvent();
        }

        private void OnHitRateAddEvent(BattleParams param)
        {
            // HitAdd is assigned, not added to, so any earlier value in param is replaced.
            param.HitAdd = (int)XmdsDamageCalculator.PERER;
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

        //神态系的加持类buff用的时机点都是OnInit的时候,这样玩家放过加持类技能以后,任何技能使用都不用在做一次buff附加了
        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            // Each pack's template is marked harmful, bound, then registered on the caster under
            // its ID, which is the ID OnSkillLogicEvent later uses to fetch the buff virtual and
            // template.
            XmdsBuffPack pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_1);
            BuffTemplate buff = pack.mBuffTemplate;
            buff.IsHarmful = true;
            pack.BindTemplateAndDispose();
            unit.RegistSendBuff(buff);

            pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_2);
            buff = pack.mBuffTemplate;
            buff.IsHarmful = true;
            pack.BindTemplateAndDispose();
            unit.RegistSendBuff(buff);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // Only damage stage 1 can apply the bleed; other stages of the same cast skip it.
            if (param.AtkProp.DamagePerID == 1)
            {
                // Buff_Rate at this level is the percentage handed to the caster's random roll.
                if (param.Attacker.RandomPercent((int)GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate)))
                {
                    XmdsBuff_Bleed Buff = (XmdsBuff_Bleed)param.Attacker.GetRegisBuffVirtual(Buff_1,0);
                    // The raw XLS amount goes through the magic damage calculation between
                    // attacker and target, so the bleed scales with both units' stats.
                    int damage = GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Value);
                    damage = XmdsDamageCalculator.GetDamage(damage, XmdsVirtual.AttackType.Magic, param.Attacker, param.Hitter);

                    // Both divisions are integer. Example: damage 700 with a lifetime of 3500 ms
                    // gives 3500 / 1000 = 3, so ChangeValue is 700 / 3 = 233.
                    Buff.ChangeValue = damage/(GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_LifeTime) / 1000);

                    BuffTemplate buffT = param.Attacker.GetRegistBuff(Buff_1);
                    // The duration is written to the registered template before AddBuff, so the
                    // buff added here uses the lifetime for the current skill level.
                    buffT.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_LifeTime);
                    param.Hitter.mUnit.AddBuff(Buff_1, param.Attacker.mUnit);
                }
            }
        }

        //閃傷
        private void OnXmdsBuffHitEvent(BattleParams param)
        {
            OnDoSkillHitProcess(ref param);
        }

        //处理从XLS来得参数
        protected override void OnInitSkillParam()
        {
            XmdsSkillData xmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = xmdsSkillData.GetAtkType();
            InitData(xmdsSkillData, out DP_1, XmdsSkillData.XmdsSkillDataKey.DP_1);
            InitData(xmdsSkillData, out DP_up, XmdsSkillData.XmdsSkillDataKey.DP_1_up);
            InitData(xmdsSkillData, out DM_1, XmdsSkillData.XmdsSkillDataKey.DM_1);
            InitData(xmdsSkillData, out Buff_Value, XmdsSkillData.XmdsSkillDataKey.skillParam_1);
            InitData(xmdsSkillData, out Buff_LifeTime, XmdsSkillData.XmdsSkillDataKey.buffLifeTime_1);
            InitData(xmdsSkillData, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.skillParam_2);
            InitData(xmdsSkillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.threatValue);
        }
        #endregion
    }
}
