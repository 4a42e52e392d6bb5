/*
 * Slows the struck unit with the Magic_300030.Buff_1 buff, taking its strength and duration from
 * this skill's own data rows. OnInit gets the buff pack from the factory, marks its template
 * harmful and registers it on the unit; it does not call base.OnInit, so the base init is
 * replaced. On each hit OnSkillLogicEvent sets the registered move-speed change and lifetime from
 * the talent level, then adds the buff to the target.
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
using CommonAI;
using SydeTix.Plugin.Skills;

namespace SydeTix.Plugin.Skills.Magic
{
    public class Magic_301080 : Magic_300030
    {

        public override int SkillID
        {
            get
            {
                return ID;
            }
        }
        
        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            XmdsBuffPack xmdsBuffPack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Magic_300030.Buff_1);
            BuffTemplate mBuffTemplate = xmdsBuffPack.mBuffTemplate;
            mBuffTemplate.IsHarmful = true;
            xmdsBuffPack.BindTemplateAndDispose();
            unit.RegistSendBuff(mBuffTemplate);
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = this.GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            BuffTemplate registBuff = param.Attacker.GetRegistBuff(Magic_300030.Buff_1);
            // The registered buff at index 0 must be an XmdsBuff_MoveSpeedChange; for any other
            // type the as cast yields null.
            XmdsBuff_MoveSpeedChange xmdsBuff_MoveSpeedChange = param.Attacker.GetRegisBuffVirtual(Magic_300030.Buff_1, 0) as XmdsBuff_MoveSpeedChange;
            // The sign is flipped, so a positive table value lowers speed: a value of 2000 at the
            // talent level gives ChangePercent -2000.
            xmdsBuff_MoveSpeedChange.ChangePercent = -this.GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, BuffDamage);
            // Both values are written before AddBuff on every hit, so the buff follows the current
            // talent level.
            registBuff.LifeTimeMS = this.GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, BuffLifeTime);
            param.Hitter.mUnit.AddBuff(Magic_300030.Buff_1, param.Attacker.mUnit);
        }

        protected override void OnInitSkillParam()
        {
            base.OnInitSkillParam();
            // All three rows are read under this skill's ID, not the base class's.
            XmdsSkillData xmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            base.InitData(xmdsSkillData, out BuffDamage, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_DAMAGE_MODIFY_RATIO);
            base.InitData(xmdsSkillData, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_BUFF_LIFT_TIME_BASIC);
            base.InitData(xmdsSkillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_THREAT_VALUE);
        }


        public static int ID = 301080;

        public static XmdsSkillValue ThreatValue;

        public static XmdsSkillValue BuffLifeTime;

        public static XmdsSkillValue BuffDamage;
    }
}
