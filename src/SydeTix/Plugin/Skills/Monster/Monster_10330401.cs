/*
 * Implements a monster skill that deals formula damage and gives the caster a percentage LuCount
 * property buff. OnRegistEvent sets the formula type to Damage, and the damage uses a level-scaled
 * percentage plus a fixed modifier. OnInit registers buff 1100 with the unit. On each cast, the
 * registered buff's property, value, lifetime and maximum overlay are rewritten from level-based
 * data, and the buff is then added to the attacker itself. All numbers are static values that
 * OnInitSkillParam loads from this ID's data row.
 */
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin;
using SydeTix.Plugin.Buffs;
using XmdsCommon.Plugin;
using CommonAI.Zone;

//加护辅助  运气强化
//幸运属性提升「20」%，持续4秒。
namespace SydeTix.Plugin.Skills.Monster
{
    public class Monster_10330401 : XmdsSkillBase
    {
        public static int ID = 10330401;

        public override int SkillID { get { return ID; } }

        /// <summary>
        /// This is only a default; OnInitSkillParam overwrites it from data.
        /// </summary>
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.NearAtk;
        public static int Buff_ID = 1100;

        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;
        public static XmdsSkillValue DM_1;
        public static XmdsSkillValue BuffLifeTime;
        public static XmdsSkillValue Buff_Value;
        public static XmdsSkillValue Buff_MaxLay;
        public static XmdsSkillValue ThreatValue;

        protected override void OnRegistEvent()
        {
            RegistEvent(EventType.UseFormluaType, OnUseFormluaTypeEvent);
            base.OnRegistEvent();
        }

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            int per = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = per;
        }

        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int DM = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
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

        private void OnUseFormluaTypeEvent(BattleParams param)
        {
            param.UseFormulaType = BattleParams.FormulaType.Damage;
        }
        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // The attacker's registered instance of buff 1100 at index 0 is rewritten on every
            // cast, so the values for the latest level are the ones used.
            XmdsBuff_PropChange _buff = (XmdsBuff_PropChange)param.Attacker.GetRegisBuffVirtual(Buff_ID, 0);
            _buff.CurentChangeType = (int)XmdsBuffProperties.XmdsBuffAbility.LuCount;
            _buff.IsPercent = true;
            _buff.CurrentValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Value);

            BuffTemplate bt = param.Attacker.GetRegistBuff(Buff_ID);
            bt.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);
            // The data value must stay within 0–255 to pass through the byte cast unchanged.
            bt.MaxOverlay = (byte)GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_MaxLay);
            // No separate source is passed, and the buff goes onto the attacker's own unit.
            param.Attacker.mUnit.AddBuff(Buff_ID);
        }
        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            // Registering the pack here lets GetRegisBuffVirtual and GetRegistBuff be called with
            // buff 1100 during casts.
            XmdsBuffPack buffPack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            XmdsBuff_PropChange buff = (XmdsBuff_PropChange)buffPack.GetXmdsBuff(XmdsBuffProperties.XmdsBuffAbility.HITCount);
            BuffTemplate bt = buffPack.mBuffTemplate;
            bt.IsHarmful = true;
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
            // The buff strength comes from EffectType_M, the lifetime from HarmfulTime and the
            // stack limit from MaxOverlay.
            InitData(xsd, out Buff_Value, XmdsSkillData.XmdsSkillDataKey.EffectType_M);
            InitData(xsd, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.HarmfulTime);
            InitData(xsd, out Buff_MaxLay, XmdsSkillData.XmdsSkillDataKey.MaxOverlay);
            InitData(xsd, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }
}
