/*
 * Monster skill 6050603 deals percent and flat damage and may stun the hit unit with buff 1080.
 * OnInit marks that buff template harmful and registers it on the caster. On each hit,
 * OnSkillLogicEvent rolls the chance, sets the registered buff's lifetime for the skill level, and
 * adds it to the target with the caster as source. Damage, chance, lifetime and threat come from
 * static fields loaded by OnInitSkillParam from the skill table.
 */
using CommonAI.Zone;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using static XmdsCommonServer.Plugin.XmdsVirtual;
using XmdsCommonServer.XLS.Data;
using SydeTix.Plugin.Buffs;

namespace SydeTix.Plugin.Skills.Monster
{
    //6050603 火球术
    public class Monster_6050603 : XmdsSkillBase
    {
        public static int ID = 6050603;
        public static AttackType AtkType_1 = AttackType.physics;
        public static int Buff_ID = 1080;

        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;
        public static XmdsSkillValue DM_1;
        /// <summary>
        /// Roll chance and stun lifetime in milliseconds, looked up per skill level.
        /// </summary>
        public static XmdsSkillValue Buff_Rate;
        public static XmdsSkillValue BuffLifeTime;
        public static XmdsSkillValue ThreatValue;

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            int dp = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = dp;
        }

        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int dm = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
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

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            int rate = GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate);

            // No stun is added unless RandomPercent passes for this rate.
            if (param.Attacker.RandomPercent(rate))
            {
                XmdsBuff_Stun buffstun = (XmdsBuff_Stun)param.Attacker.GetRegisBuffVirtual(Buff_ID, 0);
                BuffTemplate buff = param.Attacker.GetRegistBuff(Buff_ID);
                // Set before AddBuff so the stun on the target lasts this level's duration.
                buff.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);

                param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
            }
        }

        /// <summary>
        /// 初始化技能
        /// </summary>
        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            // Fetches the pack for the stun buff, marks its template harmful, binds and disposes
            // the pack, and registers the template on the caster so OnSkillLogicEvent can find it
            // by ID.
            XmdsBuffPack pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            BuffTemplate buffTem = pack.mBuffTemplate;
            buffTem.IsHarmful = true;

            pack.BindTemplateAndDispose();

            unit.RegistSendBuff(buffTem);
        }

        /// <summary>
        /// 初始化技能参数
        /// </summary>
        protected override void OnInitSkillParam()
        {
            XmdsSkillData skillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = skillData.GetAtkType();
            InitData(skillData, out DP_1, XmdsSkillData.XmdsSkillDataKey.DP_1);
            InitData(skillData, out DM_1, XmdsSkillData.XmdsSkillDataKey.DM_1);
            InitData(skillData, out DP_up, XmdsSkillData.XmdsSkillDataKey.DP_Up);
            // Value_1 feeds the stun lifetime and Rate_1 the roll chance, as OnSkillLogicEvent
            // reads them.
            InitData(skillData, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.Value_1);
            InitData(skillData, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.Rate_1);
            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }

    }
}
