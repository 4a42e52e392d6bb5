/*
 * Defines a monster skill that deals no formula damage. Instead it does one of two things, chosen
 * by the attack property's DamagePerID. Type 1 gives the hit unit an absorb shield sized from the
 * caster's physical attack. Type 2 gives the caster a percentage move-speed buff. OnRegistEvent
 * adds a handler that sets the formula type to None, OnInit registers both buffs on the caster,
 * and OnInitSkillParam loads the percentage, speed, lifetime and threat values. The shield size
 * depends on param.SkillDamagePer, the value OnSkillDamagePerEvent writes.
 */
using CommonAI.Zone;



using XmdsCommonServer.XLS.Data;

namespace SydeTix.Plugin.Skills.Monster
{
    /// <summary>
    /// 亡者骑士森冷 死亡医疗
    /// </summary>
    public class Monster_6050602 : XmdsSkillBase
    {
        #region 参数(Para)
        /// <summary>
        /// 技能ID
        /// </summary>
        public static int ID = 6050602;

        /// <summary>
        /// 丢失的生命（魔法）值%
        /// </summary>
        public static XmdsSkillValue DP_1;

        /// <summary>
        /// 丢失的生命（魔法）值%+成长值
        /// </summary>
        public static XmdsSkillValue DP_up;

        /// <summary>
        /// Buff1：护盾buff的ID
        /// </summary>
        public static int Buff_1 = 6050602;

        /// <summary>
        /// Buff2：步伐速度改变buff的ID
        /// </summary>
        public static int Buff_2 = 1210;

        /// <summary>
        /// Buff2：持续时间
        /// </summary>
        public static XmdsSkillValue Buff2_LifeTime;

        /// <summary>
        /// Buff2：步伐速度改变数值
        /// </summary>
        public static XmdsSkillValue Buff2_Value;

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
        /// 处理丢失生命百分比值
        /// </summary>
        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // DP_1 and DP_up at the skill level give the percentage later used to size the shield,
            // since no formula damage is dealt.
            int skillDamagePer = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = skillDamagePer;
        }

        /// <summary>
        /// 处理仇恨值
        /// </summary>
        /// <param name="param"></param>
        protected override void OnThreatValueEvent(BattleParams param)
        {
            // Threat is supplied even though the skill deals no damage.
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }
        #endregion

        #region 技能逻辑
        /// <summary>
        /// 技能微观逻辑；为自己添加护盾和buff
        /// </summary>
        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // Only values 1 and 2 do anything. Any other DamagePerID leaves the cast with no
            // effect beyond threat.
            int damagePerType = param.AtkProp.DamagePerID;

            //添加护盾
            if (damagePerType == 1)
            {
                // The shield buff is converted with as, so shieldBuff is null if Buff_1 is
                // registered as another type.
                SydeTix.Plugin.Buffs.XmdsBuff_Shield_AbsorbDamage shieldBuff = param.Attacker.GetRegisBuffVirtual(Buff_1, 0) as SydeTix.Plugin.Buffs.XmdsBuff_Shield_AbsorbDamage;

                // Picks a physical attack value between the caster's MinPhy and MaxPhy, using the
                // zone object's RandomN. The cast to InstanceZoneObject is what exposes RandomN.
                int phyDamage = XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator.XmdsDamageCalculator.GetValueFromRange((param.Attacker.mUnit as CommonAI.Zone.Instance.InstanceZoneObject).RandomN, param.Attacker.MirrorProp.MinPhy, param.Attacker.MirrorProp.MaxPhy);
                // Scales that roll by SkillDamagePer with a zero flat modifier. The result becomes
                // the total damage the shield absorbs.
                phyDamage = XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator.XmdsDamageCalculator.GetSkillDamage(phyDamage, param.SkillDamagePer, 0);
                // Written on the registered buff before AddBuff, so the amount comes from this
                // cast's roll.
                shieldBuff.AbsorbDamageSum = phyDamage;

                // The shield goes to param.Hitter, with the caster as source.
                param.Hitter.mUnit.AddBuff(Buff_1, param.Attacker.mUnit);
            }
            //添加buff
            else if (damagePerType == 2)
            {
                SydeTix.Plugin.Buffs.XmdsBuff_PropChange buffDamageHP = param.Attacker.GetRegisBuffVirtual(Buff_2, 0) as SydeTix.Plugin.Buffs.XmdsBuff_PropChange;
                // Selects move speed as the property to change, as a percentage because IsPercent
                // is true.
                buffDamageHP.CurentChangeType = XmdsCommon.Plugin.Constant.XmdsPropChangeType.MoveSpeedPercent;
                buffDamageHP.IsPercent = true;
                // The table value is passed without negation, unlike the slow skill, which negates
                // its ChangePercent.
                buffDamageHP.CurrentValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff2_Value);

