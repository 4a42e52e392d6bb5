/*
 * Defines a melee skill whose first damage segment is delivered through a harmful buff on the
 * target instead of the immediate formula. Static damage percent, flat modifier and threat come
 * from the table row for ID, and the per-event overrides read them at the current skill level.
 * When DamagePerID is 1, OnSkillLogicEvent hooks OnXmdsBuffHitEvent into the buff and applies it
 * to the hitter; segment 2 takes the normal path. Assassin_201070 and Assassin_202070 derive from
 * this class and share its statics.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS;
using XmdsCommonServer.XLS.Data;
using SydeTix.Plugin.Buffs;

namespace SydeTix.Plugin.Skills.Assassin
{
    public class Assassin_200020 : XmdsSkillBase
    {
        public new static int ID = 200020;
        public static XmdsCommonServer.Plugin.XmdsVirtual.AttackType AtkType_1 = XmdsCommonServer.Plugin.XmdsVirtual.AttackType.NEAR_ATTACK;
        public static int Buff_2 = 200020;
        /// <summary>
        /// Fixed lifetime in milliseconds, written into the Buff_2 template in OnInit rather than
        /// read from the table.
        /// </summary>
        public static int BuffLifeTime = 2500;

        public static XmdsSkillValue DP_1;

        public static XmdsSkillValue DP_up;
        public static XmdsSkillValue DM_1;

        public static XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get { return ID; }
        }
        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            var dp = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = dp;
        }
        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int dm = 0;
            // Flat damage modifier from DM_1 at the current skill level, set alongside the percent
            // from OnSkillDamagePerEvent.
            dm = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = dm;
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            if (param.AtkProp.DamagePerID == 1)
            {
                // Index 0 of the attacker's registered Buff_2 gets the hit callback before the
                // buff is added, so the callback is in place when the target receives it.
                var buff = (XmdsBuffBase)param.Attacker.GetRegisBuffVirtual(Buff_2, 0);

                buff.SetOnHitCallBack(param.GameSkill, OnXmdsBuffHitEvent);
                param.Hitter.mUnit.AddBuff(Buff_2, param.Attacker.mUnit);
                // Formula type None keeps this event from applying the normal damage formula; the
                // hit is processed through OnXmdsBuffHitEvent instead.
                param.UseFormulaType = BattleParams.FormulaType.None;
            }
            else if (param.AtkProp.DamagePerID == 2)
            {
            }
        }

        protected override void OnInit(GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref SkillTemplate template)
        {
            var packBuff = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_2);
            var packTemp = packBuff.mBuffTemplate;
            // Lifetime and harmful flag are set on the template object held in packTemp, which is
            // then registered for sending.
            packTemp.LifeTimeMS = BuffLifeTime;
            packBuff.BindTemplateAndDispose();
            packTemp.IsHarmful = true;
            unit.RegistSendBuff(packTemp);
        }

        private void OnXmdsBuffHitEvent(BattleParams param)
        {
            // Reruns the base skill hit processing with the parameters the buff supplies.
            OnDoSkillHitProcess(ref param);
        }

        protected override void OnInitSkillParam()
        {
            var data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            AtkType_1 = data.GetAtkType();

            InitData(data, out DP_1, XmdsSkillData.XmdsSkillDataKey.DP1_VALUE);

            InitData(data, out DP_up, XmdsSkillData.XmdsSkillDataKey.DP1_LVL_VALUE);

            InitData(data, out DM_1, XmdsSkillData.XmdsSkillDataKey.DM1_VALUE);

            InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.THREATE_VALUE);
        }
    }
}
