/*
 * Defines a physical-default monster skill that deals formula damage and may also make the hit
 * unit bleed. OnInitSkillParam loads the damage percent, growth, modifier, bleed chance, bleed
 * duration, bleed total and threat from the skill table into static fields. OnInit registers buff
 * 1050 on the caster as harmful. On each hit, the pipeline handlers write the damage percent,
 * damage modifier, attack type and threat onto BattleParams. OnSkillLogicEvent then rolls
 * Buff_Rate; on success it sets the bleed's per-second amount and lifetime for the current level
 * before adding buff 1050 to the hit unit.
 */
using CommonAI.Zone;



using XmdsCommonServer.XLS.Data;

namespace SydeTix.Plugin.Skills.Monster
{
    /// <summary>
    /// 邪影遗忘者牧嘴蒙面术
    /// </summary>
    public class Monster_20037001 : XmdsSkillBase
    {
        #region 参数(Para)
        /// <summary>
        /// 技能ID
        /// </summary>
        public static int ID = 20037001;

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
        public static XmdsCommonServer.Plugin.XmdsVirtual.AttackType AtkType_1 = XmdsCommonServer.Plugin.XmdsVirtual.AttackType.EPhy;

        /// <summary>
        /// 概率
        /// </summary>
        public static XmdsSkillValue Buff_Rate;

        /// <summary>
        /// 持续时间；单位ms
        /// </summary>
        public static XmdsSkillValue BuffLifeTime;

        /// <summary>
        /// 流血时间内伤害的HP数值；
        /// </summary>
        public static XmdsSkillValue BuffDamageHP;

        /// <summary>
        /// 仇恨值
        /// </summary>
        public static XmdsSkillValue ThreatValue;

        /// <summary>
        /// buff的ID；即需要被添加的buff的ID；在技能逻辑中用到，请不要使用 static int Buff_ID = 0; 申明，必须使用 public static int Buff_ID = 0; 的形式。
        /// </summary>
        public static int Buff_ID = 1050;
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
            // DP_1 and DP_up at the caster's skill level give the damage percentage written to
            // param.
            int skillDamagePer = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = skillDamagePer;

        }

        /// <summary>
        /// 处理伤害修正值
        /// </summary>
        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            // DM_1 at the skill level is stored as a separate flat modifier, next to the
            // percentage above.
            int skillDamageModify = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = skillDamageModify;

        }


        /// <summary>
        /// 处理攻击方式
        /// </summary>
        protected override void OnAttackTypeEvent(BattleParams param)
        {
            // Passes on the attack type loaded from the table in OnInitSkillParam.
            param.AttackType = AtkType_1;
        }

        /// <summary>
        /// 处理仇恨值
        /// </summary>
        protected override void OnThreatValueEvent(BattleParams param)
        {
            // Threat follows the same level lookup as the other table values.
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        #endregion

        #region 技能逻辑
        /// <summary>
        /// 触发逻辑
        /// </summary>
        protected override void OnSkillLogicEvent(BattleParams param)
        {
            //随机添加流血buff
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate)))
            {

                //设置每秒流血伤害
                XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills.UnitBuff skillBuff = param.Attacker.GetRegisBuffVirtual(Buff_ID, 0);
                // The registered buff is converted with as, so buffBleed is null when buff 1050 is
                // registered as some other buff type.
                SydeTix.Plugin.Buffs.XmdsBuff_Bleed buffBleed = skillBuff as SydeTix.Plugin.Buffs.XmdsBuff_Bleed;
                // The total HP the bleed removes over its whole duration at this level.
                int damageHP = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffDamageHP);
                // Spreads the total over the duration in whole seconds, all in integer arithmetic.
                // BuffDamageHP 3000 with BuffLifeTime 5000 ms gives 3000 / (5000 / 1000) = 600 per
                // second. A lifetime of 2500 ms truncates to 2 seconds and gives 1500.
                buffBleed.ChangeValue = damageHP / (GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime) / 1000);

                // Fetched by the same Buff_ID that OnInit registered on the caster.
                CommonAI.Zone.BuffTemplate bufTemplate = param.Attacker.GetRegistBuff(Buff_ID);
                // The same level-scaled lifetime used in the per-second split above, so the
                // duration and the per-second amount agree.
                bufTemplate.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);

                //让目标添加buff
                param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
            }

        }
        #endregion
        #region 技能宏观逻辑

        /// <summary>
        /// 初始化buff
        /// </summary>
        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            //更改 XmdsBuff_Bleed 属性并注册该buff
            SydeTix.Plugin.Buffs.XmdsBuffPack bPack1 = SydeTix.Plugin.Buffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            // Looks up the Bleed ability inside the pack with the same as conversion used in
            // OnSkillLogicEvent.
            SydeTix.Plugin.Buffs.XmdsBuff_Bleed buffBleed = bPack1.GetXmdsBuff(XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffAbility.Bleed) as SydeTix.Plugin.Buffs.XmdsBuff_Bleed;
            // The template reference is taken before BindTemplateAndDispose and is still used
            // after it.
            BuffTemplate bTemplate1 = bPack1.mBuffTemplate;
            // Here IsHarmful is set after this call. In the freeze skill it is set before.
            bPack1.BindTemplateAndDispose();
            // Marks the bleed as a harmful effect on the unit that receives it.
            bTemplate1.IsHarmful = true;
            // Registers the template on the caster under Buff_ID. OnSkillLogicEvent later fetches
            // it by that id through GetRegisBuffVirtual and GetRegistBuff.
            unit.RegistSendBuff(bTemplate1);
        }

        #endregion

        /// <summary>
        /// 初始化技能参数
        /// </summary>
        protected override void OnInitSkillParam()
        {
            // One table row keyed by ID supplies every value below.
            XmdsSkillData skillData = XmdsCommonServer.Plugin.XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            // Replaces the EPhy default with the attack type from the table.
            AtkType_1 = skillData.GetAtkType();

            InitData(skillData, out DP_1, XmdsSkillData.XmdsSkillDataKey.DP_1);
            InitData(skillData, out DM_1, XmdsSkillData.XmdsSkillDataKey.DM_1);
            InitData(skillData, out DP_up, XmdsSkillData.XmdsSkillDataKey.DP_up);
            // Among the buff keys, B_DM_9 holds the bleed total, B_DM_5 the lifetime in ms and
            // B_DM_1 the trigger chance. The other skills here use the same roles for these keys.
            InitData(skillData, out BuffDamageHP, XmdsSkillData.XmdsSkillDataKey.B_DM_9);
            InitData(skillData, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.B_DM_5);
            InitData(skillData, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.B_DM_1);
            // Threat comes from its own key, read in OnThreatValueEvent.
            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.THreatValue);

        }
        #endregion
    }
}
