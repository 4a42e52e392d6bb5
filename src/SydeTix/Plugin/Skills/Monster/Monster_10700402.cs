/*
 * A monster attack whose damage values and debuff apply only to attack props with DamagePerID 2.
 * Any other prop leaves the damage figures as earlier handlers set them and applies no buff. For
 * ID 2 hits, damage per and damage modify come from this skill's rows at the skill level. After
 * such a hit, a chance roll may put buff 1080 on the target with a lifetime based on level. OnInit
 * registers buff 1080's template unchanged, and OnInitSkillParam loads the rows and attack type
 * into static fields.
 */
using CommonLang;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using SydeTix.Plugin.Buffs;
using CommonAI.Zone;
using SydeTix.Plugin.Skills;

namespace SydeTix.Plugin.Skills.Monster
{
    public class Monster_10700402 : XmdsSkillBase
    {
        
        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // Props with DamagePerID 1 or any other value skip this block and keep the
            // SkillDamagePer set earlier.
            if (param.AtkProp.DamagePerID == 2)
            {
                int skillDamagePer = this.CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
                param.SkillDamagePer = skillDamagePer;
            }
        }

        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            if (param.AtkProp.DamagePerID == 2)
            {
                int skillDamageModify = this.GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
                param.SkillDamageModify = skillDamageModify;
            }
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = this.GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // && short-circuits, so RandomPercent is called only for ID 2 props.
            if (param.AtkProp.DamagePerID == 2 && param.Attacker.RandomPercent(this.GetTargetFormulaValue(param.GameSkill.SkillLevel, buff_rate)))
            {
                BuffTemplate registBuff = param.Attacker.GetRegistBuff(Buff_1);
                // The template is written before each AddBuff, so the lifetime follows the current
                // skill level; the harm flag is set here rather than in OnInit.
                registBuff.LifeTimeMS = this.GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_LifeTime);
                registBuff.IsHarmful = true;
                param.Hitter.mUnit.AddBuff(Buff_1, param.Attacker.mUnit);
            }
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            XmdsBuffPack xmdsBuffPack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_1);
            BuffTemplate mBuffTemplate = xmdsBuffPack.mBuffTemplate;
            // The template is registered as it comes from the factory; its lifetime and harm flag
            // are filled in per hit.
            xmdsBuffPack.BindTemplateAndDispose();
            unit.RegistSendBuff(mBuffTemplate);
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData xmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            // The Physics default in AtkType_1 holds only until this row is read.
            AtkType_1 = xmdsSkillData.GetAtkType();
            base.InitData(xmdsSkillData, out DP_1, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_DAMAGE_PER_DAMAGE_BASIC);
            base.InitData(xmdsSkillData, out DP_up, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_DAMAGE_PER_DAMAGE_UP_RATIO);
            base.InitData(xmdsSkillData, out DM_1, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_DAMAGE_MODIFY);
            base.InitData(xmdsSkillData, out Buff_LifeTime, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_BUFF_LIFT_TIME_BASIC);
            base.InitData(xmdsSkillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_THREAT_VALUE);
            base.InitData(xmdsSkillData, out buff_rate, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_BUFF_RATE);
        }


        public static int ID = 10700402;

        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Physics;

        public static int Buff_1 = 1080;

        public static XmdsSkillValue DP_1;

        public static XmdsSkillValue DP_up;

        public static XmdsSkillValue DM_1;

        public static XmdsSkillValue Buff_LifeTime;

        public static XmdsSkillValue ThreatValue;

        public static XmdsSkillValue buff_rate;
    }
}
