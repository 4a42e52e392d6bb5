/*
 * Base class for active skills: it loads per-skill parameters from skill data, checks and charges
 * MP, and runs one fixed hit pipeline. OnBaseDataInit reads the XmdsSkillValue fields by SkillID,
 * and OnBaseInit turns them into cooldown, auto-launch and iron-maiden settings before calling
 * OnInit. OnRegistEvent binds the virtual hook methods into delegate fields. On each hit
 * OnCallDamageProcess rents a BattleParams, and OnDoSkillHitProcess rolls miss and crit, runs the
 * hooks in order, computes damage or heal, applies crit and hit events, and hands back the final
 * number and threat.
 */
using System;
using CommonAI.Zone.Formula;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;

namespace SydeTix.Plugin.Skills
{
    public class XmdsSkillBase : UnitSkill
    {
        public delegate void ScriptHandler(BattleParams param);
        /// <summary>
        /// Every parameter field starts as this single shared instance and keeps it when
        /// OnBaseDataInit has no data to load.
        /// </summary>
        private static XmdsSkillValue DefaultValue = new XmdsSkillValue("");

        #region 参数
        /// <summary>
        /// 消耗法力值的方式
        /// </summary>
        protected XmdsSkillValue mSkillMPCostPer = DefaultValue;
        /// <summary>
        /// Flat MP added after the percentage part in GetMPCost.
        /// </summary>
        protected XmdsSkillValue mSkillMPCostModify = DefaultValue;
        /// <summary>
        /// Evaluated at the skill level in OnBaseInit to set the template cooldown.
        /// </summary>
        protected XmdsSkillValue mSkillCD = DefaultValue;
        /// <summary>
        /// Evaluated at level 0 in OnBaseInit; any nonzero result enables AutoLaunch.
        /// </summary>
        protected XmdsSkillValue mSkillCanAuto = DefaultValue;
        /// <summary>
        /// Evaluated at level 0 in OnBaseInit; nonzero sets mCanIronMaidenFlag, which is copied
        /// into every attack result.
        /// </summary>
        protected XmdsSkillValue mCanIronMaiden = DefaultValue;

        protected bool mCanIronMaidenFlag = false;

        /// <summary>
        /// Written to Source.OutClientState by OnCalAtkRlt; only the miss value stops
        /// OnDoSkillHitProcess from computing damage, and only the critical value makes
        /// OnGetHitDamage apply crit damage.
        /// </summary>
        private const int ClientStateNormal = 0;
        private const int ClientStateCritical = 1;
        private const int ClientStateMiss = 2;

		#endregion

        #region 事件

        /// <summary>
        /// Each value picks one delegate field in RegistEvent. RegistEvents binds only six of them;
        /// HitRateAdd, CritRateAdd, DamageModifyAdd, UseFormluaType and SkillDamageAdd stay null,
        /// and their stages do nothing, unless a subclass registers them.
        /// </summary>
        protected enum EventType
        {
            HitRateAdd = 1, //技能命中生效
            CritRateAdd, //技能暴击生效
            DamagePer, //技能伤害系数
            DamageModify, //技能伤害修正
            AttackType, //技能攻击类型
            ThreadValue,
            SkillLogic,
            DamageModifyAdd,
            UseFormluaType,
            SkillDamageAdd,
            SkillLogicAftercalDamage
        }
        
        /// <summary>
        /// Each field holds at most one handler, set by RegistEvent; a null field makes its stage a
        /// no-op.
        /// </summary>
        protected ScriptHandler event_CalHitRateAdd;            ///命中率增加
        protected ScriptHandler event_CalCritRateAdd;           ///计算暴击率增加
        protected ScriptHandler event_SkillDamagePer;           ///技能伤害系数
        protected ScriptHandler event_SkillDamageModify;        ///技能伤害修正
        protected ScriptHandler event_GetAttackType;            ///获取攻击类型
        protected ScriptHandler event_SkillThreatValue;         ///计算技能仇恨值
        protected ScriptHandler event_SkillLogic;               /// 技能计算流程 CalDamagePer[CalAttackType]CalDamageModify[CalThreatValue][TriggerBuff][SkillEffect]
        //计算伤害添加
        protected ScriptHandler event_DamageModifyAdd;//计算伤害修正
        protected ScriptHandler event_UseFormulaType; //计算伤害公式
        protected ScriptHandler event_SkillDamageAdd; // 技能伤害添加
        protected ScriptHandler event_SkillLogicAfterCalDamage; //计算伤害后逻辑

