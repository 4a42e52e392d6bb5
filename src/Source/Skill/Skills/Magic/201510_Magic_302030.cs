/*
 * Standalone magic-type skill that deals percentage damage. Only on targets already carrying buff
 * 300030 may it apply buff 302030, whose pack's PermanentVertigo part is taken as a frozen buff.
 * Damage percent, rate, lifetime and threat all scale with the plain skill level. OnInitSkillParam
 * loads the static values and OnInit registers the buff on the caster. OnSkillLogicEvent checks
 * the target's buffs, rolls the chance and, on success, writes the lifetime into the registered
 * template before adding the buff.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using XmdsCommonServer.XLS.Data;
using static CommonAI.Zone.Instance.InstanceUnit;
using SydeTix.Plugin.Buffs;
namespace SydeTix.Plugin.Skills.Magic
{
    public class Magic_302030 : XmdsSkillBase
    {
        public static int ID = 302030;
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Magic;//小招
        /// <summary>
        /// Buff whose presence on the hitter, not the caster, unlocks the freeze chance.
        /// </summary>
        public static int Check_BuffID = 300030; //检擦目标身上是否含有此BUFFID
        public static int Buff_1 = 302030;

        public static XmdsSkillValue ThreatValue;
        //伤害百分比值
        public static XmdsSkillValue DP_1;
        /// <summary>
        /// Per-level growth paired with DP_1 in CalDamagePer.
        /// </summary>
        public static XmdsSkillValue DP_up;

        //BUFF持续时间
        public static XmdsSkillValue BuffLifeTime;
        //BUFF生效概率
        public static XmdsSkillValue Buff_1Rate;

        public override int SkillID
        {
            get { return ID; }
        }
        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }
        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }
        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // The base percent and its per-level growth are combined by the base class for the
            // current skill level.
            int damagePer = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = damagePer;
        }
        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // There are two gates in order: the hitter must carry the check buff, then the roll
            // must pass; without the buff no roll is made.
            InstanceUnit.BuffState state = param.Hitter.mUnit.GetBuffByID(Check_BuffID);
            if (state != null)
            {
                if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_1Rate)))
                {
                    BuffTemplate temp = param.Attacker.GetRegistBuff(Buff_1);
                    //持续时间
                    temp.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);
                    // Marked harmful at application time rather than at registration.
                    temp.IsHarmful = true;
                    param.Hitter.mUnit.AddBuff(Buff_1, param.Attacker.mUnit);
                }
            }
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            XmdsBuffPack Pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_1);
            XmdsBuff_Frozen buff = Pack.GetXmdsBuff(XmdsBuffAbility.PermanentVertigo) as XmdsBuff_Frozen;
            //Buff初始化参数
            CommonAI.Zone.BuffTemplate temp = Pack.mBuffTemplate;
            Pack.BindTemplateAndDispose();
            unit.RegistSendBuff(temp);
        }
        protected override void OnInitSkillParam()
        {
            XmdsSkillData Data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            {
                // Replaces the Magic default from the field initializer with the row's attack
                // type.
                AtkType_1 = Data.GetAtkType();
                //伤害百分比
                InitData(Data, out DP_1, XmdsSkillData.XmdsSkillDataKey.CRITICALPOSSIBILITY);
                InitData(Data, out DP_up, XmdsSkillData.XmdsSkillDataKey.REACHINTERVAL);

                //触发持有BUFF持续时间
                InitData(Data, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.PVPLIFETIME);
                //触发生效概率
                InitData(Data, out  Buff_1Rate, XmdsSkillData.XmdsSkillDataKey.QUERYID);

                InitData(Data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.DAMAGECOEFFICIENT);

            }
        }
    }
}
