/*
 * Holds the inputs and running results of one skill hit, from attacker, target and source through
 * rates and damage bonuses to the final damage and threat.
 */
using System;
using CommonAI.Data;
using CommonAI.Zone.Formula;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;

namespace SydeTix.Plugin.Skills
{
    /// <summary>
    /// 一次技能结算的参数，由XmdsSkillBase的事件链逐步填写
    /// </summary>
    public class BattleParams : IDisposable
    {
        public enum FormulaType
        {
            Damage,     //伤害公式
            Heal,       //治疗公式(结果为负)
            None,       //不计算公式
            Modify,
        }

        public enum BonusPropType
        {
            Def,
            Res,
            LifeStealPer,
        }

        public XmdsVirtual Attacker;
        public XmdsVirtual Hitter;
        public AttackSource Source;
        public GameSkill GameSkill;
        public XmdsVirtual.AtkResult AtkResult;

        public XmdsVirtual.AttackType AttackType;
        public FormulaType UseFormulaType;
        public DamageType UseDamageType;

        public int HitAdd;
        public int CritAdd;
        public int FinalDodgeRate;
        public int FinalCritRate;
        public int SkillDamagePer;
        public int SkillDamageModify;
        public int DamageModifyAdd;
        public int SkillDamageAdd;
        public int FinalSkillDamage;
        public int HitDamge;
        public int HitResult;
        public int ThreatValue;

        /// <summary>
        /// 本次攻击的属性(第几段伤害等)
        /// </summary>
        public XmdsAttackProperties AtkProp
        {
            // Returns null when the attack's properties are not XmdsAttackProperties, and throws
            // while Source is null, as after Dispose.
            get { return Source.Attack.Properties as XmdsAttackProperties; }
        }

        public static BattleParams AllocAutoRelease()
        {
            // Returns a new instance on every call; nothing is pooled.
            return new BattleParams();
        }

        public void Dispose()
        {
            // Only the four references are cleared; the numbers, enums and AtkResult keep their
            // values.
            Attacker = null;
            Hitter = null;
            Source = null;
            GameSkill = null;
        }
    }
}
