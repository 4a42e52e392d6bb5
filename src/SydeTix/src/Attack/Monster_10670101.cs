/*
 * Monster burn skill 10670101 deals percent damage and, on a random roll, puts a harmful
 * damage-over-time buff (1160) on the hit unit. OnInit registers that buff's template on the
 * caster. On each hit, OnSkillLogicEvent fetches both the template and the buff object by ID, sets
 * the lifetime and per-second damage for the skill level, and only then adds the buff to the
 * target. The level values read here are the static fields that OnInitSkillParam fills from the
 * skill table.
 */
using CommonAI.Zone;
using XmdsCommon.Plugin;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using static XmdsCommonServer.Plugin.XmdsVirtual;
using XmdsCommonServer.XLS.Data;
using SydeTix.Plugin.Buffs;

namespace SydeTix.Plugin.Skills.Monster
{
    /// <summary>
    /// 燃烧术
    /// </summary>
    public class Monster_10670101 : XmdsSkillBase
    {
        public static int ID = 10670101;
        public static AttackType AtkType_1 = AttackType.magic;
        public static int Buff_ID = 1160; //燃烧术

        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;
        /// <summary>
        /// Roll chance, buff lifetime in milliseconds and total burn damage, each looked up per
        /// skill level.
        /// </summary>
        public static XmdsSkillValue Buff_Rate;
        public static XmdsSkillValue BuffLifeTime;
        public static XmdsSkillValue BuffDamageHP;
        //仇恨值
        public static XmdsSkillValue ThreatValue;

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            int dp = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = dp;
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // The buff is applied only when RandomPercent passes for this rate; on a failed roll
            // the hit deals only its direct damage.
            int rate = GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate);

            if (param.Attacker.RandomPercent(rate))
            {
                BuffTemplate buff = param.Attacker.GetRegistBuff(Buff_ID);
                // Set before AddBuff below, so the buff added to the target carries this level's
                // lifetime.
                buff.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);
                XmdsBuff_Burn bufffire = param.Attacker.GetRegisBuffVirtual(Buff_ID, 0) as XmdsBuff_Burn;
                // Raw table damage; XmdsDamageCalculator.GetDamage then converts it into what this
                // attacker deals to this hitter as magic damage, whatever attack type the skill
                // itself uses.
                int damage = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffDamageHP);
                //计算实际伤害值
                damage = XmdsDamageCalculator.GetDamage(damage, AttackType.magic, param.Attacker, param.Hitter);
                // Spreads the total over the lifetime in whole seconds using integer division. For
                // example, 600 damage over 5000 ms gives 600 / 5 = 120, and 3500 ms counts as 3
                // seconds, giving 200.
                bufffire.ChangeValue = damage / (buff.LifeTimeMS / 1000);

                // The caster is passed as the buff's source, after lifetime and damage are already
                // in place.
                param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
            }
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            // Fetches the pack for the buff ID, marks its template harmful, binds and disposes the
            // pack, then registers the template on the caster. GetRegistBuff and
            // GetRegisBuffVirtual in OnSkillLogicEvent look the buff up through this registration.
            XmdsBuffPack pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            BuffTemplate buffTem = pack.mBuffTemplate;
            buffTem.IsHarmful = true;

            pack.BindTemplateAndDispose();

            unit.RegistSendBuff(buffTem);
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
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
            // Value_4 feeds the total burn damage and Value_1 the lifetime in milliseconds,
            // matching how OnSkillLogicEvent uses them.
            InitData(skillData, out BuffDamageHP, XmdsSkillData.XmdsSkillDataKey.Value_4);
            InitData(skillData, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.Value_1);
            InitData(skillData, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.Rate_1);
            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }

    }
}
