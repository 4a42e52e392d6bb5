/*
 * Deals skill damage that may also stun the hit target. Damage percent and flat bonus come from
 * static values that OnInitSkillParam loads from the skill data row; the handlers evaluate them at
 * the caster's skill level. OnInit marks the template of buff 1080 as harmful and registers it
 * with the casting unit. On a successful level-based chance roll, OnSkillLogicEvent looks that
 * template up by the same ID, sets its lifetime and adds the buff to the hit target.
 */
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin;
using static XmdsCommonServer.Plugin.XmdsVirtual;

using CommonAI.Zone.Instance;
using CommonAI.Zone;

using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;


using XmdsCommon.Plugin;
using XmdsCommon;

using SydeTix.Plugin.Buffs;

namespace SydeTix.Plugin.Skills.Monster
{
    //------------------------------------------------
    //  特殊战技
    //
    //  乍起   6060702  buff  眩晕
    //
    //------------------------------------------------
    public class Monster_6060702 : XmdsSkillBase
    {
        //---------------------------------------
        //  战技初始参数
        //
        public static int ID = 6060702;
        /// <summary>
        /// Default only; OnInitSkillParam replaces it with the data row's attack type.
        /// </summary>
        public static AttackType AtkType_1 = AttackType.PHYSICAL;



        public static XmdsSkillValue DP_1;          //伤害系数
        public static XmdsSkillValue DP_up;         //每级递增
        public static XmdsSkillValue DM_1;         //附加伤害



        public static XmdsSkillValue Buff_Rate;         //触发概率
        /// <summary>
        /// Fixed in code; OnInit registers this buff, and OnSkillLogicEvent looks it up and applies
        /// it by the same ID.
        /// </summary>
        public static int Buff_ID = 1080;               //buff ID
        public static XmdsSkillValue BuffLifeTime;      //buff  消失时间

        public static XmdsSkillValue ThreatValue;   //仇恨值加成

        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        /// <summary>
        /// CalDamagePer combines the base coefficient DP_1 with the per-level increment DP_up at
        /// the current skill level.
        /// </summary>
        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            int val = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = val;
        }


        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int val = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = val;
        }


        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            //争对目标的公式计算
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }


        /// <summary>
        /// Rolls the chance once per hit. On success, the registered template's LifeTimeMS is set
        /// before AddBuff, and the buff goes to the hitter's unit with the attacker's unit as its
        /// source.
        /// </summary>
        protected override void OnSkillLogicEvent(BattleParams param)
        {
            //触发概率
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate)))
            {
                XmdsBuff_Stun buff = (XmdsBuff_Stun)param.Attacker.GetRegisBuffVirtual(Buff_ID);

                BuffTemplate tmpBuff = param.Attacker.GetRegistBuff(Buff_ID);
                tmpBuff.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);

                param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
            }
        }

        /// <summary>
        /// Registering the harmful template with the unit here is what lets OnSkillLogicEvent look
        /// it up by Buff_ID on that unit.
        /// </summary>
        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            XmdsBuffPack pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);

            BuffTemplate t = pack.mBuffTemplate;
            t.IsHarmful = true;
            pack.BindTemplateAndDispose();
            unit.RegistSendBuff(t);
        }





        /// <summary>
        /// Buff chance and duration come from the buff_chance and attach_time keys; every value is
        /// evaluated per level at cast time.
        /// </summary>
        protected override void OnInitSkillParam()
        {
            XmdsSkillData info = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            AtkType_1 = info.GetAtkType();

            InitData(info, out DP_1, XmdsSkillData.XmdsSkillDataKey.AttackPer_1);
            InitData(info, out DM_1, XmdsSkillData.XmdsSkillDataKey.AttackChange_1);
            InitData(info, out DP_up, XmdsSkillData.XmdsSkillDataKey.AttackPer_Up);

            InitData(info, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.attach_time);
            InitData(info, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.buff_chance);

            InitData(info, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.hate_val);
        }
    }
}
