/*
 * A standalone damaging skill whose damage percent comes from DP_1 and DP_up at the skill level,
 * with attack type and threat also drawn from its data. On each logic event it may put the harmful
 * Buff_1 on the hit unit. If the target's CombatState is non-zero, a first roll with Buff_Rate_Up
 * must pass, and a second roll with Buff_Rate_100 then decides. The buff's lifetime is set from
 * the skill level just before it is applied.
 */
using SydeTix.Plugin.Skills;
using XmdsCommonServer.Plugin;
using XmdsCommon.Plugin;
using CommonAI.Zone.Instance;
using XmdsCommonServer.XLS.Data;
using CommonAI.Zone;
using CommonAI.Zone.Formula;
using SydeTix.Plugin.Buffs;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using XmdsCommonServer;

namespace SydeTix.Plugin.Skills.Assassin
{
    /// <summary>
    /// 毒牙必杀 2级
    /// </summary>
    public class Assassin_202040 : XmdsSkillBase
    {
        public static int ID = 202040;

        /// <summary>
        /// 固定攻击类型到物理
        /// </summary>
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.AT_Physical;

        /// <summary>
        /// 基础伤害率
        /// </summary>
        public static XmdsSkillValue DP_1;

        /// <summary>
        /// 伤害率提升
        /// </summary>
        public static XmdsSkillValue DP_up;

        public static int Buff_1 = 202040;

        /// <summary>
        /// buff持续时间
        /// </summary>
        public static XmdsSkillValue BuffLifeTime;

        /// <summary>
        /// 几率
        /// </summary>
        public static XmdsSkillValue Buff_Rate_100;

        /// <summary>
        /// 几率提升
        /// </summary>
        public static XmdsSkillValue Buff_Rate_Up;

        /// <summary>
        /// 仇恨值计算参数
        /// </summary>
        public static XmdsSkillValue ThreatValue;
        
        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // CalDamagePer combines the base rate and the per-level increase for the current skill
            // level.
            int value = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            
            param.SkillDamagePer = value;
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            // 仇恨计算
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // 填充buff

            bool buff1 = true;
            // A CombatState of 0 skips the first roll; any other state requires both rolls. For
            // example, if each roll passes half the time, a zero-state target is hit half the time
            // and any other target a quarter of the time.
            if (param.Hitter.CombatState != 0)
            {
                buff1 = param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate_Up));
            }

            if (buff1)
            {
                if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate_100)))
                {
                    BuffTemplate Buff1 = param.Attacker.GetRegistBuff(Buff_1);
                    // The lifetime is rewritten on each successful roll, before AddBuff.
                    Buff1.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);
                    param.Hitter.mUnit.AddBuff(Buff_1, param.Attacker.mUnit);
                }
            }
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            XmdsBuffPack pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_1);
            
            BuffTemplate tmp = pack.mBuffTemplate;

            // If the pack has no template, nothing is registered, but base.OnInit still runs.
            if (tmp != null)
            {
                tmp.IsHarmful = true;

                pack.BindTemplateAndDispose();

                unit.RegistSendBuff(tmp);
            }

            base.OnInit(info, unit, ref template);
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData skillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            // This overwrites the physical default with the type in the data row.
            AtkType_1 = skillData.GetAtkType();

            InitData(skillData, out DP_1, XmdsSkillData.XmdsSkillDataKey.XSDK_AttackPercent);

            InitData(skillData, out DP_up, XmdsSkillData.XmdsSkillDataKey.XSDK_AddAttackPercent);

            InitData(skillData, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.XSDK_DurationAdd);

            InitData(skillData, out Buff_Rate_100, XmdsSkillData.XmdsSkillDataKey.XSDK_Probably);

            // The XSDK_Duration_1 column holds the first-stage chance Buff_Rate_Up, not a
            // duration.
            InitData(skillData, out Buff_Rate_Up, XmdsSkillData.XmdsSkillDataKey.XSDK_Duration_1);

            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XSDK_FormulaValueA);
        }
    }
}
