/*
 * Defines a physical skill whose hits place a stacking mark from the attacker on the target. When
 * a SkillDamageAdd event fires and the target already carries this attacker's mark, the handler
 * sets a negative damage addition that grows with the mark's layer count, up to a cap.
 * OnInitSkillParam loads the shared static values from the skill data row for ID. OnInit makes the
 * mark stackable and registers it on the unit. OnRegistEvent attaches the damage-add handler. The
 * percent, modify, attack-type and threat handlers each copy one value at the skill's level into
 * BattleParams.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using XmdsCommonServer.XLS.Data;
using XmdsCommon.Plugin;
using XmdsBuffs = SydeTix.Plugin.Buffs;

namespace SydeTix.Plugin.Skills.Hunter
{
    /// <summary>
    /// 루샨 허리베기 아니라 폭발하는 녀석
    /// </summary>
    public class Hunter_400020 : XmdsSkillBase
    {
        public static int ID = 400020;

        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        // 조합1
        /// <summary>
        /// 초기 데미지
        /// </summary>
        public static XmdsSkillValue DP_1;
        /// <summary>
        /// 레벨당 증가하는 데미지
        /// </summary>
        public static XmdsSkillValue DP_up;
        /// <summary>
        /// 데미지 수정
        /// </summary>
        public static XmdsSkillValue DM_1;
        /// <summary>
        /// 표식
        /// </summary>
        public static int BuffID = 400020;
        /// <summary>
        /// 공격 타입
        /// </summary>
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Physical;
        /// <summary>
        /// 어그로
        /// </summary>
        public static XmdsSkillValue ThreatValue;

        /// <summary>
        /// 받는 피해량 감소 비율
        /// </summary>
        public static XmdsSkillValue DamageReducePer;
        /// <summary>
        /// 최대로 감소할 수 있는 피해량
        /// </summary>
        public static XmdsSkillValue ReduceDamagePerLimit;

        protected override void OnRegistEvent()
        {
            base.OnRegistEvent();
            // The base registration runs first, and this skill's own SkillDamageAdd handler is
            // attached after it.
            RegistEvent(EventType.SkillDamageAdd, OnSkillDamageAddEvent);
        }

        protected virtual void OnSkillDamageAddEvent(BattleParams param)
        {
            // The lookup matches both the buff ID and the sender, so marks placed by other
            // attackers give no reduction here.
            InstanceUnit.BuffState buff = param.Hitter.mUnit.GetBuffByIDAndSender(BuffID, param.Attacker.mUnit.ID);
            if (buff != null)
            {
                byte overlayLv = buff.OverlayLevel;
                bool isOver = false;
                // GetValue reports through isOver; when it comes back true, the fixed 1500
                // replaces the per-layer value from data.
                int damageReducePer_old = DamageReducePer.GetValue(param.GameSkill.SkillLevel, out isOver);
                if (isOver)
                {
                    damageReducePer_old = 1500;
                }
                // The same fallback rule applies to the limit, which becomes 3000 when isOver is
                // true.
                int reduceDamagePerLimit = ReduceDamagePerLimit.GetValue(param.GameSkill.SkillLevel, out isOver);
                if (isOver)
                {
                    reduceDamagePerLimit = 3000;
                }
                // The per-layer value is multiplied by the layer count, e.g. 3 layers at 500 gives
                // 1500.
                int damageReducePer = overlayLv * (damageReducePer_old);
                // The reduction is capped at PERER minus the limit; for example, if 1500 exceeds
                // that difference, the difference is used instead. Both branches store the value
                // negated, so it lowers the damage.
                if (damageReducePer > (XmdsDamageCalculator.PERER - reduceDamagePerLimit))
                {
                    param.SkillDamageAdd = -(int)(XmdsDamageCalculator.PERER - reduceDamagePerLimit);
                }
                else
                {
                    param.SkillDamageAdd = -damageReducePer;
                }
            }
        }
        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            // The mark is made stackable to 100 layers before binding, then registered on the unit
            // so AddBuff can apply it by BuffID.
            XmdsBuffs.XmdsBuffPack buff = XmdsBuffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(BuffID);
            BuffTemplate buffTemp = buff.mBuffTemplate;
            buffTemp.IsOverlay = true;
            buffTemp.MaxOverlay = 100;
            buff.BindTemplateAndDispose();
            unit.RegistSendBuff(buffTemp);
        }
        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            int val = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = val;
        }
        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int val = 0;
            val = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = val;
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
            // The attacker is passed as the sender, which is the same key OnSkillDamageAddEvent
            // uses when it looks the mark up.
            param.Hitter.mUnit.AddBuff(BuffID, param.Attacker.mUnit);
            base.OnSkillLogicEvent(param);
        }
        protected override void OnInitSkillParam()
        {
            // Each static field is read from one parameter key of this skill's data row. The data
            // also replaces the Physical default of AtkType_1.
            XmdsSkillData sd = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = sd.GetAtkType();
            InitData(sd, out DP_1, XmdsSkillData.XmdsSkillDataKey.XmdsParameterKey_6);
            InitData(sd, out DP_up, XmdsSkillData.XmdsSkillDataKey.XmdsParameterKey_7);
            InitData(sd, out DM_1, XmdsSkillData.XmdsSkillDataKey.XmdsParameterKey_9);
            InitData(sd, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XmdsParameterKey_1);
            InitData(sd, out DamageReducePer, XmdsSkillData.XmdsSkillDataKey.XmdsParameterKey_13);
            InitData(sd, out ReduceDamagePerLimit, XmdsSkillData.XmdsSkillDataKey.XmdsParameterKey_15);
        }
    }
}
