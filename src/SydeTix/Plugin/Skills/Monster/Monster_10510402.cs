/*
 * Implements a near-attack monster skill that deals level-scaled damage and, on a random roll,
 * applies buff 1080 to the hit unit for a data-driven time. OnInit registers the buff pack with
 * the unit without changing the buff's effect. Each successful hit sets only the template's
 * lifetime and harmful flag before adding the buff. Damage uses CalDamagePer over the base and
 * per-level percentages plus a fixed modifier, and all values are static fields that
 * OnInitSkillParam loads from the skill data row.
 */
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using SydeTix.Plugin.Buffs;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin.Units;
using CommonAI.Zone;
using CommonAI;

//核心辅助 强力导弹
//「20」%的概率让敌方减速「10」%，持续3秒。
namespace SydeTix.Plugin.Skills.Monster
{
    public class Monster_10510402 : XmdsSkillBase
    {
        public static int ID = 10510402;

        public override int SkillID { get { return ID; } }

        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.NearAtk;
        public static int Buff_1 = 1080;

        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;
        public static XmdsSkillValue DM_1;
        public static XmdsSkillValue Buff_LifeTime;
        public static XmdsSkillValue ThreatValue;
        public static XmdsSkillValue buff_rate;
  
        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            int per = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = per;
        }

        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int DM = 0;
            // The zero start is replaced at once by the fixed modifier for this level.
            DM = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);

            param.SkillDamageModify = DM;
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
            // buff_rate is used as a percent chance, and when the roll fails the hit only deals
            // damage.
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, buff_rate)))
            {
                BuffTemplate bt = param.Attacker.GetRegistBuff(Buff_1);
                // The lifetime is written into the registered template just before the buff is
                // added, so each application uses the duration for the current skill level.
                bt.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_LifeTime);
                // The harmful flag is set on each hit here, because the init step leaves the
                // template's flag as the factory loaded it.
                bt.IsHarmful = true;
                param.Hitter.mUnit.AddBuff(Buff_1, param.Attacker.mUnit);
            }
        }
        /// <summary>
        /// 添加BUFF
        /// </summary>
        /// <param name="info"></param>
        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            XmdsBuffPack buffPack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_1);//根据ID绑定buff
            BuffTemplate bt = buffPack.mBuffTemplate;
            // Binding with no edits keeps buff 1080's effects as the factory built them.
            buffPack.BindTemplateAndDispose();
            unit.RegistSendBuff(bt);
        }
        protected override void OnInitSkillParam()
        {
            XmdsSkillData xsd = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = xsd.GetAtkType();
            InitData(xsd, out DP_1, XmdsSkillData.XmdsSkillDataKey.DamagePer);
            InitData(xsd, out DP_up, XmdsSkillData.XmdsSkillDataKey.DamagePer_Up);
            InitData(xsd, out DM_1, XmdsSkillData.XmdsSkillDataKey.DM_Fix);
            InitData(xsd, out Buff_LifeTime, XmdsSkillData.XmdsSkillDataKey.HarmfulTime);
            InitData(xsd, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
            // The apply chance comes from the NormalHitBuff_ID column.
            InitData(xsd, out buff_rate, XmdsSkillData.XmdsSkillDataKey.NormalHitBuff_ID);
        }
    }
}
