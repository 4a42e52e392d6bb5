/*
 * Extends Priest_500020 with a chance to stun. After the base logic, a kind-1 hit rolls a
 * talent-level chance, and on success it adds a stun of talent-level duration to the hit unit.
 * OnInit registers the stun template as harmful, and OnInitSkillParam loads the chance and
 * duration after the base parameters.
 */
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using CommonAI.Zone;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.XLS.Data;
using SydeTix.Plugin.Buffs;
using static XmdsCommon.Plugin.XmdsBuffProperties;


namespace SydeTix.Plugin.Skills.Priest
{
    public class Priest_502070 : Priest_500020
    {
        public static int ID = 502070;

        public static int StunBuffID = 1080;

        /// <summary>
        /// Loaded from the BuffLifeTime key.
        /// </summary>
        public static XmdsCommonServer.XLS.Data.XmdsSkillValue StunBuffTime;

        /// <summary>
        /// Loaded from the BuffValue key and used as the chance passed to RandomPercent.
        /// </summary>
        public static XmdsCommonServer.XLS.Data.XmdsSkillValue StunBuffRate;


        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {

            base.OnInit(info, unit, ref template);

            XmdsBuffPack pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(StunBuffID);

            BuffTemplate bt = pack.mBuffTemplate;

            bt.IsHarmful = true;

            pack.BindTemplateAndDispose();
            unit.RegistSendBuff(bt);

        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            base.OnSkillLogicEvent(param);
            if (param.AtkProp.DamagePerID == 1)
            {
                // Only kind-1 hits can stun, and the roll uses the attacker's RandomPercent.
                if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, StunBuffRate)))
                {
                    XmdsBuff_Stun buff = param.Attacker.GetRegisBuffVirtual(StunBuffID) as XmdsBuff_Stun;

                    BuffTemplate template = param.Attacker.GetRegistBuff(StunBuffID);

                    // The duration is written to the shared template before each add, so it
                    // follows the current talent level.
                    template.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, StunBuffTime);

                    param.Hitter.mUnit.AddBuff(StunBuffID, param.Attacker.mUnit);
                }
            }
        }

        protected override void OnInitSkillParam()
        {
            base.OnInitSkillParam();
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            InitData(data, out StunBuffTime, XmdsSkillData.XmdsSkillDataKey.BuffLifeTime);
            InitData(data, out StunBuffRate, XmdsSkillData.XmdsSkillDataKey.BuffValue);
        }

    }
}
