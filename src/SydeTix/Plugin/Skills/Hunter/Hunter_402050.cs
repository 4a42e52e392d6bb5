/*
 * Extends Hunter_400050 and keeps its DamagePerID-based damage split. It adds a chance to apply
 * buff 1080 to the target; OnInit sets that buff up as a harmful stun and registers it on the
 * caster. Chance, duration and threat are read at TalentSkillLevel from this skill's own row,
 * after the base call loads 400050's damage values.
 */
using CommonAI.Zone;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;
using XmdsCommon.Plugin;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using XmdsBuffs = SydeTix.Plugin.Buffs;


namespace SydeTix.Plugin.Skills.Hunter
{
    public class Hunter_402050 : Hunter_400050
    {
        public static int ID = 402050;

        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        /// <summary>
        /// 스턴 확률
        /// </summary>
        public static XmdsSkillValue Buff_Rate;
        /// <summary>
        /// 지속시간
        /// </summary>
        public static XmdsSkillValue BuffLifeTime;
        /// <summary>
        /// Buff
        /// </summary>
        public static int Buff_ID = 1080;
        /// <summary>
        /// 어그로
        /// </summary>
        public static XmdsSkillValue ThreatValue;

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }
        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            // Debuff_Stun 등록
            XmdsBuffs.XmdsBuffPack buff = XmdsBuffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            XmdsBuffs.XmdsBuff_Stun stun = (XmdsBuffs.XmdsBuff_Stun)(buff.GetXmdsBuff(XmdsBuffAbility.Stun));
            BuffTemplate buffTemp = buff.mBuffTemplate;
            // The stun template is flagged harmful before binding and registration on the caster.
            buffTemp.IsHarmful = true;

            buff.BindTemplateAndDispose();
            unit.RegistSendBuff(buffTemp);
        }
        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // No base OnSkillLogicEvent call is made here. On a failed roll the hit applies
            // nothing beyond its damage.
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff_Rate)))
            {
                BuffTemplate buff = param.Attacker.GetRegistBuff(Buff_ID);
                // The duration is written into the registered template just before AddBuff, so the
                // stun lasts for the time set by the caster's current talent level.
                buff.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, BuffLifeTime);
                param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
            }
        }

        protected override void OnInitSkillParam()
        {
            // The base call must come first: it loads 400050's damage and threat values, and this
            // skill's chance, duration and threat come from its own row afterwards.
            base.OnInitSkillParam();
            XmdsSkillData sd = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            InitData(sd, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.XmdsParameterKey_11);
            InitData(sd, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.XmdsParameterKey_10);
            InitData(sd, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XmdsParameterKey_1);
        }
    }
}
