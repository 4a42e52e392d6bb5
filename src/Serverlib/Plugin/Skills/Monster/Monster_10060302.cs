/*
 * Casts a non-harmful buff on the target that raises its magic and physical percent stats by the
 * same level-scaled amount for a level-scaled time, with no damage formula. OnInit takes the buff
 * pack for Buff_ID, marks its template harmless, binds it and registers it on the casting unit. On
 * each cast, the logic fetches that registered template and its two change entries, rewrites their
 * type, value and lifetime, and only then applies the buff. The settings must therefore be written
 * before AddBuff.
 */
using CommonAI.Zone.Instance;
using CommonLang;
using SydeTix.Plugin.Buffs;
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using static XmdsCommonServer.Plugin.XmdsVirtual;
using CommonAI.Zone;
using XmdsCommonServer.Plugin;
using XmdsCommon.Plugin;
using static XmdsCommon.Plugin.XmdsBuffProperties;

namespace SydeTix.Plugin.Skills.Monster
{
    //变身术
    public class Monster_10060302 : XmdsSkillBase
    {
        public static int ID = 10060302;
        public static XmdsSkillValue Buff_Value;

        /// <summary>
        /// Equals the skill ID and is used both to build the buff pack and to look up the
        /// registered buff on the caster.
        /// </summary>
        public static int Buff_ID = 10060302;
        public static XmdsSkillValue Buff_LifeTime;
        
        public static XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            XmdsBuffPack buff = SydeTix.Plugin.Buffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            XmdsBuff_PropChange skillValue = buff.GetXmdsBuff(XmdsBuffAbility.xmds_value_20) as XmdsBuff_PropChange;
            BuffTemplate t = buff.mBuffTemplate;
            // Set before the template is registered, so the buff sent from this unit is marked
            // beneficial.
            t.IsHarmful = false;
            buff.BindTemplateAndDispose();

            unit.RegistSendBuff(t);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // No formula type is used, so this cast's effect comes only from the buff applied
            // below.
            param.UseFormulaType = BattleParams.FormulaType.None;
            XmdsBuff_PropChange buff = param.Attacker.GetRegisBuffVirtual(Buff_ID, 0) as XmdsBuff_PropChange;
            buff.CurentChangeType = (int)XmdsBuffAbility.xmds_mag_per;
            buff.IsPercent = true;
            buff.CurrentValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Value);

            // Entry 1 gets the same level-scaled value as entry 0 but for physical percent, and
            // only its tip is hidden.
            buff = param.Attacker.GetRegisBuffVirtual(Buff_ID, 1) as XmdsBuff_PropChange;
            buff.CurentChangeType = (int)XmdsBuffAbility.xmds_phy_per;
            buff.IsPercent = true;
            buff.CurrentValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Value);
            buff.ShowBuffTips = false;

            BuffTemplate t = param.Attacker.GetRegistBuff(Buff_ID);
            // Lifetime is written onto the caster's registered template on every cast, so the
            // latest cast's skill level decides it.
            t.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_LifeTime);

            param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
        }

        // Init
        protected override void OnInitSkillParam()
        {
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            InitData(data, out Buff_Value, XmdsSkillData.XmdsSkillDataKey.Buff_Value);
            InitData(data, out Buff_LifeTime, XmdsSkillData.XmdsSkillDataKey.Buff_LifeTime);

            //仇恨值
            InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }

}
