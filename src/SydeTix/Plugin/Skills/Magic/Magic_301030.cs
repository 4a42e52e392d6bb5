/*
 * Adds a conditional debuff to the Magic_302030 skill: when the struck unit already carries buff
 * 300030, a chance roll may put Magic_302030.Buff_1 on it. OnInitSkillParam loads this skill's
 * rows once into static fields, which every instance shares. On each hit the battle events read
 * those fields at the skill's levels.
 */
using CommonLang;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using SydeTix.Plugin.Buffs;
using static CommonAI.Zone.Instance.InstanceUnit;
using CommonAI.Zone;
using SydeTix.Plugin.Skills;
using SydeTix.Plugin.Skills.Magic;

namespace SydeTix.Plugin.Skills.Magic
{
    public class Magic_301030 : Magic_302030
    {

        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = this.GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // Only a target that already carries buff 300030 can receive the extra buff; any other
            // target is left unchanged by this handler.
            BuffState buffByID = param.Hitter.mUnit.GetBuffByID(300030);
            if (buffByID != null)
            {
                // The chance is read at SkillLevel, but the lifetime below uses TalentSkillLevel,
                // so the two scale with different levels.
                if (param.Attacker.RandomPercent(this.GetTargetFormulaValue(param.GameSkill.SkillLevel, Magic_302030.Buff_1Rate)))
                {
                    BuffTemplate registBuff = param.Attacker.GetRegistBuff(Magic_302030.Buff_1);
                    // The attacker's registered template is rewritten on every successful roll
                    // before AddBuff, so the lifetime follows the current talent level.
                    registBuff.LifeTimeMS = this.GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, BuffLifeTime2);
                    registBuff.IsHarmful = true;
                    param.Hitter.mUnit.AddBuff(Magic_302030.Buff_1, param.Attacker.mUnit);
                }
            }
        }

        protected override void OnInitSkillParam()
        {
            // The base setup runs before this skill's own rows are read.
            base.OnInitSkillParam();
            XmdsSkillData xmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            base.InitData(xmdsSkillData, out BuffLifeTime2, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_BUFF_LIFT_TIME_BASIC);
            base.InitData(xmdsSkillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_THREAT_VALUE);
        }


        public static int ID = 301030;

        public static XmdsSkillValue ThreatValue;

        public static XmdsSkillValue BuffLifeTime2;
    }
}