        /// <summary>
        /// Assignment, not subscription: registering a type again replaces the earlier handler, and
        /// a value with no case is ignored.
        /// </summary>
        protected void RegistEvent(EventType type, ScriptHandler callBack)
        {
            switch (type)
            {
                case EventType.AttackType:
                    event_GetAttackType = callBack;
                    break;
                case EventType.CritRateAdd:
                    event_CalCritRateAdd = callBack;
                    break;
                case EventType.HitRateAdd:
                    event_CalHitRateAdd = callBack;
                    break;
                case EventType.DamagePer:
                    event_SkillDamagePer = callBack;
                    break;
                case EventType.DamageModify:
                    event_SkillDamageModify = callBack;
                    break;
                case EventType.ThreadValue:
                    event_SkillThreatValue = callBack;
                    break;
                case EventType.SkillLogic:
                    event_SkillLogic = callBack;
                    break;
                case EventType.DamageModifyAdd:
                    event_DamageModifyAdd = callBack;
                    break;
                case EventType.UseFormluaType:
                    event_UseFormulaType = callBack;
                    break;
                case EventType.SkillDamageAdd:
                    event_SkillDamageAdd = callBack;
                    break;
                case EventType.SkillLogicAftercalDamage:
                    event_SkillLogicAfterCalDamage = callBack;
                    break;
            }
        }

        #endregion

        public override int SkillID
        {
            get { return -1; }
        }

        public virtual int GetMainSkillID()
        {
            return -1;
        }

        #region 技能基础接口
        /// <summary>
        /// Parameters are evaluated before OnInit, so a subclass's OnInit already sees AutoLaunch
        /// and the iron-maiden flag set.
        /// </summary>
        protected override void OnBaseInit(GameSkill info, XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            //技能冷却
            template.CoolDownMS = GetTargetFormulaValue(info.SkillLevel, mSkillCD);
            // Level 0 is used, so this setting is one value for the skill regardless of its level.
            var value = GetTargetFormulaValue(0, mSkillCanAuto);
            if (value == 0)
            {
                info.AutoLaunch = false;
            }
            else
            {
                info.AutoLaunch = true;
            }

            value = GetTargetFormulaValue(0, mCanIronMaiden);
            if (value == 0)
            {
                mCanIronMaidenFlag = false;
            }
            else
            {
                mCanIronMaidenFlag = true;
            }
            OnInit(info, unit, ref template);
        }

