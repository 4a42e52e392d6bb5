/*
 * Adds to Magic_300060 buff 302060, a speed-up buff from the SpeedUpAndIngoreCtr ability, with a
 * talent-level movement speed percent and lifetime, plus talent-level threat. OnInit registers the
 * buff on the caster as non-harmful. On each skill logic event, the registered buff and its
 * template get the current talent values, and the buff is added to the hitter with the attacker as
 * source. Tuning values are static and read from this skill's row.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using XmdsCommonServer.XLS.Data;
using SydeTix.Plugin.Buffs;
namespace SydeTix.Plugin.Skills.Magic
{
    public class Magic_302060 : Magic_300060
    {
        public static int ID = 302060;

        public static int Buff_ID = 302060;

        //移动速度提升百分比
        public static XmdsSkillValue MoveSpeedUp;
        //BUFF持续时间
        public static XmdsSkillValue Buff_LifeTime;

        public static XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get { return ID; }
        }
        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            XmdsBuffPack Pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            XmdsBuff_SpeedUpAndIngoreCtr buff = Pack.GetXmdsBuff(XmdsBuffAbility.SpeedUpAndIngoreCtr) as XmdsBuff_SpeedUpAndIngoreCtr;
            //Buff初始化参数
            CommonAI.Zone.BuffTemplate temp = Pack.mBuffTemplate;
            temp.IsHarmful = false;
            Pack.BindTemplateAndDispose();
            unit.RegistSendBuff(temp);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            XmdsBuff_SpeedUpAndIngoreCtr _Buff = param.Attacker.GetRegisBuffVirtual(Buff_ID, 0) as XmdsBuff_SpeedUpAndIngoreCtr;
            // Rewritten on every cast, so the applied buff carries the caster's current talent
            // level.
            _Buff.ChangePercent = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, MoveSpeedUp);
            // Fixed usage mode, set together with the percent before each application.
            _Buff.BuffUseType = 2;

            BuffTemplate buffTemp = param.Attacker.GetRegistBuff(Buff_ID);
            //持续时间
            buffTemp.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff_LifeTime);

            // There is no chance roll, so every logic event applies the buff.
            param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData Data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            //属性持续时间
            InitData(Data, out Buff_LifeTime, XmdsSkillData.XmdsSkillDataKey.PVPLIFETIME);
            //移动速度提升
            InitData(Data, out MoveSpeedUp, XmdsSkillData.XmdsSkillDataKey.ADDSUCCESSRATE);
            //仇恨值
            InitData(Data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.DAMAGECOEFFICIENT);
        }
    }
}
