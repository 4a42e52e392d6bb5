/*
 * Extends Priest_500050: after the base cast logic, it adds a beneficial ignore-control buff to
 * the hit unit, limited to UseTimes uses. OnInit registers that buff's template after the base
 * setup.
 */
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using CommonAI.Zone;
using XmdsCommonServer.XLS.Data;
using SydeTix.Plugin.Buffs;
using static XmdsCommon.Plugin.XmdsBuffProperties;


namespace SydeTix.Plugin.Skills.Priest
{
    public class Priest_501080 : Priest_500050
    {
        public static int ID = 501080;

        public static int Buff_ID = 501080;

        public static int UseTimes = 1;
        
        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            base.OnInit(info, unit, ref template);


            XmdsBuffPack pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);

            BuffTemplate bt = pack.mBuffTemplate;

            bt.IsHarmful = false;

            pack.BindTemplateAndDispose();
            unit.RegistSendBuff(bt);
        }




        protected override void OnSkillLogicEvent(BattleParams param)
        {
            base.OnSkillLogicEvent(param);

            XmdsBuff_IngoreCtrl buff = param.Attacker.GetRegisBuffVirtual(Buff_ID) as XmdsBuff_IngoreCtrl;

            // The use limit is set on every cast, so with UseTimes at 1 the buff ends after a
            // single use.
            buff.BuffUseType = (int)XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffUseType.TimesLimited;//最大使用次数
            buff.BuffUseTime = UseTimes;

            BuffTemplate template = param.Attacker.GetRegistBuff(Buff_ID);

            // The duration uses the plain skill level, not the talent level.
            template.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);

            // The buff goes on the hit unit and is credited to the attacker.
            param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);

        }
    }
}
