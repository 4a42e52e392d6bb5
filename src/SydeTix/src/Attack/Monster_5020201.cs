/*
 * Monster slow skill 5020201 deals percent and flat damage and may stack a flat speed-reduction
 * buff (1060) on the hit unit. OnInit registers that buff template on the caster as harmful and
 * stackable. On each hit, OnSkillLogicEvent rolls the chance, then sets the change amount, stack
 * cap and lifetime for the current skill level on the registered buff before adding it to the
 * target. All level values come from static fields filled by OnInitSkillParam from the skill
 * table.
 */
using CommonAI.Zone;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using static XmdsCommonServer.Plugin.XmdsVirtual;
using XmdsCommonServer.XLS.Data;
using SydeTix.Plugin.Buffs;

namespace SydeTix.Plugin.Skills.Monster
{
    /// <summary>
    /// 速减负面 减速
    /// </summary>
    public class Monster_5020201 : XmdsSkillBase
    {
        public static int ID = 5020201;
        public static AttackType AtkType_1 = AttackType.magic;
        public static int Buff_ID = 1060;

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
        /// Roll chance, stack cap, lifetime in milliseconds and slow amount, each looked up per
        /// skill level.
        /// </summary>
        public static XmdsSkillValue BuffRate;
        public static XmdsSkillValue Buff_MaxLay;
        public static XmdsSkillValue Buff_LifeTime;
        public static XmdsSkillValue Buff_Value;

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
            int rate = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffRate);

            // Without a passing roll the hit only deals damage and no buff is added.
            if (param.Attacker.RandomPercent(rate))
            {
                XmdsBuff_PropChange buffprop = (XmdsBuff_PropChange)param.Attacker.GetRegisBuffVirtual(Buff_ID, 0);
                // With IsPercent false, CurrentValue is applied as a flat amount rather than a
                // percentage.
                buffprop.IsPercent = false;
                buffprop.CurentChangeType = 3; //速度衰减
                // Negated so a positive table value lowers the stat: a table value of 50 becomes
                // -50.
                buffprop.CurrentValue = -GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Value);
                BuffTemplate buff = param.Attacker.GetRegistBuff(Buff_ID);
                // The cast to byte keeps only the low 8 bits, so the table value must lie in
                // 0–255; 256 would become 0.
                buff.MaxOverlay = (byte)GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_MaxLay);
                buff.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_LifeTime);

                // Change type, amount, stack cap and lifetime are all set first, so the added buff
                // uses this level's values.
                param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
            }
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            XmdsBuffPack pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            BuffTemplate buffTem = pack.mBuffTemplate;
            buffTem.IsHarmful = true;
            // IsOverlay lets repeated hits stack the buff, up to the MaxOverlay set on each
            // successful roll.
            buffTem.IsOverlay = true;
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
            InitData(skillData, out DP_up, XmdsSkillData.XmdsSkillDataKey.DP_Up);
            InitData(skillData, out DM_1, XmdsSkillData.XmdsSkillDataKey.DM_1);
            // Value_4, Value_1 and Value_6 map to the slow amount, lifetime and stack cap as
            // OnSkillLogicEvent reads them.
            InitData(skillData, out Buff_Value, XmdsSkillData.XmdsSkillDataKey.Value_4);
            InitData(skillData, out Buff_LifeTime, XmdsSkillData.XmdsSkillDataKey.Value_1);
            InitData(skillData, out Buff_MaxLay, XmdsSkillData.XmdsSkillDataKey.Value_6);
            InitData(skillData, out BuffRate, XmdsSkillData.XmdsSkillDataKey.Rate_1);
            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }

    }
}
