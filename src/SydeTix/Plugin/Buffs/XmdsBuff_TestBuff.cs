/*
 * A test buff that changes the holder's health by ChangeValue on every hit and returns 0 from
 * OnBuffHit. When RemoveOnHit is set, BuffBegin also registers OnUnitHitEvent as a damage callback
 * and keeps its handle in UUID, and BuffEnd unregisters it under the same flag. The callback
 * returns the damage unchanged.
 */
using CommonAI.Zone;
using CommonAI.Zone.Formula;
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Plugin.Buffs
{
    /// <summary>
    /// 测试用Buff，受击时按设定值改变生命值。
    /// </summary>
    public class XmdsBuff_TestBuff : XmdsBuffBase
    {
        /// <summary>
        /// 每次改变的值
        /// </summary>
        public int ChangeValue = 0;

        /// <summary>
        /// 是否做被击响应
        /// </summary>
        public bool RemoveOnHit = false;

        protected override void OnBindTemplate(ref BuffTemplate buffTemplate)
        {
            // FirstTimeEnable is turned off before the base binding runs, as in the other
            // hit-driven buffs here.
            buffTemplate.FirstTimeEnable = false;
            base.OnBindTemplate(ref buffTemplate);
        }

        public override int GetAbilityID() { return (int)XmdsBuffAbilityRefrence.Shield_TestBuff; }

        protected override int OnBuffHit(XmdsVirtual hitter, XmdsVirtual attacker, AttackSource source,
            ref XmdsVirtual.AtkResult result)
        {
            // ChangeValue is applied as given, with the attacker as source: a negative value
            // damages the holder and a positive one heals it.
            hitter.AddHP(ChangeValue, attacker.mUnit);
            return 0;
        }

        private int UUID = 0;

        #region   Buff 接口

        public override void BuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
        {
            if (RemoveOnHit)
            {
                UUID = hitter.RegistOnHitDamage(OnUnitHitEvent,null,false);
            }
        }

        public override void BuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state, bool replace)
        {
            // The flag is checked again here so that unregistering happens only when BuffBegin
            // registered. If RemoveOnHit changes between begin and end, the two calls no longer
            // pair up.
            if (RemoveOnHit)
            {
                hitter.UnRegistOnHitDamage(UUID);
            }
        }

        /// <summary>
        /// 回调函数:受到伤害
        /// </summary>
        /// <param name="damage">攻击伤害</param>
        /// <param name="hitted">被攻击单位</param>
        /// <param name="attacker">攻击单位</param>
        /// <param name="source">攻击来源</param>
        /// <returns>返回修改后的伤害值</returns>
        protected virtual float OnUnitHitEvent(float damage, XmdsVirtual hitted, XmdsVirtual attacker, AttackSource source,
            ref XmdsVirtual.AtkResult result, CommonAI.Data.DamageType damageType, GameSkill skill, ref bool isEndDispatch)
        {
            return damage;
        }

        protected override void OnDispose()
        {
            base.OnDispose();
        }

        #endregion
    }
}
