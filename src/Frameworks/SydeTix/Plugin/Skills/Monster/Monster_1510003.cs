/*
 * Defines seven monster skills on XmdsSkillBase whose numbers all come from skill data. Each
 * class's OnInitSkillParam looks up its ID in XmdsDataMgr and fills static XmdsSkillValue fields.
 * The battle hooks then read those fields with the current skill level to set damage percent,
 * damage modifier, attack type and threat. Skills that apply a buff first get a buff pack from
 * XmdsBuffFactory in OnInit and register its template on the casting unit. On a hit they roll a
 * chance, adjust the registered buff instance and its template lifetime for the level, and add the
 * buff to the target. One skill scales its damage by the target's HP ratio, and another buffs its
 * caster from a launch-finished callback instead of on hit.
 */
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using CommonAI.Zone;
using XmdsCommon.Plugin;
using SydeTix.Plugin.Buffs;
using XmdsCommonServer.XLS.Data;
using SydeTix.Plugin.Skills;
using CommonAI.Zone.Instance;

namespace SydeTix.Plugin.Skills.Monster
{
    /// <summary>
    /// 碎岩流星 1510024
    /// 等待0.5s|施放（2s）
    /// </summary>
    public class Monster_1510003 : XmdsSkillBase
    {
        /// <summary>
        /// ID is the key for the skill data lookup in OnInitSkillParam and is also the value
        /// SkillID returns, so changing it changes both.
        /// </summary>
        public static int ID = 1510003;

        public override int SkillID {
            get { return ID; }
        }

        /// <summary>
        /// This default is replaced by the attack type read from skill data in OnInitSkillParam, so
        /// the initializer only matters until that runs.
        /// </summary>
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.PhysicalDamage;
        /// <summary>
        /// DP_1 and DP_up are passed together with the skill level to CalDamagePer; the names and
        /// keys mark them as the base damage percent and its per-level increase.
        /// </summary>
        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;

        public static XmdsSkillValue DM_1;

        /// <summary>
        /// These fields are static, so every instance of this class shares one set of values. They
        /// are loaded once from data and read on every hit.
        /// </summary>
        public static XmdsSkillValue ThreatValue;

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // The table percent goes through calculator, as the modifier does below, so both scale
            // together with the target's HP ratio.
            int result = this.CalDamagePer(Monster_1510003.DP_1, Monster_1510003.DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = this.calculator(param, result);

        }

        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            // The flat damage modifier for this level is computed with GetTargetFormulaValue from
            // the DamageModify entry.
            int result = base.GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);

