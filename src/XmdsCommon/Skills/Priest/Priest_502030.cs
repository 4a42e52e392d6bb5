/*
 * Summons a unit on hits with DamagePerID 1. Its static fields hold the values that the summon's
 * bomb in Priest_500031 reads at the master's talent level: damage percent base and growth, damage
 * modifier, slow value, lifetime, slow chance and threat. OnInit registers the slow debuff
 * template on the caster, which is why Priest_500031 switches the attacker to the master before
 * reading it.
 */
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using CommonAI.Zone;
using XmdsCommonServer.XLS.Data;
using static XmdsCommon.Plugin.XmdsUnitData;
using SydeTix.Plugin.Buffs;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using XmdsCommonServer.Plugin;

namespace SydeTix.Plugin.Skills.Priest
{
    public class Priest_502030 : Priest_500030
    {
        public static int ID = 502030;

        /// <summary>
        /// Unit template ID passed to callMonster.
        /// </summary>
        public static int SummonUnit_ID = 502030;

        public static int BuffID = 502030;

        /// <summary>
        /// These statics are filled by OnInitSkillParam and read directly by Priest_500031's bomb
        /// handlers; until it runs they hold their default values.
        /// </summary>
        public static XmdsCommonServer.XLS.Data.XmdsSkillValue ThreatValue;

        public static XmdsCommonServer.XLS.Data.XmdsSkillValue DP_1;

        public static XmdsCommonServer.XLS.Data.XmdsSkillValue DP_up;

        public static XmdsCommonServer.XLS.Data.XmdsSkillValue DM_1;
       
        public static XmdsCommonServer.XLS.Data.XmdsSkillValue BuffLifeTime;

        public static XmdsCommonServer.XLS.Data.XmdsSkillValue BuffValue;

        public static XmdsCommonServer.XLS.Data.XmdsSkillValue BuffRate;

        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            // Threat scales with the talent level.
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // Only kind-1 hits summon; other kinds do nothing here.
            if (param.AtkProp.DamagePerID == 1)
            {
                callMonster(param, SummonUnit_ID);
            }
           
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = data.GetAtkType();
            InitData(data, out DP_1, XmdsSkillData.XmdsSkillDataKey.DP_1);
            InitData(data, out DP_up, XmdsSkillData.XmdsSkillDataKey.DP_up);
            InitData(data, out DM_1, XmdsSkillData.XmdsSkillDataKey.DM_1);

            //buff
            InitData(data, out BuffValue, XmdsSkillData.XmdsSkillDataKey.BuffValue);
            InitData(data, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.BuffLifeTime);
            InitData(data, out BuffRate, XmdsSkillData.XmdsSkillDataKey.BuffRate);

            InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }

        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            // The base setup runs first, then the slow template is registered as harmful.
            base.OnInit(info, unit, ref template);

            XmdsBuffPack pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(BuffID);

            BuffTemplate bt = pack.mBuffTemplate;

            bt.IsHarmful = true;//Debuff;

            pack.BindTemplateAndDispose();
            unit.RegistSendBuff(bt);
        }


    }
}