                BuffTemplate bufTemplate = param.Attacker.GetRegistBuff(Buff_2);
                // Lifetime is set per cast from B_DM_5. The shield's lifetime is fixed in OnInit
                // instead.
                bufTemplate.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff2_LifeTime);

                // Applied to the caster itself, which is both target and source.
                param.Attacker.mUnit.AddBuff(Buff_2, param.Attacker.mUnit);
            }
        }
        #endregion

        #region 微观逻辑

        /// <summary>
        /// 重载注册伤害公式类型事件
        /// </summary>
        protected override void OnRegistEvent()
        {
            // Adds the formula-type handler, then lets the base class register its own events.
            RegistEvent(XmdsSkillBase.EventType.UseFormluaType, OnUseFormluaTypeEvent);
            base.OnRegistEvent();
        }

        /// <summary>
        /// 注销伤害公式类型为无伤害
        /// </summary>
        /// <param name="param"></param>
        private void OnUseFormluaTypeEvent(BattleParams param)
        {
            // None switches the damage formula off, so the shield or speed buff is the whole
            // effect.
            param.UseFormulaType = BattleParams.FormulaType.None;
        }

        #endregion

        #region 技能宏观逻辑

        /// <summary>
        /// 初始化buff
        /// </summary>
        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            //更改 XmdsBuff_Shield_AbsorbDamage 属性并注册该buff
            SydeTix.Plugin.Buffs.XmdsBuffPack bPack1 = SydeTix.Plugin.Buffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_1);
            // The template is read before BindTemplateAndDispose and registered after it.
            BuffTemplate bTemplate1 = bPack1.mBuffTemplate;
            // The shield is marked not harmful, while the speed buff below is marked harmful.
            bTemplate1.IsHarmful = false;
            // Shield lifetime is fixed at 10000 ms, not read from the table.
            bTemplate1.LifeTimeMS = 10000;
            bPack1.BindTemplateAndDispose();
            // Registers Buff_1 on the caster for the GetRegisBuffVirtual lookup in branch 1.
            unit.RegistSendBuff(bTemplate1);

            //更改 XmdsBuff_PropChange 属性并注册该buff
            SydeTix.Plugin.Buffs.XmdsBuffPack bPack2 = SydeTix.Plugin.Buffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_2);
            // Fetches the MoveSpeedChg ability from the second pack with an as conversion.
            SydeTix.Plugin.Buffs.XmdsBuff_PropChange buffPropChange = bPack2.GetXmdsBuff(XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffAbility.MoveSpeedChg) as SydeTix.Plugin.Buffs.XmdsBuff_PropChange;
            BuffTemplate bTemplate2 = bPack2.mBuffTemplate;
            bTemplate2.IsHarmful = true;
            bPack2.BindTemplateAndDispose();
            // Registers Buff_2 on the caster for branch 2.
            unit.RegistSendBuff(bTemplate2);
        }

        #endregion

        /// <summary>
        /// 初始化技能参数
        /// </summary>
        protected override void OnInitSkillParam()
        {
            // The attack type is not loaded, since the formula is switched off.
            XmdsSkillData skillData = XmdsCommonServer.Plugin.XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            InitData(skillData, out DP_1, XmdsSkillData.XmdsSkillDataKey.DP_1);
            InitData(skillData, out DP_up, XmdsSkillData.XmdsSkillDataKey.DP_up);
            // B_DM_5 gives the speed buff's lifetime in ms and B_DM_9 its percentage.
            InitData(skillData, out Buff2_LifeTime, XmdsSkillData.XmdsSkillDataKey.B_DM_5);
            InitData(skillData, out Buff2_Value, XmdsSkillData.XmdsSkillDataKey.B_DM_9);
            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.THreatValue);
        }
        #endregion
    }
}
