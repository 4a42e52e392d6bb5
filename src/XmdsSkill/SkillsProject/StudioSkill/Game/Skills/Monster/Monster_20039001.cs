/*
 * Defines a magic-default monster skill that deals formula damage and may also freeze the hit
 * unit. OnInitSkillParam fills the static fields from the skill table, and OnInit registers buff
 * 1150 on the caster as harmful. On each hit, the pipeline handlers write the damage percent,
 * damage modifier, attack type and threat onto BattleParams. OnSkillLogicEvent then rolls
 * Buff_Rate for the current level; on success it sets the buff lifetime and adds the buff to the
 * hit unit. UseFormulaType is left alone, so the damage formula runs whether or not the freeze
 * lands.
 */
using CommonAI.Zone;



using XmdsCommonServer.XLS.Data;

namespace SydeTix.Plugin.Skills.Monster
{
    /// <summary>
    /// 邪影遗忘者牧嘴注视术
    /// </summary>
    public class Monster_20039001 : XmdsSkillBase
    {
        #region 参数(Para)
        /// <summary>
        /// 技能ID
        /// </summary>
        public static int ID = 20039001;

        /// <summary>
        /// 物理攻击力
        /// </summary>
        public static XmdsSkillValue DP_1;

        /// <summary>
        /// 物理攻击力+成长值
        /// </summary>
        public static XmdsSkillValue DP_up;

        /// <summary>
        /// 伤害修正值
        /// </summary>
        public static XmdsSkillValue DM_1;

        /// <summary>
        /// 攻击方式参数
        /// </summary>
        public static XmdsCommonServer.Plugin.XmdsVirtual.AttackType AtkType_1 = XmdsCommonServer.Plugin.XmdsVirtual.AttackType.EMgc;

        /// <summary>
        /// buff持续时间：ms
        /// </summary>
        public static XmdsSkillValue BuffLifeTime;

        /// <summary>
        /// buff概率
        /// </summary>
        public static XmdsSkillValue Buff_Rate;

        /// <summary>
        /// 仇恨值
        /// </summary>
        public static XmdsSkillValue ThreatValue;

        /// <summary>
        /// buff的ID；即需要被添加的buff的ID；在技能逻辑中用到，请不要使用 static int Buff_ID = 0; 申明，必须使用 public static int Buff_ID = 0; 的形式。
        /// </summary>
        public static int Buff_ID = 1150;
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
        /// 处理物理攻击力百分比值
        /// </summary>
        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // The damage percentage comes from DP_1 and DP_up at the caster's skill level.
            int skillDamagePer = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = skillDamagePer;

        }

        /// <summary>
        /// 处理伤害修正值
        /// </summary>
        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            // DM_1 at this level becomes the flat damage modifier on param.
            int skillDamageModify = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = skillDamageModify;

        }


        /// <summary>
        /// 处理攻击方式
        /// </summary>
        protected override void OnAttackTypeEvent(BattleParams param)
        {
            // Passes on the table attack type, or EMgc if OnInitSkillParam has not run.
            param.AttackType = AtkType_1;
        }

        /// <summary>
        /// 处理仇恨值
        /// </summary>
        protected override void OnThreatValueEvent(BattleParams param)
        {
            // Threat for this skill level.
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        #endregion

        #region 技能逻辑
        /// <summary>
        /// 触发逻辑
        /// </summary>
        protected override void OnSkillLogicEvent(BattleParams param)
        {
            //随机增加冰冻buff
            if (!(param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate))))
                return;

            // Fetched by the Buff_ID that OnInit registered. Its LifeTimeMS is rewritten on every
            // successful roll, so the lifetime always matches the level at cast time.
            CommonAI.Zone.BuffTemplate bufTemplate = param.Attacker.GetRegistBuff(Buff_ID);
            // Freeze length in ms from the B_DM_5 formula. A value of 3000 freezes for three
            // seconds.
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
            //更改 XmdsBuff_Frozen 属性并注册该 buff
            SydeTix.Plugin.Buffs.XmdsBuffPack bPack1 = SydeTix.Plugin.Buffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            // Fetches the Frozen ability from the pack with an as conversion, which gives null on
            // a type mismatch.
            SydeTix.Plugin.Buffs.XmdsBuff_Frozen buffFrozen = bPack1.GetXmdsBuff(XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffAbility.Frozen) as SydeTix.Plugin.Buffs.XmdsBuff_Frozen;
            // The reference is read before BindTemplateAndDispose and used again after it.
            BuffTemplate bTemplate1 = bPack1.mBuffTemplate;
            // The freeze is marked harmful before binding. The bleed skill marks it after binding.
            bTemplate1.IsHarmful = true;
            bPack1.BindTemplateAndDispose();
            // Registers buff 1150 on the caster so that GetRegistBuff in OnSkillLogicEvent can
            // look it up.
            unit.RegistSendBuff(bTemplate1);
        }

        #endregion

        /// <summary>
        /// 初始化技能参数
        /// </summary>
        protected override void OnInitSkillParam()
        {
            // All parameters come from the one table row for ID.
            XmdsSkillData skillData = XmdsCommonServer.Plugin.XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            // Replaces the EMgc default with the table's attack type.
            AtkType_1 = skillData.GetAtkType();

            InitData(skillData, out DP_1, XmdsSkillData.XmdsSkillDataKey.DP_1);
            InitData(skillData, out DP_up, XmdsSkillData.XmdsSkillDataKey.DP_up);
            InitData(skillData, out DM_1, XmdsSkillData.XmdsSkillDataKey.DM_1);
            // B_DM_5 gives the freeze lifetime in ms and B_DM_1 the trigger chance.
            InitData(skillData, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.B_DM_5);
            InitData(skillData, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.B_DM_1);
            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.THreatValue);

        }
        #endregion
    }
}
