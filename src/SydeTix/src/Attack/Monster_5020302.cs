/*
 * Monster frost skill 5020302 deals percent and flat damage, adds a hit-rate bonus through an
 * extra event, and may put a harmful move-speed-reduction buff (300030) on the target.
 * OnRegistEvent hooks OnHitRateAddEvent into the base event handling, and OnInit registers the
 * buff template on the caster. OnSkillLogicEvent later fetches that registered buff by ID, sets
 * its strength, lifetime and harmful flag for the skill level, and then adds it. Level values live
 * in static fields loaded by OnInitSkillParam.
 */
using CommonAI.Zone;
using XmdsCommon.Plugin;
using static XmdsCommonServer.Plugin.XmdsVirtual;
using XmdsCommonServer.XLS.Data;
using SydeTix.Plugin.Buffs;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using XmdsCommonServer.Plugin;

namespace SydeTix.Plugin.Skills.Monster
{
    /// <summary>
    /// 冰咆哮
    /// </summary>
    public class Monster_5020302 : XmdsSkillBase
    {
        public static int ID = 5020302;
        public static AttackType AtkType_1 = AttackType.magic;

        public static int Buff_1 = 300030;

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
        public static XmdsSkillValue ThreatValue;
        /// <summary>
        /// Roll chance, lifetime in milliseconds and speed change, each looked up per skill level.
        /// </summary>
        public static XmdsSkillValue BuffRate;
        public static XmdsSkillValue BuffLifeTime;
        public static XmdsSkillValue BuffDamage;

        protected override void OnRegistEvent()
        {
            // Registers this skill's extra handler, then lets the base register its usual ones.
            RegistEvent(EventType.HitRateAdd, OnHitRateAddEvent);
            base.OnRegistEvent();
        }

        private void OnHitRateAddEvent(BattleParams param)
        {
            // Gives the same hit bonus on every hit regardless of skill level:
            // XmdsDamageCalculator.PERER truncated to int.
            param.HitAdd = (int)XmdsDamageCalculator.PERER;
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            // The template is not marked harmful at this point; OnSkillLogicEvent sets IsHarmful
            // on each successful roll.
            XmdsBuffPack pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_1);
            BuffTemplate buffTem = pack.mBuffTemplate;
            pack.BindTemplateAndDispose();
            unit.RegistSendBuff(buffTem);
        }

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

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            int rate = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffRate);

            // On a failed roll the hit deals only its direct damage.
            if (param.Attacker.RandomPercent(rate))
            {
                BuffTemplate buff = param.Attacker.GetRegistBuff(Buff_1);
                XmdsBuff_MoveSpeedChange buffspeed = param.Attacker.GetRegisBuffVirtual(Buff_1, 0) as XmdsBuff_MoveSpeedChange;
                // Negated so a positive table value slows the target: 30 becomes a ChangePercent
                // of -30.
                buffspeed.ChangePercent = -GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffDamage);
                buff.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);
                // Set on the registered template before AddBuff, so the buff goes onto the target
                // as harmful.
                buff.IsHarmful = true;

                // The caster is passed as the buff's source once strength, lifetime and flag are
                // in place.
                param.Hitter.mUnit.AddBuff(Buff_1, param.Attacker.mUnit);
            }
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        /// <summary>
        /// 初始化技能参数
        /// </summary>
        protected override void OnInitSkillParam()
        {
            XmdsSkillData skillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = skillData.GetAtkType();
            InitData(skillData, out DP_1, XmdsSkillData.XmdsSkillDataKey.DP_1);
            InitData(skillData, out DP_up, XmdsSkillData.XmdsSkillDataKey.DP_Up);
            InitData(skillData, out DM_1, XmdsSkillData.XmdsSkillDataKey.DM_1);
            // Value_4 feeds the speed change stored in BuffDamage, and Value_1 the lifetime in
            // milliseconds.
            InitData(skillData, out BuffDamage, XmdsSkillData.XmdsSkillDataKey.Value_4);
            InitData(skillData, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.Value_1);
            InitData(skillData, out BuffRate, XmdsSkillData.XmdsSkillDataKey.Rate_1);
            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }


    }
}