            param.SkillDamageModify = this.calculator(param, result);
        }

        /// <summary>
        /// Multiplies ret by a factor chosen from the hitter's HP divided by its MaxHP. The factor
        /// is 2 below 0.1, 1.5 below 0.5, 1.2 below 0.8, and 1 otherwise. For example, 300 of 1000
        /// HP gives 0.3, so a ret of 100 becomes 150.
        /// </summary>
        private int calculator(BattleParams param, int ret)
        {
            // The cast to float makes the division fractional. With a zero MaxHP and non-negative
            // HP the result is infinity or NaN, which fails every test below, so ret comes back
            // unchanged.
            float result = (float)param.Hitter.MirrorProp.HP / param.Hitter.mUnit.MaxHP;
            // The thresholds are tested from lowest to highest, so each ratio gets only the
            // largest multiplier it qualifies for. A ratio of 0.05 is doubled and never reaches
            // the 1.5 branch.
            if (result < 0.1)
            {
                ret = 2 * ret;
            }
            else if (result < 0.5)
            {
                // The cast to int truncates toward zero, so a ret of 5 gives 7 rather than 7.5.
                ret = (int)(1.5 * ret);
            }
            else if (result < 0.8)
            {
                ret = (int)(1.2 * ret);
            }
            // A ratio of 0.8 or more, such as a target at full HP, skips every branch and returns
            // ret as given.
            return ret;
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            // Writes the attack type loaded from data, not necessarily the PhysicalDamage
            // initializer.
            param.AttackType = Monster_1510003.AtkType_1;
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            // Threat for this hit comes from the ThreatValue formula at the current skill level.
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnInitSkillParam()
        {
            // Every InitData call below reads one key from this record into a static field; a key
            // the hooks read but never load here would leave its field null.
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(Monster_1510003.ID);
            Monster_1510003.AtkType_1 = data.GetAtkType();
            base.InitData(data, out DP_1, XmdsSkillData.XmdsSkillDataKey.Damage);
            base.InitData(data, out DM_1, XmdsSkillData.XmdsSkillDataKey.DamageModify);
            base.InitData(data, out DP_up, XmdsSkillData.XmdsSkillDataKey.DamagePerUp);
            base.InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }

    /// <summary>
    /// 陨星浮岩 1509014
    /// 施放-施放2s
    /// </summary>
    public class Monster_1509003 : XmdsSkillBase
    {
        public static int ID = 1509003;

        public override int SkillID {
            get { return ID; }
        }

        /// <summary>
        /// OnInitSkillParam overwrites this default from skill data.
        /// </summary>
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.MagicDamage;//魔法、物理 类型
        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;
        public static XmdsSkillValue DM_1;
        public static XmdsSkillValue BuffLifeTime;
        public static XmdsSkillValue Buff_Rate;
        public static XmdsSkillValue ThreatValue;
        /// <summary>
        /// Buff_ID names both the buff pack fetched in OnInit and the registered buff looked up on
        /// hit. Monster_9140403 uses the same value.
        /// </summary>
        public static int Buff_ID = 1080;

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // Unlike Monster_1510003, the percent is used exactly as computed, with no HP-based
            // scaling.
            int result = this.CalDamagePer(Monster_1509003.DP_1, Monster_1509003.DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = result;
        }

        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int result = base.GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = result;
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = Monster_1509003.AtkType_1;//攻击类型
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            // The pack's template is marked harmful before BindTemplateAndDispose and is then
            // registered on the casting unit. This registration is what GetRegistBuff and
            // GetRegisBuffVirtual find later by Buff_ID.
            SydeTix.Plugin.Buffs.XmdsBuffPack buffPack = SydeTix.Plugin.Buffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            BuffTemplate t = buffPack.mBuffTemplate;
            t.IsHarmful = true;
            buffPack.BindTemplateAndDispose();
            unit.RegistSendBuff(t);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            int level = param.GameSkill.SkillLevel;
            // The buff is applied only when the attacker's percent roll succeeds against the
            // Buff_Rate value for this level; a failed roll leaves the target without the buff.
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(level, Buff_Rate)))
            {
                XmdsBuff_Stun buff = (XmdsBuff_Stun)param.Attacker.GetRegisBuffVirtual(Buff_ID, 0);
                BuffTemplate bt = param.Attacker.GetRegistBuff(Buff_ID);
                // The lifetime is written onto the registered template before AddBuff so that the
                // buff added next uses the duration for this level. It is rewritten on every
                // successful roll.
                bt.LifeTimeMS = GetTargetFormulaValue(level, BuffLifeTime);//这个可以在控制时间进行洗练
                // The buff goes onto the unit that was hit, with the attacker's unit passed as its
                // source.
                param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);//在施加给目标buff同时   模板描述信息   给自己加buff，buff是自己已经看到的,
            }
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(Monster_1509003.ID);
            Monster_1509003.AtkType_1 = data.GetAtkType();
            base.InitData(data, out DP_1, XmdsSkillData.XmdsSkillDataKey.Damage);
            base.InitData(data, out DM_1, XmdsSkillData.XmdsSkillDataKey.DamageModify);
            base.InitData(data, out DP_up, XmdsSkillData.XmdsSkillDataKey.DamagePerUp);
            base.InitData(data, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.LifeTime);
            base.InitData(data, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.BuffRate);
            base.InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }

    /// <summary>
    ///冷风生 失血   1509024
    /// 施放-施放2s
    /// </summary>
    public class Monster_1509002 : XmdsSkillBase
    {
        public static int ID = 1509002;

        public override int SkillID {
            get { return ID; }
        }

        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.MagicDamage;//魔法、物理 类型
        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;
        public static XmdsSkillValue DM_1;
        public static XmdsSkillValue Buff_Value;
        public static XmdsSkillValue BuffLifeTime;
        public static XmdsSkillValue Buff_Rate;
        public static XmdsSkillValue ThreatValue;
        /// <summary>
        /// This Buff_ID is registered in OnInit, and its buff instance and template are adjusted in
        /// OnSkillLogicEvent before each application.
        /// </summary>
        public static int Buff_ID = 1070;

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            int result = this.CalDamagePer(Monster_1509002.DP_1, Monster_1509002.DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = result;
        }

        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int result = base.GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = result;
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = Monster_1509002.AtkType_1;//攻击类型
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            SydeTix.Plugin.Buffs.XmdsBuffPack buffPack = SydeTix.Plugin.Buffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            BuffTemplate t = buffPack.mBuffTemplate;
            t.IsHarmful = true;
            buffPack.BindTemplateAndDispose();
            // Registering the template here is what lets the on-hit logic fetch this buff by
            // Buff_ID from the attacker.
            unit.RegistSendBuff(t);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            int level = param.GameSkill.SkillLevel;
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(level, Buff_Rate)))
            {
                // The registered instance is cast to XmdsBuff_PropChange, and its settings are
                // rewritten on each successful roll before the buff is added.
                XmdsBuff_PropChange buff = (XmdsBuff_PropChange)param.Attacker.GetRegisBuffVirtual(Buff_ID, 0);
                // With IsPercent false, CurrentValue is treated as a flat amount rather than a
                // percentage.
                buff.IsPercent = false;
                buff.CurentChangeType = 2;//扣血
                // The formula value is negated so that the change is a loss. A Buff_Value of 200
                // gives a CurrentValue of -200.
                buff.CurrentValue = -GetTargetFormulaValue(level, Buff_Value);//这个可以在控制时间进行洗练
                BuffTemplate bt = param.Attacker.GetRegistBuff(Buff_ID);
                bt.LifeTimeMS = GetTargetFormulaValue(level, BuffLifeTime);//这个可以在控制时间进行洗练
                // The adjusted buff is applied to the hitter, sourced from the attacker.
                param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);//在施加给目标buff同时   模板描述信息   给自己加buff，buff是自己已经看到的,
            }
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(Monster_1509002.ID);
            Monster_1509002.AtkType_1 = data.GetAtkType();
            base.InitData(data, out DP_1, XmdsSkillData.XmdsSkillDataKey.Damage);
            base.InitData(data, out DM_1, XmdsSkillData.XmdsSkillDataKey.DamageModify);
            base.InitData(data, out DP_up, XmdsSkillData.XmdsSkillDataKey.DamagePerUp);
            base.InitData(data, out Buff_Value, XmdsSkillData.XmdsSkillDataKey.BuffValue);
            base.InitData(data, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.LifeTime);
            base.InitData(data, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.BuffRate);
            base.InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }

    /// <summary>
    /// 冰凝术      9140403
    /// 施放-施放2s -施放1S（全程2S5）
    /// </summary>
    public class Monster_9140403 : XmdsSkillBase
    {
        public static int ID = 9140403;
        /// <summary>
        /// This shares its value with Monster_1509003.Buff_ID, so both skills register and adjust a
        /// buff under the same ID.
        /// </summary>
        public static int Buff_ID = 1080;

        public override int SkillID {
            get { return ID; }
        }

        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.MagicDamage;//魔法、物理 类型
        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;
        public static XmdsSkillValue DM_1;
        /// <summary>
        /// Buff_Rate is read per level and passed to RandomPercent as the application chance.
        /// </summary>
        public static XmdsSkillValue Buff_Rate;//释放buff的几率
        public static XmdsSkillValue BuffLifeTime;
        public static XmdsSkillValue ThreatValue;

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            int result = this.CalDamagePer(Monster_9140403.DP_1, Monster_9140403.DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = result;
        }

        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int result = base.GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = result;
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = Monster_9140403.AtkType_1;//攻击类型
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            int level = param.GameSkill.SkillLevel;
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(level, Buff_Rate)))
            {
                BuffTemplate bt = param.Attacker.GetRegistBuff(Buff_ID);
                bt.LifeTimeMS = GetTargetFormulaValue(level, BuffLifeTime);//这个可以在控制时间进行洗练
                // Unlike the other skills, OnInit here does not mark the template harmful. The
                // flag is set on every successful roll instead, before AddBuff.
                bt.IsHarmful = true;
                param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);//在施加给目标buff同时   模板描述信息   给自己加buff，buff是自己已经看到的,
            }
        }

        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            SydeTix.Plugin.Buffs.XmdsBuffPack buffPack = SydeTix.Plugin.Buffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            BuffTemplate t = buffPack.mBuffTemplate;
            // The template is bound and registered as it comes from the pack, with no flags
            // changed at init.
            buffPack.BindTemplateAndDispose();
            unit.RegistSendBuff(t);
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(Monster_9140403.ID);
            Monster_9140403.AtkType_1 = data.GetAtkType();
            base.InitData(data, out DP_1, XmdsSkillData.XmdsSkillDataKey.Damage);
            base.InitData(data, out DP_up, XmdsSkillData.XmdsSkillDataKey.DamagePerUp);
            base.InitData(data, out DM_1, XmdsSkillData.XmdsSkillDataKey.DamageModify);
            base.InitData(data, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.LifeTime);
            base.InitData(data, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.BuffRate);
            base.InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }

    /// <summary>
    ///剧毒术  9140402
    /// 施放-施放2s -施放1S（全程2S5）
    /// </summary>
    public class Monster_9140402 : XmdsSkillBase
    {
        public static int ID = 9140402;
        /// <summary>
        /// Buff_ID keys the bleed buff pack registered in OnInit and adjusted in OnSkillLogicEvent.
        /// </summary>
        public static int Buff_ID = 1050;

        public override int SkillID {
            get { return ID; }
        }

        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.MagicDamage;//魔法、物理 类型
        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;
        public static XmdsSkillValue DM_1;
        public static XmdsSkillValue Buff_Rate;//释放buff的几率
        public static XmdsSkillValue BuffLifeTime;
        /// <summary>
        /// BuffDamageHP is loaded from the BuffValue key and becomes the bleed buff's ChangeValue
        /// on each successful roll.
        /// </summary>
        public static XmdsSkillValue BuffDamageHP;
        public static XmdsSkillValue ThreatValue;

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            int result = this.CalDamagePer(Monster_9140402.DP_1, Monster_9140402.DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = result;
        }

        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int result = base.GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = result;
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = Monster_9140402.AtkType_1;//攻击类型
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            int level = param.GameSkill.SkillLevel;
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(level, Buff_Rate)))
            {
                UnitBuff buff = param.Attacker.GetRegisBuffVirtual(Buff_ID, 0);
                // The bleed amount is set only when the attacker returns a registered instance. If
                // it returns null, the lifetime is still set and the buff is still added.
                if (buff != null)
                {
                    XmdsBuff_Bleed bleedBuff = buff as XmdsBuff_Bleed;
                    // ChangeValue is refreshed for the current skill level on every application.
                    bleedBuff.ChangeValue = GetTargetFormulaValue(level, BuffDamageHP);
                }
                BuffTemplate bt = param.Attacker.GetRegistBuff(Buff_ID);
                bt.LifeTimeMS = GetTargetFormulaValue(level, BuffLifeTime);//这个可以在控制时间进行洗练
                // The buff is added to the hitter with the attacker as its source, whether or not
                // ChangeValue was set above.
                param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);//在施加给目标buff同时   模板描述信息   给自己加buff，buff是自己已经看到的,
            }
        }

        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            SydeTix.Plugin.Buffs.XmdsBuffPack buffPack = SydeTix.Plugin.Buffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            SydeTix.Plugin.Buffs.XmdsBuff_Bleed bleedbuff = (SydeTix.Plugin.Buffs.XmdsBuff_Bleed)buffPack.GetXmdsBuff(XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffAbility.EveryTimeScaleHP);
            // As in the other skills, the template is marked harmful, bound, and then registered
            // on the casting unit.
            BuffTemplate t = buffPack.mBuffTemplate;
            t.IsHarmful = true;
            buffPack.BindTemplateAndDispose();
            unit.RegistSendBuff(t);
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(Monster_9140402.ID);
            Monster_9140402.AtkType_1 = data.GetAtkType();
            base.InitData(data, out DP_1, XmdsSkillData.XmdsSkillDataKey.Damage);
            base.InitData(data, out DP_up, XmdsSkillData.XmdsSkillDataKey.DamagePerUp);
            base.InitData(data, out DM_1, XmdsSkillData.XmdsSkillDataKey.DamageModify);
            base.InitData(data, out BuffDamageHP, XmdsSkillData.XmdsSkillDataKey.BuffValue);
            base.InitData(data, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.LifeTime);
            base.InitData(data, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.BuffRate);
            base.InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }

    /// <summary>
    ///缓冲术 9140503 (停止移动)
    /// 施放-施放2s 
    /// </summary>
    public class Monster_9140503 : XmdsSkillBase
    {
        public static int ID = 9140503;
        /// <summary>
        /// Here the buff ID equals the skill ID, so the same number keys both the skill data and
        /// the buff pack.
        /// </summary>
        public static int Buff_ID = 9140503;

        public override int SkillID {
            get { return ID; }
        }

        /// <summary>
        /// Only lifetime, chance and threat are loaded. This class overrides no damage or
        /// attack-type hook, and its OnInitSkillParam does not read an attack type.
        /// </summary>
        public static XmdsSkillValue BuffLifeTime;
        public static XmdsSkillValue Buff_Rate;
        public static XmdsSkillValue ThreatValue;

        /// <summary>
        /// Threat is the only battle value this skill sets directly.
        /// </summary>
        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }


        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            SydeTix.Plugin.Buffs.XmdsBuffPack buffPack = SydeTix.Plugin.Buffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            // The pack's StopMove ability is cast to XmdsBuff_MoveSpeedChange; the instance
            // adjusted on hit is fetched again from the attacker.
            SydeTix.Plugin.Buffs.XmdsBuff_MoveSpeedChange moveBuff = (SydeTix.Plugin.Buffs.XmdsBuff_MoveSpeedChange)buffPack.GetXmdsBuff(XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffAbility.StopMove);
            BuffTemplate t = buffPack.mBuffTemplate;
            t.IsHarmful = true;
            buffPack.BindTemplateAndDispose();
            unit.RegistSendBuff(t);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            int level = param.GameSkill.SkillLevel;
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(level, Buff_Rate)))
            {
                //命中了目标
                XmdsBuff_MoveSpeedChange buff = (XmdsBuff_MoveSpeedChange)param.Attacker.GetRegisBuffVirtual(Buff_ID, 0);
                // A fixed literal with no table value behind it, so this speed change stays the
                // same at every skill level.
                buff.ChangePercent = -50000;
                BuffTemplate bt = param.Attacker.GetRegistBuff(Buff_ID);
                // The lifetime still varies by level, and it is set on the template before AddBuff
                // so the applied buff uses it.
                bt.LifeTimeMS = GetTargetFormulaValue(level, BuffLifeTime);//这个可以在控制时间进行洗练
                param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);//在施加给目标buff同时   模板描述信息   给自己加buff，buff是自己已经看到的,
            }
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(Monster_9140503.ID);
            base.InitData(data, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.LifeTime);
            base.InitData(data, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.BuffRate);
            base.InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }

    /// <summary>
    ///真相狼爪划 1505102       给自己加100%伤害
    /// 施放-施放2s 
    /// </summary>
    public class Monster_1505102 : XmdsSkillBase
    {
        public static int ID = 1505102;
        /// <summary>
        /// This buff goes on the caster itself rather than on the target; it is applied from the
        /// launch-finished callback.
        /// </summary>
        public static int Buff_ID = 301040;

        public override int SkillID {
            get { return ID; }
        }

        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.MagicDamage;//魔法、物理 类型
        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;
        public static XmdsSkillValue DM_1;
        public static XmdsSkillValue Buff_Value;
        public static XmdsSkillValue BuffLifeTime;
        public static XmdsSkillValue ThreatValue;

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            int result = this.CalDamagePer(Monster_1505102.DP_1, Monster_1505102.DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = result;
        }

        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int result = base.GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = result;
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = Monster_1505102.AtkType_1;//攻击类型
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            SydeTix.Plugin.Buffs.XmdsBuffPack buffPack = SydeTix.Plugin.Buffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            SydeTix.Plugin.Buffs.XmdsBuff_PropChange moveBuff = (SydeTix.Plugin.Buffs.XmdsBuff_PropChange)buffPack.GetXmdsBuff(XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffAbility.AttackForPerAdd);
            // IsPercent true makes CurrentValue, which is filled per cast in OnLaunchSkillOver, a
            // percentage rather than a flat amount.
            moveBuff.IsPercent = true;
            moveBuff.CurentChangeType = 7;//变化类型{ 1.属性:2.生命，3.攻击力，4最大物理攻击，5.锁：6物理防御，7伤害增加，8近战攻击，9远程攻击}
            BuffTemplate t = buffPack.mBuffTemplate;
            // The template is marked not harmful because the buff is applied to the caster.
            t.IsHarmful = false;
            buffPack.BindTemplateAndDispose();
            // After this registration, the callback below can fetch the buff instance and template
            // by Buff_ID.
            unit.RegistSendBuff(t);
            //技能施放完成时的回调
            unit.RegistLaunchSkillOver(new ILaunchSkillOver(this.OnLaunchSkillOver), info, false);
        }

        /// <summary>
        /// 这个看具体实现,如果时100%成功几率,需要这么做,
        /// </summary>
        private int OnLaunchSkillOver(int costEnergy, XmdsVirtual attacker, InstanceUnit.SkillState state)
        {
            // The callback is registered on the unit, and this check limits the effect to launches
            // of this skill only.
            if (state.Data.ID == this.SkillID)
            {
                // No BattleParams is available in this callback, so the level is read from the
                // attacker's own copy of this skill.
                int skillLevel = attacker.SkillHelper.GetGameSkill(this.SkillID).SkillLevel;
                SydeTix.Plugin.Buffs.XmdsBuff_PropChange buff = (SydeTix.Plugin.Buffs.XmdsBuff_PropChange)attacker.GetRegisBuffVirtual(Buff_ID, 0);
                // The buff's value is set from the Buff_Value formula for that level, and it is
                // rewritten on each cast.
                buff.CurrentValue = this.GetTargetFormulaValue(skillLevel, Buff_Value);
                BuffTemplate bt = attacker.GetRegistBuff(Buff_ID);
                bt.LifeTimeMS = this.GetTargetFormulaValue(skillLevel, BuffLifeTime);
                // There is no chance roll here. Every finished launch of this skill adds the buff
                // to the caster, with the caster as its source.
                attacker.mUnit.AddBuff(Buff_ID, attacker.mUnit);
            }
            // costEnergy is returned unchanged, so this callback never alters the energy cost.
            return costEnergy;
        }

        protected override void OnInitSkillParam()
        {
            // Threat and damage values are loaded here. Buff_Value and BuffLifeTime are loaded
            // too, but they are used only by the callback.
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(Monster_1505102.ID);
            Monster_1505102.AtkType_1 = data.GetAtkType();
            base.InitData(data, out DP_1, XmdsSkillData.XmdsSkillDataKey.Damage);
            base.InitData(data, out DM_1, XmdsSkillData.XmdsSkillDataKey.DamageModify);
            base.InitData(data, out DP_up, XmdsSkillData.XmdsSkillDataKey.DamagePerUp);
            base.InitData(data, out Buff_Value, XmdsSkillData.XmdsSkillDataKey.BuffValue);
            base.InitData(data, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.LifeTime);
            base.InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }
}
