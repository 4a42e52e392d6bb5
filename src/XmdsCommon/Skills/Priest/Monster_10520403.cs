/*
 * Applies a percentage attack buff to the casting unit itself, with its strength and duration
 * scaled by skill level. OnInitSkillParam fills the shared static values from the skill data
 * table. OnInit registers the buff template on the unit. OnSkillLogicEvent then configures and
 * adds the buff on each cast, so both setup methods must have run before the first cast.
 */
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using CommonAI.Zone;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin.Units;


namespace SydeTix.Plugin.Skills.Priest
{
    public class Monster_10520403 : XmdsSkillBase
    {

        public static int  ID= 10520403;

        public static int Buff_ID = 1100;

        /// <summary>
        /// Static, so every instance shares it; it keeps its default until OnInitSkillParam assigns
        /// it.
        /// </summary>
        public static XmdsCommonServer.XLS.Data.XmdsSkillValue BuffLifeTime;

        public static XmdsCommonServer.XLS.Data.XmdsSkillValue Buff_Value;

        public static XmdsCommonServer.XLS.Data.XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // No damage formula is selected for this cast; its only effect here is the self-buff
            // below.
            param.UseFormulaType = BattleParams.FormulaType.None;
           
            // The registered buff virtual and template are written before AddBuff, so the added
            // buff carries this cast's level values. The cast expects OnInit to have registered a
            // property-change buff under Buff_ID.
            Buffs.XmdsBuff_PropChange buff = param.Attacker.GetRegisBuffVirtual(Buff_ID) as Buffs.XmdsBuff_PropChange;
            buff.CurentChangeType = (int)XmdsCommon.Plugin.XmdsBuffProperties.XmdsPropChangeType.Atk;
            buff.IsPercent = true;
            buff.CurrentValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Value);
            BuffTemplate template = param.Attacker.GetRegistBuff(Buff_ID);
            template.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);
            // The buff goes on the attacker's own unit, and no separate source unit is passed.
            param.Attacker.mUnit.AddBuff(Buff_ID);
        }

        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            Buffs.XmdsBuffPack pack = Buffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            Buffs.XmdsBuff_PropChange buff = pack.GetXmdsBuff(XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffAbility.PropChange) as Buffs.XmdsBuff_PropChange;
            BuffTemplate bt1 = pack.mBuffTemplate;
            // Marked as a beneficial buff before the template is bound and registered for sending.
            bt1.IsHarmful = false;
            pack.BindTemplateAndDispose();
            unit.RegistSendBuff(bt1);
        }


        protected override void OnInitSkillParam()
        {
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            InitData(data, out Buff_Value, XmdsSkillData.XmdsSkillDataKey.BuffValue);
            InitData(data, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.BuffLifeTime);
            InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }
}
