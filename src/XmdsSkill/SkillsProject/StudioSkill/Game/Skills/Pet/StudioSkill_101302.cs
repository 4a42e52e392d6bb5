/*
 * Defines pet skill 101302, which deals no formula damage and may slow the hit unit.
 * OnInitSkillParam loads the chance, the speed change, the lifetime and the threat from the table.
 * OnInit registers buff 502030 on the caster as harmful. OnSkillLogicEvent switches the formula
 * off, rolls Buff_Rate for the current level, and on success writes a negative speed percentage
 * and a lifetime before adding the buff to the target.
 */
using CommonAI.Zone;



using XmdsCommonServer.XLS.Data;

namespace SydeTix.Plugin.Skills.Monster
{
    /// <summary>
    /// 亡者骑士森冷 寒冰杀戮减速
    /// </summary>
    public class Pet_101302 : XmdsSkillBase
    {
        #region 参数(Para)
        /// <summary>
        /// 技能ID
        /// </summary>
        public static int ID = 101302;

        /// <summary>
        /// buff ID
        /// </summary>
        public static int Buff_ID = 502030;

        /// <summary>
        /// 概率
        /// </summary>
        public static XmdsSkillValue Buff_Rate;

        /// <summary>
        /// buff属性改变值
        /// </summary>
        public static XmdsSkillValue Buff_Value;

        /// <summary>
        /// Buff持续时间
        /// </summary>
        public static XmdsSkillValue BuffLifeTime;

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
            // Threat is the only pipeline value this skill supplies.
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }
        #endregion

        #region 技能逻辑
        /// <summary>
        /// 触发逻辑
        /// </summary>
        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // This is set before the roll, so no formula damage is dealt even when the slow fails
            // to trigger.
            param.UseFormulaType = BattleParams.FormulaType.None;

            //随机添加减速buff
            if (!(param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate))))
                return;

            //设改变程度
            SydeTix.Plugin.Buffs.XmdsBuff_MoveSpeedChange moveSpeedBuff = param.Attacker.GetRegisBuffVirtual(Buff_ID, 0) as SydeTix.Plugin.Buffs.XmdsBuff_MoveSpeedChange;
            // Negates the table value so that it reduces speed. A Buff_Value of 30 at this level
            // sets ChangePercent to -30.
            moveSpeedBuff.ChangePercent = -GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Value);

            // Fetched by the Buff_ID that OnInit registered on the caster.
            BuffTemplate bufTemplate = param.Attacker.GetRegistBuff(Buff_ID);
            // Slow duration in ms from the B_DM_5 formula at this level.
            bufTemplate.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);
            //让目标添加buff
            param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
        }

        #endregion

        #region 技能宏观逻辑

        /// <summary>
        /// 初始化buff
        /// </summary>
        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            //更改 XmdsBuff_MoveSpeedChange 属性并注册该 buff
            SydeTix.Plugin.Buffs.XmdsBuffPack bPack = SydeTix.Plugin.Buffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            // The template is read before BindTemplateAndDispose and registered after it.
            BuffTemplate bTemplate = bPack.mBuffTemplate;
            // Marks the slow as harmful before binding.
            bTemplate.IsHarmful = true;
            bPack.BindTemplateAndDispose();
            // Registers buff 502030 on the caster under Buff_ID.
            unit.RegistSendBuff(bTemplate);
        }

        #endregion

        /// <summary>
        /// 初始化技能参数
        /// </summary>
        protected override void OnInitSkillParam()
        {
            // Only buff and threat keys are loaded; no damage keys are needed because the formula
            // is off.
            XmdsSkillData skillData = XmdsCommonServer.Plugin.XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            // B_DM_1 gives the trigger chance, B_DM_9 the slow percentage and B_DM_5 the lifetime
            // in ms.
            InitData(skillData, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.B_DM_1);
            InitData(skillData, out Buff_Value, XmdsSkillData.XmdsSkillDataKey.B_DM_9);
            InitData(skillData, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.B_DM_5);
            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.THreatValue);
        }
        #endregion
    }
}