        protected virtual void OnInit(GameSkill info, XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {

        }

        #region 结算函数

        /// <summary>
        /// Wraps one hit: the pooled BattleParams is filled from the arguments, run through
        /// OnDoSkillHitProcess and always disposed in finally. The returned damage is
        /// param.HitResult, and the threat is copied back into the caller's result.
        /// </summary>
        protected override int OnCallDamageProcess(XmdsVirtual attacker, XmdsVirtual hitter, AttackSource source, XmdsCommon.Plugin.GameSkill gs, ref XmdsVirtual.AtkResult result)
        {
            BattleParams param = BattleParams.AllocAutoRelease();
            try
            {
                param.Attacker = attacker;
                param.Hitter = hitter;
                param.Source = source;
                param.GameSkill = gs;
                param.AtkResult = result;
                result.CanIronMaiden = mCanIronMaidenFlag;
                try
                {
                    // OnDoSkillHitProcess returns the same param it was given, so the reassignment
                    // keeps the instance that finally disposes.
                    param = OnDoSkillHitProcess(ref param);
                }
                catch (Exception ex)
                {
                    // An exception in the pipeline is logged and swallowed, so the hit still
                    // returns whatever HitResult and ThreatValue were set before it was thrown.
                    LogError("skill " + gs.SkillID + " OnCallDamageProcess error:" + ex.ToString() + " - " + ex.StackTrace);
                }
                int damage = param.HitResult;
                result.ThreatValue = param.ThreatValue;
                return damage;
            }
            finally
            {
                param.Dispose();
            }
        }

        public virtual int GetTargetFormulaValue(int lv, int[] formula)
        {
            return XmdsBattleHelper.GetTargetFormulaValue(lv, formula, SkillID);
        }

        /// <summary>
        /// Evaluates a data-driven value at level lv; the error flag only adds a log line, and the
        /// result is returned either way.
        /// </summary>
        public virtual int GetTargetFormulaValue(int lv, XmdsSkillValue formula)
        {
            bool isError = false;
            int result = formula.GetValue(lv, out isError);
            if (isError)
            {
                LogError(SkillID, lv);
            }
            return result;
        }

        /// <summary>
        /// Wraps a failed lookup in a new exception carrying the skill ID and key; v is assigned
        /// only when the lookup succeeds.
        /// </summary>
        protected void InitData(XmdsSkillData data, out XmdsSkillValue v, XmdsSkillData.XmdsSkillDataKey key)
        {
            try
            {
                v = data.GetParamValue(key);
            }
            catch (Exception e)
            {
                throw new Exception($"Skill【{this.SkillID}】InitSkillParam【{key}】 Error：{e.ToString()}");
            }
        }

        private void LogError(int skill, int lv)
        {
            XmdsBattleHelper.LogError("XmdsSkillBase get Value Error:skill id = " + skill + " lv = " + lv);
        }

        /// <summary>
        /// 技能伤害系数计算
        /// </summary>
        /// <param name="baseValue">起始值（N级时）</param>
        /// <param name="up">加成值（每级增加）</param>
        /// <param name="lv"></param>
        /// <returns></returns>
        public virtual int CalDamagePer(int baseValue, int up, int lv)
        {
            // Linear in level: level 1 gives baseValue, and each further level adds up. Example:
            // baseValue 10000, up 500, lv 3 gives 500 * 2 + 10000 = 11000.
            return up * (lv - 1) + baseValue;
        }

        public virtual int CalDamagePer(XmdsSkillValue baseValue, XmdsSkillValue up, int lv)
        {
            bool isError = false;
            // Both parts are read at the same level lv and combined with the same linear rule as
            // the int overload.
            int result = up.GetValue(lv, out isError) * (lv - 1) + baseValue.GetValue(lv, out isError);
            if (isError)
            {
                LogError(SkillID, lv);
            }
            return result;
        }

        /// <summary>
        /// 计算仇恨值 公式1级基础
        /// </summary>
        /// <param name="formulaID1"></param>
        /// <param name="formulaID2"></param>
        /// <returns></returns>
        public virtual int GetThreatValue(int formulaID1, int formulaID2)
        {
            return 0;
        }

        #endregion

        #region 事件

        protected override void OnRegistEvent()
        {
            RegistEvents();
        }

        private void RegistEvents()
        {

            // The virtual methods are bound here, so a subclass changes a stage by overriding
            // them; the delegate fields then call the subclass versions.
            RegistEvent(EventType.DamagePer, OnSkillDamagePerEvent);
            RegistEvent(EventType.DamageModify, OnskillDamageModifyEvent);
            RegistEvent(EventType.AttackType, OnAttackTypeEvent);
            RegistEvent(EventType.ThreadValue, OnThreatValueEvent);
            RegistEvent(EventType.SkillLogic, OnSkillLogicEvent);
            RegistEvent(EventType.SkillLogicAftercalDamage, OnSkillLogicAftercalDamage);
        }

        /// <summary>
        /// Default threat is 0; a subclass overrides this hook to set param.ThreatValue, which
        /// OnCallDamageProcess copies into the attack result.
        /// </summary>
        protected virtual void OnThreatValueEvent(BattleParams param)
        {
            //默认技能仇恨值0
            param.ThreatValue = 0;
        }

        protected virtual void OnSkillDamagePerEvent(BattleParams param) { }
        protected virtual void OnskillDamageModifyEvent(BattleParams param) { }
        protected virtual void OnAttackTypeEvent(BattleParams param) { }
        protected virtual void OnSkillLogicEvent(BattleParams param) { }
        protected virtual void OnSkillLogicAftercalDamage(BattleParams param) { }
        /// 最终伤害修正
        protected virtual bool OnSkillFinalDamageModifyEvent(BattleParams param) { return true; }

        private void OnDispose()
        {
            event_CalHitRateAdd = null;
            event_CalCritRateAdd = null;
            event_SkillDamagePer = null;
            event_SkillDamageModify = null;
            event_GetAttackType = null;
            event_SkillThreatValue = null;
            event_SkillLogic = null;
            event_SkillDamageAdd = null;
            event_SkillLogicAfterCalDamage = null;
            event_UseFormulaType = null;
            event_DamageModifyAdd = null;
        }

        #endregion

        #region 结算实例 OverrideMethod

        protected BattleParams OnDoSkillHitProcess(ref BattleParams param)
        {
           
            // The miss and crit roll comes first because a miss skips every later step, so on a
            // miss none of the hooks run and no damage is computed.
            OnCalAtkRlt(param);
            if (param.Source.OutClientState != ClientStateMiss)
            {
                // Order matters: the coefficient, modifier, threat, attack-type and skill-logic
                // hooks all run before the formula step, so OnGetDamage and OnGetHeal read the
                // values they set.
                OnGetSkillDamagePer(param);
                OnGetSkillDamageModify(param);
                OnGetSkillThreatValue(param);
                OnAttackType(param);
                OnGetSkillLogic(param);

                // The UseFormulaType hook picks the branch below; Damage and Heal compute
                // FinalSkillDamage, and None sets it to 0.
                OnUseDamageFormula(param);
                switch (param.UseFormulaType)
                {
                    case BattleParams.FormulaType.Damage:
                        OnGetDamage(param);
                        break;
                    case BattleParams.FormulaType.Heal:
                        OnGetHeal(param);
                        break;
                    case BattleParams.FormulaType.None:
                        param.FinalSkillDamage = 0;
                        break;
                }
                // Crit is applied to the formula result, then hit events may change it again
                // before the after-damage hook runs.
                OnGetHitDamage(param);
                OnSkillFinalDamageModifyEvent(param);
                OnDispatchEvent(param);
                OnGetSkillLogicAfterCalDamage(param);
            }
            return param;
        }

        private void OnCalAtkRlt(BattleParams param)
        {
            var attacker = param.Attacker;
            var hitter = param.Hitter;
            var source = param.Source;
            // Only Enemy, Friend, Friends and FriendFightingOrPK casts roll for miss and crit; any
            // other target kind, or a hit on a unit with the same player UUID as the attacker, is
            // always a normal hit.
            if ((source.FromExpectTarget != CommonAI.Zone.SkillTemplate.CastTarget.Enemy
                && source.FromExpectTarget != CommonAI.Zone.SkillTemplate.CastTarget.Friend
                && source.FromExpectTarget != CommonAI.Zone.SkillTemplate.CastTarget.Friends
                && source.FromExpectTarget != CommonAI.Zone.SkillTemplate.CastTarget.FriendFightingOrPK)
                || attacker.GetPlayerUUID() == hitter.GetPlayerUUID())
            {
                param.Source.OutClientState = ClientStateNormal;
                return;
            }

            bool missAtk = false;
            //miss 
            missAtk = IsMissAttack(param);
            if (missAtk)
            {
                param.Source.OutClientState = ClientStateMiss;
                return;
            }

            bool critAtk = false;
            // Crit is rolled only after the miss roll fails, so a hit is never both missed and
            // critical.
            critAtk = IsCritAttack(param);
            if (critAtk)
            {
                param.Source.OutClientState = ClientStateCritical;
            }
            else
            {
                param.Source.OutClientState = ClientStateNormal;
            }


        }

        private bool IsMissAttack(BattleParams param)
        {
            var attacker = param.Attacker;
            var hitter = param.Hitter;
            // A unit hitting itself never misses.
            if (attacker.mUnit.ID == hitter.mUnit.ID)
            {
                return false;
            }

            int atkLv = attacker.GetUnitLv();
            int hitLv = hitter.GetUnitLv();


            const float p = 0.7f;
            // Dodge share scaled by 0.7: with Dodge 300 and Hit 700 it is 0.7 * 300 / 1000 = 0.21,
            // so dodgeRate is 0.21 of PERER before the flat rates are applied.
            float hitminusDodge = p * hitter.MirrorProp.Dodge / (1.0f * (hitter.MirrorProp.Dodge + attacker.MirrorProp.Hit));
            int dodgeRate = (int)(XmdsDamageCalculator.PERER * hitminusDodge);

            //命中回避修正
            dodgeRate = dodgeRate + hitter.MirrorProp.DodgeRate - attacker.MirrorProp.HitRate;

            OnCalHitRateAddHandler(param);
            // The HitAdd set by the hit-rate hook lowers the final dodge chance point for point;
            // the roll uses the attacker's random source over the range PERER.
            param.FinalDodgeRate = dodgeRate - param.HitAdd;
            return XmdsDamageCalculator.IsInRandomRange(param.FinalDodgeRate, attacker.mUnit.RandomN, (int)XmdsDamageCalculator.PERER);
        }

        /// <summary>
        /// 外部命中修正
        /// </summary>
        /// <param name="param"></param>
        private void OnCalHitRateAddHandler(BattleParams param)
        {
            if (event_CalHitRateAdd != null)
            {
                event_CalHitRateAdd(param);
            }
        }

        private bool IsCritAttack(BattleParams param)
        {
            var attacker = param.Attacker;
            var hitter = param.Hitter;
            // Crit share against resistance: Crit 200 and Rescrit 600 give 200 / 800 = 0.25 of
            // PERER, then the attacker's flat CritRate and the hook's CritAdd are added.
            float critminusResist = (attacker.MirrorProp.Crit / (1.0f * (attacker.MirrorProp.Crit + hitter.MirrorProp.Rescrit)));
            int critRate = (int)(XmdsDamageCalculator.PERER * critminusResist);
            critRate += param.Attacker.MirrorProp.CritRate;
            OnFinalCritHandler(param);
            critRate += param.CritAdd;
            param.FinalCritRate = critRate;
            // Same kind of roll as the miss check, against the attacker's random source and range
            // PERER.
            return XmdsDamageCalculator.IsInRandomRange(critRate, attacker.mUnit.RandomN, (int)XmdsDamageCalculator.PERER);
        }

        /// <summary>
        /// 外部暴击修正
        /// </summary>
        /// <param name="param"></param>
        private void OnFinalCritHandler(BattleParams param)
        {
            if (event_CalCritRateAdd != null)
            {
                event_CalCritRateAdd(param);
            }
        }

        private void OnGetSkillDamagePer(BattleParams param)
        {
            if (event_SkillDamagePer != null)
            {
                event_SkillDamagePer(param);
            }
        }

        private void OnGetSkillDamageModify(BattleParams param)
        {
            if (event_SkillDamageModify != null)
            {
                event_SkillDamageModify(param);
            }
        }

        private void OnGetSkillThreatValue(BattleParams param)
        {
            if (event_SkillThreatValue != null)
            {
                event_SkillThreatValue(param);
            }
        }

        private void OnAttackType(BattleParams param)
        {
            if (event_GetAttackType != null)
            {
                event_GetAttackType(param);
            }
        }

        private void OnGetSkillLogic(BattleParams param)
        {
            if (event_SkillLogic != null)
            {
                event_SkillLogic(param);
            }
        }

        /// <summary>
        /// Unlike the other dispatchers this one is protected virtual, so a subclass can replace
        /// how the after-damage hook is invoked.
        /// </summary>
        protected virtual void OnGetSkillLogicAfterCalDamage(BattleParams param)
        {
            if (event_SkillLogicAfterCalDamage != null)
            {
                event_SkillLogicAfterCalDamage(param);
            }
        }

        private void OnGetSkillDamageAdd(BattleParams param)
        {
            if (event_SkillDamageAdd != null)
            {
                event_SkillDamageAdd(param);
            }
        }

        #endregion
        protected void OnGetDamage(BattleParams param)
        {
            var attacker = param.Attacker;
            var hitter = param.Hitter;

            int g = 0;
            // A skill with no attack type logs and returns without writing FinalSkillDamage.
            if (param.AttackType == XmdsVirtual.AttackType.NONE)
            {
                XmdsVirtual.FormatLog("技能 【{0}】 未配置伤害类型（物理攻击/法术攻击）", param.GameSkill.SkillID);
                return;
            }
            // The modifier-add hook runs once, before either branch, and its DamageModifyAdd is
            // added to SkillDamageModify in both.
            OnGetDamageModifyAdd(param);
            //物理伤害
            int phyDamage = 0;
            int magDamage = 0;
            // BOTH runs the physical and magic branches and sums them. Each branch rolls a value
            // between the attacker's min and max, applies coefficient and modifier, scales by 1 +
            // SkillDamageAdd / PERER, then goes through GetDamage against the hitter.
            if (param.AttackType == XmdsVirtual.AttackType.PHYSICAL || param.AttackType == XmdsVirtual.AttackType.BOTH)
            {
                var v = XmdsDamageCalculator.GetValueFromRange(attacker.mUnit.RandomN, attacker.MirrorProp.MinPhy, attacker.MirrorProp.MaxPhy);
                v = XmdsDamageCalculator.GetSkillDamage(v, param.SkillDamagePer, param.SkillDamageModify + param.DamageModifyAdd);
                // The damage-add hook is called inside each branch, so with BOTH it runs twice.
                OnGetSkillDamageAdd(param);
                v = (int)(v * (1.0f + param.SkillDamageAdd / XmdsDamageCalculator.PERER));
                phyDamage = XmdsDamageCalculator.GetDamage(v, XmdsVirtual.AttackType.PHYSICAL, attacker, hitter);
            }
            if (param.AttackType == XmdsVirtual.AttackType.MAGIC || param.AttackType == XmdsVirtual.AttackType.BOTH)
            {
                var v = XmdsDamageCalculator.GetValueFromRange(attacker.mUnit.RandomN, attacker.MirrorProp.MinMag, attacker.MirrorProp.MaxMag);
                v = XmdsDamageCalculator.GetSkillDamage(v, param.SkillDamagePer, param.SkillDamageModify + param.DamageModifyAdd);
                OnGetSkillDamageAdd(param);
                v = (int)(v * (1.0f + param.SkillDamageAdd / XmdsDamageCalculator.PERER));
                magDamage = XmdsDamageCalculator.GetDamage(v, XmdsVirtual.AttackType.MAGIC, attacker, hitter);
            }
            g = phyDamage + magDamage;
            param.FinalSkillDamage = g;
        }

        /// <summary>
        /// Heals use the attacker's magic range, scaled by the caster's HealEffect and the target's
        /// HealedEffect, each divided by PERER.
        /// </summary>
        private void OnGetHeal(BattleParams param)
        {
            var attacker = param.Attacker;
            var hitter = param.Hitter;
            int g = XmdsDamageCalculator.GetValueFromRange(attacker.mUnit.RandomN, attacker.MirrorProp.MinMag, attacker.MirrorProp.MaxMag);
            g = XmdsDamageCalculator.GetSkillDamage(g, param.SkillDamagePer, param.SkillDamageModify + param.DamageModifyAdd);
            int damage = (int)(g * (param.Attacker.MirrorProp.HealEffect / XmdsDamageCalculator.PERER));   //治疗加成（发起者）
            //目标治疗效果百分比计算
            damage = (int)(damage * (hitter.MirrorProp.HealedEffect / XmdsDamageCalculator.PERER));        //治疗效果百分比（被打，百分比）
            // Heals are stored as negative damage; a zero result becomes -1 so a landed heal
            // always reports a nonzero amount, and a positive result is only logged.
            param.FinalSkillDamage = -damage;
            if (param.FinalSkillDamage == 0)
            {
                param.FinalSkillDamage = -1;
            }
            else if (param.FinalSkillDamage > 0)
            {
                XmdsVirtual.FormatLog("治疗量计算异常值 = {0}", param.FinalSkillDamage);
            }
        }

        /// <summary>
        /// 普通物理攻击
        /// </summary>
        /// <param name="param"></param>
        private void OnGetHitDamage(BattleParams param)
        {
            // Crit is decided only by the state set in OnCalAtkRlt, so it also reaches heals,
            // which pass their negative value through GetCritDamage.
            if (param.Source.OutClientState == ClientStateCritical)
            {
                param.HitDamge = XmdsDamageCalculator.GetCritDamage(param.FinalSkillDamage, param.Attacker, param.Hitter);

            }
            else
            {
                param.HitDamge = param.FinalSkillDamage;
            }
        }

		private void OnGetDamageModifyAdd(BattleParams param)
        {
            if (event_DamageModifyAdd != null)
            {
                event_DamageModifyAdd(param);
            }
        }

        private void OnUseDamageFormula(BattleParams param)
        {
            if (event_UseFormulaType != null)
            {
                event_UseFormulaType(param);
            }
        }

        private void OnDispatchEvent(BattleParams param)
        {
            // DispatchHitEvents may rewrite the damage through the ref argument; that final value
            // becomes HitResult, the number OnCallDamageProcess returns.
            var outDamage = param.HitDamge;
            var result = param.AtkResult;
            param.Attacker.DispatchHitEvents(ref outDamage, param.Attacker, param.Hitter, param.Source, ref result);
            param.HitResult = outDamage;
        }

		#endregion

        #region 技能自身作用

        /// <summary>
        /// 计算耗MP
        /// </summary>
        /// <param name="skillid">技能ID</param>
        /// <param name="skilllv">技能等级</param>
        /// <param name="launcher">技能使用者</param>
        /// <returns></returns>
        protected virtual int GetMPCost(int skillid, int skilllv, XmdsVirtual launcher)
        {
            // Cost is MaxMP * percent / PERER plus modify: percent 0 and modify 30 cost 30, and
            // percent equal to PERER costs all of MaxMP plus modify.
            bool isError = false;
            int percent = mSkillMPCostPer.GetValue(skilllv, out isError);
            if (isError)
            {
                XmdsBattleHelper.LogError("XmdsSkillBase get MP Value Error:skill id = " + skillid + " lv = " + skilllv);

            }
            int modify = mSkillMPCostModify.GetValue(skilllv, out isError);
            if (isError)
            {
                XmdsBattleHelper.LogError("XmdsSkillBase get MP Value Error:skill id = " + skillid + " lv = " + skilllv);
            }
            int result = (int)(launcher.mUnit.MaxMP * (percent / XmdsDamageCalculator.PERER)) + modify;
            return result;
        }

        protected override void OnBaseDataInit()
        {
            base.OnBaseDataInit();
            // Base skills with SkillID -1 load nothing; a skill with no data row logs and keeps
            // the shared default values.
            if (SkillID != -1)
            {
                var data = XmdsDataMgr.GetInstance().GetXmdsSkillData(SkillID);
                if (data != null)
                {
                    // These keys fill the fields that OnBaseInit and GetMPCost read; any failed
                    // key throws out of InitData and stops the rest.
                    InitData(data, out mSkillMPCostPer, XmdsSkillData.XmdsSkillDataKey.DamageCost);
                    InitData(data, out mSkillMPCostModify, XmdsSkillData.XmdsSkillDataKey.DamageCostModify);
                    InitData(data, out mSkillCD, XmdsSkillData.XmdsSkillDataKey.CDTime);
                    InitData(data, out mSkillCanAuto, XmdsSkillData.XmdsSkillDataKey.CanAuto);
                    InitData(data, out mCanIronMaiden, XmdsSkillData.XmdsSkillDataKey.CanIronMaiden);
                }
                else
                {
                    XmdsVirtual.FormatLog(string.Format("XmdsSkillBase get MP Value Error:skill id = {0}", SkillID));
                }
            }
        }

        protected override bool OnUnitLaunchSkillEvent(ref CommonAI.Zone.Instance.InstanceUnit.SkillState skill, XmdsVirtual launcher, ref CommonAI.Zone.Instance.InstanceUnit.LaunchSkillParam param)
        {
            bool result = true;
            // Launches of other skills pass through; for this skill, too little MP blocks the
            // launch and sends the mpNotEnough message to the client.
            if (skill.ID == SkillID)
            {
                result = MPCostCheck(ref skill, launcher);
                if (!result)//法力值不够
                {
                    launcher.SendMsgToClient("mpNotEnough");
                }
            }
            return result;
        }

        protected bool MPCostCheck(ref CommonAI.Zone.Instance.InstanceUnit.SkillState skill, XmdsVirtual launcher)
        {
            int lv = launcher.SkillHelper.GetGameSkill(skill.ID).SkillLevel;
            int cost = GetMPCost(skill.ID, lv, launcher);
            // Cost is recomputed at the skill's current level, and having exactly the cost is
            // enough.
            return launcher.mUnit.CurrentMP >= cost;
        }

        public override bool SkillAutoLaunchTest(CommonAI.Zone.Instance.InstanceUnit.SkillState ss, XmdsVirtual launcher)
        {
            // Short-circuits: the MP check runs only when OnSkillAutoLaunchTest passes.
            return OnSkillAutoLaunchTest(ss, launcher) && OnSkillMPCheck(ss, launcher);
        }

        protected virtual bool OnSkillAutoLaunchTest(CommonAI.Zone.Instance.InstanceUnit.SkillState ss, XmdsVirtual launcher)
        {
            return true;
        }

        protected virtual bool OnSkillMPCheck(CommonAI.Zone.Instance.InstanceUnit.SkillState ss, XmdsVirtual launcher)
        {
            return MPCostCheck(ref ss, launcher);
        }

        protected override int OnUnitLaunchSkillOver(int costEnergy, XmdsVirtual attacker, CommonAI.Zone.Instance.InstanceUnit.SkillState state)
        {
            // For this skill the engine's energy cost is replaced by the computed MP cost; other
            // skills keep the incoming value.
            if (state.ID == SkillID)
            {

                costEnergy = GetMPCost(costEnergy, attacker, state);
            }
            return costEnergy;
        }

        /// <summary>
        /// 计算技能消耗的法力
        /// </summary>
        /// <param name="costEnergy"></param>
        /// <param name="attacker"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        protected virtual int GetMPCost(int costEnergy, XmdsVirtual attacker, CommonAI.Zone.Instance.InstanceUnit.SkillState state)
        {
            // The incoming costEnergy is ignored; the cost is computed from the launcher's current
            // skill level.
            int lv = attacker.SkillHelper.GetGameSkill(state.ID).SkillLevel;
            costEnergy = GetMPCost(state.ID, lv, attacker);
            return costEnergy;
        }


        protected bool CanIronMaiden()
        {
            return mCanIronMaidenFlag;
        }

		#endregion
    }
}
