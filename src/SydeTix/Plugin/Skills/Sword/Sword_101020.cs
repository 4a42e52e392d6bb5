/*
 * Extends the jump-slash skill: hits keep the inherited damage and harmful debuff, and when a cast
 * of this skill finishes, the caster also gets a non-harmful timed buff. OnInit first lets the
 * base register its debuff, then registers Buff_2 and subscribes OnLaunchSkillOver, which adds
 * that buff to the caster itself. Threat and the new buff's lifetime use the talent skill level.
 * The inherited damage still reads the base class's statics, loaded from row 100020.
 */
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.XLS;
using SydeTix.Plugin.Buffs;
using static XmdsCommon.Plugin.XmdsBuffProperties;

namespace SydeTix.Plugin.Skills.Sword
{
    /// <summary>
    /// 怒气斩 狂击
    /// </summary>
    public class Sword_101020 : Sword_100020
    {
        public static int ID = 101020;

        public static int Buff_2 = 101020;

        /// <summary>
        /// ThreatValue hides the base field of the same name; because OnThreatValueEvent is
        /// overridden here, only this copy drives threat.
        /// </summary>
        public static XmdsSkillValue Buff_LifeTime2, ThreatValue;


        #region 公共属性

        public override int SkillID
        {
            get
            {
                return ID;
            }
        }
        #endregion
        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            base.OnSkillLogicEvent(param);
         
        }

        private int OnLaunchSkillOver(int costEnergy,XmdsCommonServer.Plugin.XmdsVirtual attacker, CommonAI.Zone.Instance.InstanceUnit.SkillState state)
        {
            // Every finished launch passes through here, but only a launch with this skill's ID
            // adds the buff; the energy cost is returned unchanged in all cases.
            if (state.Data.ID == SkillID)
            {
                BuffTemplate template1 = attacker.GetRegistBuff(Buff_2);
                // The level is read from the caster's GameSkill for this skill, because the
                // callback receives no BattleParams.
                template1.LifeTimeMS = GetTargetFormulaValue(attacker.SkillHelper.GetGameSkill(this.SkillID).TalentSkillLevel,Buff_LifeTime2);

                attacker.mUnit.AddBuff(Buff_2, attacker.mUnit); 
            }
            return costEnergy;

        }

        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            base.OnInit(info, unit, ref template);

            XmdsBuffPack pack1 = SydeTix.Plugin.Buffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_2);

            BuffTemplate template2 = pack1.mBuffTemplate;
            template2.IsHarmful = false;
            pack1.BindTemplateAndDispose();
            unit.RegistSendBuff(template2);

            unit.RegistLaunchSkillOver(OnLaunchSkillOver, info,false);
        }

        protected override void OnInitSkillParam()
        {
            // The base call loads the inherited damage and debuff formulas first; the two reads
            // below fill only this class's own fields.
            base.OnInitSkillParam();
            XmdsSkillData skillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            InitData(skillData, out Buff_LifeTime2, XmdsSkillData.XmdsSkillDataKey.Tag11);
            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.Tag1);
        }
    }
}
