/*
 * Scales this unit's outgoing hit damage and lowers the threat its attacks generate, with both
 * amounts taken from skill data by skill level. OnInit registers one handler on the owner's
 * on-hit-other event and one on its threat calculation, and keeps the returned ids so that
 * OnDispose can unregister them. OnInitSkillParam fills the two static values, so it must run
 * before either handler fires. Damage is raised only when the attack source reports OutClientState
 * 1; the threat change is applied to every attack.
 */
namespace SydeTix.Plugin.PassiveSkills.Hunter
{
    using CommonAI.Zone.Formula;
    using CommonAI.Zone.Instance;
    using XmdsCommon.Plugin;
    using XmdsCommonServer.Plugin;
    using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
    using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
    using XmdsCommonServer.XLS.Data;
    using SydeTix.Plugin.Skills;

    public class Hunter_401050_Passive : XmdsPassiveSkillBase
    {
        public static int ID = 401050;

        /// <summary>
        /// Static, so it is shared by every instance of this passive. It is read from Spell_Value1
        /// in OnInitSkillParam.
        /// </summary>
        public static XmdsSkillValue mThreatValueReduce;

        /// <summary>
        /// Static and shared like the threat value, but read from Spell_Value3.
        /// </summary>
        public static XmdsSkillValue mCritValueAdd;

        /// <summary>
        /// Registration ids returned by the owner, needed to remove the same handlers in OnDispose.
        /// </summary>
        private int mUUID_1 = 0;
        private int mUUID_2 = 0;

        public override int SkillID
        {
            get { return Hunter_401050_Passive.ID; }
        }

        protected override void OnInit(GameSkill skillInfo, XmdsVirtual owner)
        {
            this.mUUID_1 = owner.RegistOnHitOther(this.OnHandleOnHitDamage, skillInfo);
            this.mUUID_2 = owner.RegistCalThreatValue(this.OnHandleCalThreatValue, skillInfo, true);
        }

        private float OnHandleOnHitDamage(float damage, XmdsVirtual hitter, XmdsVirtual attacker, AttackSource source, GameSkill sk, ref XmdsVirtual.AtkResult result)
        {
            if (source.OutClientState == 1)
            {
                float num = this.GetTargetFormulaValue(sk.SkillLevel, mCritValueAdd);
                // The formula value is in PERER units, so a value equal to half of PERER gives num
                // 0.5 and multiplies the damage by 1.5.
                num /= XmdsDamageCalculator.PERER;
                damage *= 1f + num;
            }
            return damage;
        }

        private int OnHandleCalThreatValue(XmdsVirtual attacker, XmdsVirtual hitter, AttackSource source, GameSkill gs, ref XmdsVirtual.AtkResult result)
        {
            // The formula value is negated so that it acts as a reduction. The return value is 0,
            // and the effect is carried only through result.
            result.ThreatValueChangePer = -GetTargetFormulaValue(gs.SkillLevel, mThreatValueReduce);
            return 0;
        }

        protected override void OnDispose(XmdsVirtual owner)
        {
            owner.UnRegistOnHitOther(this.mUUID_1);
            owner.UnRegistCalThreatValue(this.mUUID_2);
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            this.InitData(data, out mThreatValueReduce,
                XmdsSkillData.XmdsSkillDataKey.Spell_Value1);
            this.InitData(data, out mCritValueAdd,
                XmdsSkillData.XmdsSkillDataKey.Spell_Value3);
        }
    }
}
