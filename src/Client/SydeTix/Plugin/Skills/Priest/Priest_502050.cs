/*
 * Adds two things to the behaviour inherited from Priest_500050: a target cap for spell 502051 and
 * its own threat value. During OnInit it subscribes OnTrySendSpell on the casting unit, and
 * whenever that unit tries to send spell 502051 the callback rewrites the spell's affected-unit
 * limit from MaxCount. Both MaxCount and ThreatValue are evaluated at the talent level rather than
 * the plain skill level.
 */
using XmdsCommonServer.Plugin;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;
using CommonAI.Zone;
using CommonAI.Zone.Instance;

namespace SydeTix.Plugin.Skills.Priest
{
    /// <summary>
    /// 救赎：天降奇彩-恢复群体
    /// </summary>
    public class Priest_502050 : Priest_500050
    {

        public static int ID = 502050;
        public static int SpellID = 502051;

		public static XmdsSkillValue MaxCount;              //作用目标数上限
        public static XmdsSkillValue ThreatValue;           //仇恨值

        public override int SkillID
        {
            get 
            {
                return ID; 
            }
        }
		
        protected override void OnThreatValueEvent(BattleParams param)
        {
            // TalentSkillLevel is used here, not SkillLevel as in most skills.
            param.ThreatValue = this.GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            unit.RegistTrySendSpellEvent(OnTrySendSpell, info);
            base.OnInit(info, unit, ref template);
        }

        protected void OnTrySendSpell(ref SpellTemplate spell, XmdsVirtual launcher)
        {
            if (spell.TemplateID == SpellID)    //只影响增益技能
            {
                // The level is read from the launcher's skill at send time, not captured when the
                // callback was registered.
                int skillLevel = launcher.SkillHelper.GetGameSkill(SkillID).TalentSkillLevel;
                spell.MaxAffectUnit = GetTargetFormulaValue(skillLevel, MaxCount);
            }
        }

        protected override void OnInitSkillParam()
        {
            // The inherited parameters are loaded first; the two fields below come from this
            // skill's own row.
            base.OnInitSkillParam();
            XmdsCommonServer.XLS.Data.XmdsSkillData info = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            this.InitData(info, out MaxCount, XmdsSkillData.XmdsSkillDataKey.Product_Qut);
            this.InitData(info, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }


    }
}
