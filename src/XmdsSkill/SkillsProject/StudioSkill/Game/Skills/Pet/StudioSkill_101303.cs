/*
 * Defines pet skill 101303, which deals no formula damage and may lower the hit unit's strength by
 * a flat amount. OnInitSkillParam loads the change value, lifetime, chance and threat from the
 * table. OnInit registers buff 1070 on the caster as harmful. OnSkillLogicEvent switches the
 * formula off, rolls Buff_Rate for the current level, and on success configures the registered
 * prop-change buff to reduce Str before adding it to the target. Threat uses the skill's
 * TalentSkillLevel; every other value uses SkillLevel.
 */
using CommonAI.Zone;



using XmdsCommonServer.XLS.Data;

namespace SydeTix.Plugin.Skills.Monster
{
    /// <summary>
    /// 亡者骑士森冷 寒冰探针攻防
    /// </summary>
    public class Pet_101303 : XmdsSkillBase
    {
        #region 参数(Para)
        /// <summary>
        /// 技能ID
        /// 在技能逻辑中用到，请不要使用static int ID 申明，必须使用 public static int ID = 0;  的形式
        /// </summary>
        public static int ID = 101303;

        /// <summary>
        /// Buff1 的改变值；即Buff1_Value的值改变Buff1_Property；
        /// </summary>
        public static XmdsSkillValue Buff_Value;

        /// <summary>
        /// buff持续时间
        /// </summary>
        public static XmdsSkillValue Buff_LifeTime;

        /// <summary>
        /// 概率
        /// </summary>
        public static XmdsSkillValue Buff_Rate;

        /// <summary>
        /// buff ID
        /// </summary>
        public static int Buff_ID = 1070;

        /// <summary>
        /// 仇恨值
        /// </summary>
        public static XmdsSkillValue ThreatValue;
        #endregion

        #region 实现方法(Function)
        #region 技能ID
        /// <summary>
        /// 技能ID
        /// </summary>
        public override int SkillID
        {
            get
            {
                return ID;
            }
        }
        #endregion
        #region 实参赋值管线

        /// <summary>
        /// 处理仇恨值
        /// </summary>
        protected override void OnThreatValueEvent(BattleParams param)
        {
            // Looks threat up by TalentSkillLevel, whereas the chance, the value and the lifetime
            // below all use SkillLevel.
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }
        #endregion
        #region 技能宏观逻辑

        /// <summary>
        /// 初始化buff
        /// </summary>
        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            //更改 XmdsBuff_PropChange 属性并注册该 buff
            SydeTix.Plugin.Buffs.XmdsBuffPack bPack1 = SydeTix.Plugin.Buffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            // The pack's MoveSpeedChg ability is fetched with an as conversion. OnSkillLogicEvent
            // later reconfigures the registered buff to change Str.
            SydeTix.Plugin.Buffs.XmdsBuff_PropChange buffPropChange = bPack1.GetXmdsBuff(XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffAbility.MoveSpeedChg) as SydeTix.Plugin.Buffs.XmdsBuff_PropChange;
            BuffTemplate bTemplate1 = bPack1.mBuffTemplate;
            // Marks the buff as harmful before binding.
            bTemplate1.IsHarmful = true;
            // The template reference survives this call and is registered right after.
            bPack1.BindTemplateAndDispose();
            // Registers buff 1070 on the caster under Buff_ID, the id OnSkillLogicEvent looks up.
            unit.RegistSendBuff(bTemplate1);
        }

        /// <summary>
        /// 触发逻辑
        /// </summary>
        protected override void OnSkillLogicEvent(BattleParams param)
        {
            //注销伤害公式
            param.UseFormulaType = BattleParams.FormulaType.None;

            //随机添加属性削弱buff
            if (!(param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate))))
                return;

            //设改变程度
            SydeTix.Plugin.Buffs.XmdsBuff_PropChange buffDamageHP = param.Attacker.GetRegisBuffVirtual(Buff_ID, 0) as SydeTix.Plugin.Buffs.XmdsBuff_PropChange;
            // Points the prop change at Str. This overrides the property for this cast.
            buffDamageHP.CurentChangeType = XmdsCommon.Plugin.Constant.XmdsPropChangeType.Str;
            // A flat change, not a percentage.
            buffDamageHP.IsPercent = false;
            // Negated to reduce strength. A Buff_Value of 20 at this level gives a CurrentValue of
            // -20.
            buffDamageHP.CurrentValue = -GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Value);

            // Fetched by the same Buff_ID that OnInit registered.
            BuffTemplate bufTemplate = param.Attacker.GetRegistBuff(Buff_ID);
            // Duration in ms from the B_DM_5 formula at this level.
            bufTemplate.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_LifeTime);
            // The target is param.Hitter, and the caster is recorded as source.
            param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
        }
        #endregion
        /// <summary>
        /// 初始化技能参数
        /// </summary>
        protected override void OnInitSkillParam()
        {
            //从数据表得到技能数据
            XmdsSkillData skillData = XmdsCommonServer.Plugin.XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            // B_DM_9 gives the strength reduction, B_DM_5 the lifetime in ms and B_DM_1 the
            // trigger chance.
            InitData(skillData, out Buff_Value, XmdsSkillData.XmdsSkillDataKey.B_DM_9);
            InitData(skillData, out Buff_LifeTime, XmdsSkillData.XmdsSkillDataKey.B_DM_5);
            InitData(skillData, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.B_DM_1);
            // Threat has its own key and is later evaluated at TalentSkillLevel.
            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.THreatValue);
        }
        #endregion
    }
}
