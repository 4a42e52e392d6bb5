/*
 * Provides a passive skill that watches its owner's hits on non-player units. When a hit passes a
 * cooldown and a random roll, it opens a timed window, and the owner's next immediate-type skill
 * hit during that window deals extra damage. OnInit registers a damage buff template and the hit
 * listener and starts the cooldown, and OnDispose removes the listener. Derived classes supply the
 * spell and buff IDs through the two virtual hooks.
 */
using CommonAI.Data;
using CommonLang;
using CommonAI.Zone;
using CommonAI.Zone.Helper;
using CommonAI.Zone.Formula;
using CommonAI.Zone.Instance;

using XmdsCommon.Plugin;

using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using SydeTix.Plugin.Interface;

using SydeTix.Plugin.Buffs;

namespace SydeTix.Plugin.Skills.Magic
{
    /// <summary>
    /// 典藏御用被动技能:天枢、天机、天权、天玄
    /// </summary>
    public abstract class TianShuBase : XmdsPassiveSkillBase
    {
        /// <summary>
        /// These fields are static in a non-generic base, so all instances and all derived classes
        /// share them. Each OnInitSkillParam call overwrites them.
        /// </summary>
        private static XmdsSkillValue mValueSet1;       //触发几率
        private static XmdsSkillValue mValueSet2;       //增伤比例
        private static XmdsSkillValue mValueSet3;       //增伤生效时间
        private static XmdsSkillValue mValueSet4;       //触发CD

        /// <summary>
        /// mNextTirggerTime is the earliest local time, in milliseconds, at which a new roll may
        /// succeed. mBuffValidEndTime is when the bonus window closes; setting it to 0 marks the
        /// window as used.
        /// </summary>
        private long mNextTirggerTime = 0;
        private long mBuffValidEndTime = 0;

        private int mUUID_2;

        protected override void OnInit(GameSkill skillInfo, XmdsVirtual owner)
        {
            //技能基础上的注冊对象buff
            //每级增加的加成
            XmdsBuffPack body = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(GetBindBuffID());
            XmdsBuff_Damage buff = (XmdsBuff_Damage)body.GetXmdsBuff(XmdsBuffProperties.XmdsBuffAbility.Damage);
            // The bonus is the skill-level value plus TalentSkillLevel1, in units of 0.0001.
            // OnSkillDataChange recomputes it the same way when the skill changes.
            buff.mDamagePer = mValueSet2.GetValue(skillInfo.SkillLevel) + skillInfo.TalentSkillLevel1;
            BuffTemplate bt_dmgAdd = body.mBuffTemplate;
            body.BindTemplateAndDispose();
            owner.RegistSendBuff(bt_dmgAdd);


            //注册监听攻击他人事件
            mUUID_2 = owner.RegistOnHitOther(this.OnHandleHitOther, skillInfo, true);

            //设置下次触发时间
            mNextTirggerTime = CUtils.localTimeMS + mValueSet4.GetValue(skillInfo.SkillLevel);
        }

        protected override void OnSkillDataChange(GameSkill gs, XmdsVirtual unit)
        {
            XmdsBuff_Damage buff = (XmdsBuff_Damage)unit.GetRegisBuffVirtual(GetBindBuffID(), 0);
            buff.mDamagePer = mValueSet2.GetValue(gs.SkillLevel) + gs.TalentSkillLevel1;
        }

        private float OnHandleHitOther(float damage, XmdsVirtual hitted, XmdsVirtual attacker, AttackSource source, ref XmdsVirtual.AtkResult result, DamageType damageType, GameSkill skill, ref bool isEndDispatch)
        {
            // Hits with no source, and hits that come from buffs, pass through unchanged.
            if (source == null || source.FromBuff != null)
            {
                return damage;
            }
            if (hitted != null && !hitted.IsPlayerUnit())
            {
                // An open window is used up by the first immediate-type skill hit. That hit gets
                // the bonus and returns early, so the same hit cannot also roll a new trigger.
                if (mBuffValidEndTime > CUtils.localTimeMS && source.FromSkillType == XmdsSkillType.SKILL_IMMEDIATE)
                {
                    mBuffValidEndTime = 0;
                    launchEffectSpell(attacker, hitted, false);
                    // For example, a value of 2000 plus a talent of 0 gives 0.2, so 500 damage
                    // becomes 600. The ratio is also stored on the source.
                    float aa = (mValueSet2.GetValue(skill.SkillLevel) + skill.TalentSkillLevel1) * 0.0001f;
                    damage += damage * aa;
                    if (source != null)
                    {
                        source.mDmgAddPer = aa;
                    }
                    return damage;
                }

                // The roll succeeds when a random number drawn from 0 to 9999 is below VALUE1.
                // This starts a new cooldown and opens the window, but the hit that triggers it
                // gets no bonus itself.
                if (mNextTirggerTime < CUtils.localTimeMS && attacker.mUnit.RandomN.Next(0, 10000) < mValueSet1.GetValue(skill.SkillLevel))
                {
                    mNextTirggerTime = CUtils.localTimeMS + mValueSet4.GetValue(skill.SkillLevel);
                    mBuffValidEndTime = CUtils.localTimeMS + mValueSet3.GetValue(skill.SkillLevel);
                    launchEffectSpell(attacker, attacker, true);
                }
            }
            return damage;
        }

        protected override void OnDispose(XmdsVirtual owner)
        {
            // Uses the handle stored by OnInit to remove the same listener.
            owner.UnRegistOnHitOther(mUUID_2);
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData skillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(this.SkillID);
            InitData(skillData, out mValueSet1, XmdsSkillData.XmdsSkillDataKey.VALUE1);
            InitData(skillData, out mValueSet2, XmdsSkillData.XmdsSkillDataKey.VALUE2);
            InitData(skillData, out mValueSet3, XmdsSkillData.XmdsSkillDataKey.VALUE3);
            InitData(skillData, out mValueSet4, XmdsSkillData.XmdsSkillDataKey.VALUE4);
        }

        /// <summary>
        /// This is a hook for derived classes; the base returns INVALIDID. The self flag tells
        /// apart the spell cast on the owner from the spell cast on the target.
        /// </summary>
        protected virtual ComSpellTemplate.XmdsSpellID GetLaunchSpellID(bool self)
        {
            return ComSpellTemplate.XmdsSpellID.INVALIDID;
        }

        protected void launchEffectSpell(XmdsVirtual launcher, XmdsVirtual target, bool self)
        {
            LaunchSpell ls = ComSpellTemplate.Instance().GetSpellByID(GetLaunchSpellID(self));
            // The spell is aimed at the target's position and ID.
            launcher.mUnit.Parent.unitLaunchSpell(XmdsSkillType.SKILL_MASTER_HIDE, launcher.mUnit, ls, target.mUnit.X, target.mUnit.Y, target.mUnit.ID);
        }

        /// <summary>
        /// This hook supplies the buff pack ID used by OnInit and OnSkillDataChange; the base
        /// returns 0.
        /// </summary>
        protected virtual int GetBindBuffID()
        {
            return 0;
        }
    }
}
