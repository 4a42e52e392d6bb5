//#########################################################################
// 文件更新说明。
// 文件名称：Monster_6061203.cs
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
	/// 描述：死光波——多个单位分摊伤害，被大规模杀伤原理击中
	/// </summary>
    public class Monster_6061203 : XmdsSkillBase {
        /// <summary>
        /// 技能ID
        /// </summary>
        public static int ID = 6061203;
        /// <summary>
        /// 方式
        /// </summary>
        public static AttackType AtkType_1 = AttackType.Magic;
        /// <summary>
        /// 伤害
        /// </summary>
        public static XmdsSkillValue DamageValue;
        /// <summary>
        /// 恢复
        /// </summary>
        public static XmdsSkillValue HealValue;
        /// <summary>
        /// 仇恨值
        /// </summary>
        public static XmdsSkillValue ThreatValue;
        /// <summary>
        /// 持续时间秒
        /// </summary>
        public static int longTime = 5;
        /// <summary>
        /// Returns the static ID, which is also the key OnInitSkillParam uses to load this skill's
        /// data.
        /// </summary>
        public override int SkillID {
            get {
                return ID;
            }
        }

        //-----------------------------
        //攻击类型触发
        //-----------------------------
        protected override void OnAttackTypeEvent(BattleParams param) {
            param.AttackType = AtkType_1;
        }

        //------------------------------------------------------------
        //公式类型触发：使用修正公式
        //------------------------------------------------------------
        private void OnUseFormluaTypeEvent(BattleParams param) {
            // This handler is private rather than an override, so it runs only because
            // OnRegistEvent registers it. It switches the hit to the modify formula.
            param.UseFormulaType = BattleParams.FormulaType.Modify;
        }

        //-------------------------------
        //仇恨值
        //-------------------------------
        protected override void OnThreatValueEvent(BattleParams param) {
            // Threat comes from ThreatValue at the level of the skill being cast.
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param) {
            // OutClientState on the source is reset to 0 each time this logic runs, before any
            // damage is computed.
            param.Source.OutClientState = 0;

            // The float math spreads the DamageValue share of max HP over longTime seconds. With
            // DamageValue at half of PERER and longTime 5, this gives 0.5 / 5 = 0.1.
            float modifyNum = this.GetTargetFormulaValue(param.GameSkill.SkillLevel,DamageValue)*1f/XmdsDamageCalculator.PERER / longTime;
            // With a factor of 0.1, a target with MaxHP 2000 takes 200. If the truncated result is
            // 0 or less, neither the reported damage nor the heal below is applied.
            int damage = (int)(param.Hitter.mUnit.MaxHP *modifyNum) ;
            //直接伤害
            if (damage > 0) {
                //为了统一技能报表and计算，把技能的伤害带出去。。
                param.FinalSkillDamage = damage;
                // The heal is a share of this hit's damage. For example, with HealValue at a fifth
                // of PERER, 200 damage heals 40, truncated to an int.
                damage = (int)(damage * (this.GetTargetFormulaValue(param.GameSkill.SkillLevel, HealValue) * 1f) / XmdsDamageCalculator.PERER);
                // The attacker heals itself and is also passed as the source of the heal.
                param.Attacker.AddHP(damage, param.Attacker.mUnit, true); 
            }
        }
        

        //------------------------------
        //技能初始化配置文件参数表
        //-------------------------------
        protected override void OnInitSkillParam() {
            // The data key Buff_Value supplies the damage share and Buff_Value2 the heal share.
            // All fields are static and shared by every instance of this skill.
            XmdsSkillData Data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            InitData(Data, out DamageValue, XmdsSkillData.XmdsSkillDataKey.Buff_Value);
            InitData(Data, out HealValue, XmdsSkillData.XmdsSkillDataKey.Buff_Value2);
            InitData(Data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
        /// <summary>
        /// The formula-type handler is registered first, and then the base registration runs.
        /// Without this override, OnUseFormluaTypeEvent would never be called.
        /// </summary>
        protected override void OnRegistEvent() {
            RegistEvent(EventType.UseFormluaType, OnUseFormluaTypeEvent);
            base.OnRegistEvent();
        }
    }
}
