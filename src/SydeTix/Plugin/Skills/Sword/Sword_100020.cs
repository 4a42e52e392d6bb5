/*
 * Defines a single-target physical skill that deals damage scaled by skill level and may put a
 * harmful timed buff on the unit it hits. OnInitSkillParam reads the damage, threat, buff lifetime
 * and chance formulas from the skill data row for ID into static fields. The battle events then
 * evaluate those fields at the caster's skill level. OnInit must run before any hit, because it
 * registers the buff template that OnSkillLogicEvent later fetches and edits. The static fields
 * and Buff_1 are shared by every caster and by derived skills that reach this logic through base
 * calls.
 */
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.XLS;

namespace SydeTix.Plugin.Skills.Sword
{
    /// <summary>
    /// 怒气斩 跳劈 
    /// </summary>
    public class Sword_100020 : XmdsSkillBase
    {
        /// <summary>
        /// Default attack type, which OnInitSkillParam replaces with the type stored in the skill
        /// data.
        /// </summary>
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.PhysAttackSingle;

        /// <summary>
        /// Formula values filled by OnInitSkillParam and evaluated on each cast against a skill
        /// level.
        /// </summary>
        public static XmdsSkillValue DP_1, DP_up, DM_1, Buff_LifeTime, ThreatValue, buff_rate;

        public static int Buff_1 = 1080;

        public static int ID = 100020;

        #region 公共属性

        public override int SkillID
        {
            get
            {
                return ID;
            }
        }
        #endregion

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
             // DP_1 and DP_up are combined with the skill level into the damage percent; derived
             // skills that keep this handler read these same statics.
             int value=CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
             param.SkillDamagePer = value;


        }


        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int value=0;
            value = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = value;
        }


        protected override void OnAttackTypeEvent(BattleParams param)
        {
           param.AttackType = AtkType_1;
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // Fetches the template that OnInit registered on the caster and rewrites its lifetime
            // on every cast, so the duration follows the current skill level.
            BuffTemplate template1 = param.Attacker.GetRegistBuff(Buff_1);
            template1.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_LifeTime);

            template1.IsHarmful = true;
            // The buff is added only when the chance roll on buff_rate's value succeeds; on a
            // miss, the lifetime and harmful flag written above still stay on the template.
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, buff_rate)))
            {
                param.Hitter.mUnit.AddBuff(Buff_1, param.Attacker.mUnit);
            }

          
        }

        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            // Builds the buff from its pack, binds the pack to its template and registers that
            // template on the unit, so GetRegistBuff can find it by Buff_1 during hits.
            SydeTix.Plugin.Buffs.XmdsBuffPack pack1 = SydeTix.Plugin.Buffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_1);
           
            BuffTemplate template2 = pack1.mBuffTemplate;
            pack1.BindTemplateAndDispose();
            unit.RegistSendBuff(template2);
        }

        protected override void OnInitSkillParam()
        {
           
            // Every formula comes from the row for this class's own ID; a derived class that calls
            // this base method still reads row 100020, because ID here is this class's static
            // field.
            XmdsSkillData skillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            AtkType_1= skillData.GetAtkType();

            InitData(skillData, out DP_1, XmdsSkillData.XmdsSkillDataKey.Tag6);
            InitData(skillData, out DP_up, XmdsSkillData.XmdsSkillDataKey.Tag7);
            InitData(skillData, out DM_1, XmdsSkillData.XmdsSkillDataKey.Tag9);
            InitData(skillData, out Buff_LifeTime, XmdsSkillData.XmdsSkillDataKey.Tag11);
            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.Tag1);
            InitData(skillData, out buff_rate, XmdsSkillData.XmdsSkillDataKey.Tag10);
        }
    }
}
