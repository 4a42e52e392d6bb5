//#########################################################################
// 文件更新说明。
// 文件名称：Monster_6061102.cs
// 更新时间：2014.12.27
//#########################################################################
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using static XmdsCommonServer.Plugin.XmdsVirtual;
using SydeTix.Plugin.Buffs;

using CommonLang;
using CommonAI.Zone;
using XmdsCommon.Plugin;
namespace SydeTix.Plugin.Skills.Monster {
    /// <summary>
	/// 描述：减少防御1秒
	/// </summary>
    public class Monster_6061102 : XmdsSkillBase {
        /// <summary>
        /// 技能ID
        /// </summary>
        public static int ID = 6061102;
        /// <summary>
        /// 携带Buff_ID
        /// </summary>
        public static int Buff_ID = 1070;
        /// <summary>
        /// 方式
        /// </summary>
        public static AttackType AtkType_1 = AttackType.Physical;
        /// <summary>
        /// 攻守之势（作为乘数底数）
        /// </summary>
        public static XmdsSkillValue DP_1;
        /// <summary>
        /// 攻守之势1级每级增幅(万分比/级）
        /// </summary>
        public static XmdsSkillValue DP_up;
        /// <summary>
        /// 攻守之势（作为加数）
        /// </summary>
        public static XmdsSkillValue DM_1;
        /// <summary>
        /// 给目标添加Buffer的概率
        /// </summary>
        public static XmdsSkillValue Buff_Rate;
        /// <summary>
        /// Buff持续时间(毫秒)
        /// </summary>
        public static XmdsSkillValue BuffLifeTime;
        /// <summary>
        /// 减免比
        /// </summary>
        public static XmdsSkillValue Buff_Value;
        /// <summary>
        /// 仇恨值
        /// </summary>
        public static XmdsSkillValue ThreatValue;

        /// <summary>
        /// Returns the static ID, which OnInitSkillParam also uses as the key for this skill's
        /// data.
        /// </summary>
        public override int SkillID {
            get {
                return ID;
            }
        }

        //------------------------------------------
        //一次造成技能伤害时触发———技能伤害倍率 ，PER
        //-------------------------------------------
        protected override void OnSkillDamagePerEvent(BattleParams param) {
            // The hit multiplier combines the base DP_1 with the per-level increase DP_up at the
            // level of the skill being cast. It does not depend on whether the debuff below lands.
            int skillDamagePer = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = skillDamagePer;
        }

        //-------------------------------------------
        //一次造成技能伤害时触发———技能伤害加成
        //-------------------------------------------
        protected override void OnskillDamageModifyEvent(BattleParams param) {
            // The flat addend DM_1 for the same level is stored separately from the multiplier.
            int skillDamageModify = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = skillDamageModify;
        }

        //-----------------------------
        //攻击类型触发
        //-----------------------------
        protected override void OnAttackTypeEvent(BattleParams param) {
            // AtkType_1 starts as Physical, but OnInitSkillParam replaces it with the data's
            // attack type.
            param.AttackType = AtkType_1;
        }
        //------------------------------------------------------------
        //仇恨值
        //------------------------------------------------------------
        protected override void OnThreatValueEvent(BattleParams param) {
            // Threat per hit comes from ThreatValue at the current level.
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        //------------------------------
        //添加目标Buff
        //-------------------------------
        protected override void OnSkillLogicEvent(BattleParams param) {
            // Buff_Rate is the chance given to RandomPercent. When the roll fails, the target gets
            // no property change from this hit.
            int tmp = GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate);
            if (param.Attacker.RandomPercent(tmp)) {
                // This fetches the property-change effect that OnInit registered under Buff_ID, so
                // OnInit must run first. Its fields are written on each successful roll, before
                // AddBuff is called.
                SydeTix.Plugin.Buffs.XmdsBuff_PropChange TBuff = param.Attacker.GetRegisBuffVirtual(Buff_ID, 0) as SydeTix.Plugin.Buffs.XmdsBuff_PropChange;
                // The change type 2 is passed as is to XmdsBuff_PropChange, which decides what it
                // selects. IsPercent marks CurrentValue as a ratio rather than a flat amount.
                TBuff.CurentChangeType = 2;
                TBuff.IsPercent = true;
                // Buff_Value is stored as a positive number in the data and negated here. For
                // example, a configured 1500 becomes -1500, which is a reduction.
                TBuff.CurrentValue = -GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Value);     
                CommonAI.Zone.BuffTemplate data = param.Attacker.GetRegistBuff(Buff_ID);
                // The duration comes from BuffLifeTime in milliseconds.
                data.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);
                param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
            }

        }
        /// <summary>
        /// Builds the property-change buff from the factory pack for Buff_ID, marks it harmful and
        /// registers it on the caster so the skill logic can apply it.
        /// </summary>
        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template) {
            XmdsBuffPack pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            // This hard cast throws if the pack's PROPERTIES ability is not an
            // XmdsBuff_PropChange.
            XmdsBuff_PropChange action = (XmdsBuff_PropChange)pack.GetXmdsBuff(XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffAbility.PROPERTIES);//BUFF效果类型。
            BuffTemplate templ1 = pack.mBuffTemplate;
            // In this class the harmful flag is set before the pack is bound and disposed.
            templ1.IsHarmful = true;
            pack.BindTemplateAndDispose();
            unit.RegistSendBuff(templ1);
        }
        
        //------------------------------
        //技能初始化配置文件参数表
        //-------------------------------
        protected override void OnInitSkillParam() {
            // All fields are static and shared by every instance of this skill. Buff_Value holds
            // the size of the reduction, and Buff_Rate holds the chance that it applies.
            XmdsSkillData Data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = Data.GetAtkType();
            InitData(Data, out DP_1, XmdsSkillData.XmdsSkillDataKey.DP_1);
            InitData(Data, out DM_1, XmdsSkillData.XmdsSkillDataKey.DM_1);
            InitData(Data, out DP_up, XmdsSkillData.XmdsSkillDataKey.DP_up);
            InitData(Data, out Buff_Value, XmdsSkillData.XmdsSkillDataKey.Buff_Value);
            InitData(Data, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.BuffLifeTime);
            InitData(Data, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.Buff_Rate);
            InitData(Data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }
}
