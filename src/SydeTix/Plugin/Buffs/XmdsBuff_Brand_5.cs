/*
 * Gives allied attackers a temporary healing buff when they damage the carrier. On begin it loads
 * buff pack 1032 from the factory and sets the pack's add-HP value to a third of addHpTotal. It
 * marks the template harmful with a 3000 ms lifetime, keeps it, and subscribes to the carrier's
 * hit-damage event. Each hit from an ally of the applier who does not already hold buff 1032 adds
 * that template to the attacker.
 */
using CommonAI.Zone;
using CommonAI.Zone.Formula;
using CommonAI.Zone.Instance;
using CommonAI.Data;
using System;
using System.Collections.Generic;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;


namespace SydeTix.Plugin.Buffs
{
    /// <summary>
    /// 创伤墙
    /// </summary>
    public class XmdsBuff_Brand_5 : XmdsBuffBase
    {
        /// <summary>
        /// ID of the buff pack used for the heal. It is also looked up on attackers so the heal is
        /// not added again while one is active.
        /// </summary>
        static int Buff_ID = 1032;

        public XmdsBuff_Brand_5()
        {
        }

        public override int GetAbilityID()
        {
            return (int)XmdsBuffProperties.XmdsBuffAbility.XBA_BUFFBRAND5;
        }

        public int addHpTotal = 0;

        public override void CopyTo(UnitBuff other)
        {
            var otherBuff = other as XmdsBuff_Brand_5;
            otherBuff.addHpTotal = addHpTotal;
            base.CopyTo(other);
        }

        int mHandleUUID = 0;

        BuffTemplate addHpBuf = null;
        private XmdsVirtual attacker;

        /// <summary>
        /// buff开始
        /// </summary>
        /// <param name="hitter">持有者</param>
        /// <param name="state">buffstate</param>
        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
        {
            var bufftemp = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            var xmdsbuff = (XmdsBuff_AddHP)bufftemp.GetXmdsBuff(XmdsBuffProperties.XmdsBuffAbility.XBA_ADDHP);//获得Bufftemp对应buff属性
            // Integer division: an addHpTotal of 100 gives a ChangeValue of 33.
            xmdsbuff.ChangeValue = addHpTotal / 3;
            addHpBuf = bufftemp.mBuffTemplate;
            addHpBuf.IsHarmful = true;
            addHpBuf.LifeTimeMS = 3000;
            // Called after the fields above are set, so the changes are in place when the template
            // is bound.
            bufftemp.BindTemplateAndDispose();

            mHandleUUID = hitter.RegistOnHitDamage(OnHandleHitDmage, null, false);
            this.attacker = attacker;
        }

        protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state, bool replace)
        {
            hitter.UnRegistOnHitDamage(mHandleUUID);
        }

        private float OnHandleHitDmage(float damage, XmdsVirtual hitted, XmdsVirtual attacker, AttackSource source,
            ref XmdsVirtual.AtkResult result, DamageType damageType, GameSkill skill, ref bool isEndDispatch)
        {
            // Errors are logged and swallowed, so the hit's damage is returned unchanged either
            // way.
            try
            {
                if (attacker != null && this.attacker != null && this.attacker.IsAllies(attacker, true, true) && attacker.mUnit.GetBuffByID(Buff_ID) == null)
                {
                    attacker.mUnit.AddBuff(addHpBuf, attacker.mUnit, 0, false, false, 0, false, false, 0);
                }
            }
            catch (Exception ex)
            {
                XmdsBattleHelper.LogError("XmdsBuff_Brand_5：" + ex);
            }

            return damage;
        }

        protected override void OnDispose()
        {
            base.OnDispose();
        }
    }
}
