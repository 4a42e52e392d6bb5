using CommonAI.Zone.Instance.EntityUnit;
using CommonAI.Zone.Instance.InstanceUnit;
using CommonAI.Zone.StateMachine.MissleTemplate;
using XmdsCommon.Plugin;
using XmdsCommon.Plugin.XLS;
using XmdsCommon.Plugin.XmdsBuffProperties;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using CommonLang.RandomUtilityString;
using CommonAI.Zone.Instance;
using CommonAI.Zone.StateMachine;
using CommonLang.NewRandom;
using XmdsCommonServer.Plugin.ZoneObject.Actor;
using XmdsCommonServer.Plugin.ZoneObject.Actors;
using XmdsCommon.Plugin.XmdsBuffProperties.BattleLogic;
using CommonAI.Zone.StateMachine.Missle;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.ServerScript.ServerMissles;
using XmdsCommonServer.Plugin.ServerScript.ObjAction;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Stages;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Helper.BattleLogicHelper;
using XmdsCommond.Plugin.BattleProperties.PropertyEnum;
using SydeTix.Plugin.Skills;
using SydeTix.Plugin.Skills.Hunter;
namespace SydeTix.Plugin.Skills.Hunter
{
    public class Hunter_401020 : Hunter_400020
    {
        public static int ID = 401020;

        /// <summary>
        ///  仇恨点值
        /// </summary>
        public static XmdsSkillValue ThreatValue;
        public override int SkillID
        {
            get { return ID; }
        }
        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }

        protected override void OnInitSkillParam()
        {
            base.OnInitSkillParam();
            XmdsSkillData Data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            InitData(Data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.DAMAGECOEFFICIENT);
        }
    }
}
