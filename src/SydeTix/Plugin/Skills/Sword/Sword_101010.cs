/*
 * Defines a skill that skips the damage formula and instead gives the hit unit a timed buff
 * raising agility by a level-scaled amount. OnInit registers the property-change buff once. Each
 * cast then fetches the caster's registered instance, sets its change type, amount and lifetime
 * from the skill level, and adds it to the hit unit with the caster as source. Threat is evaluated
 * at the talent skill level, while the buff amount and lifetime use the plain skill level.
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
    /// 瞬步 --幻影步
    /// </summary>
    public class Sword_101010 : XmdsSkillBase
    {
        public static int ID = 101010;

        public static int Buff_ID = 101010;

        public static XmdsSkillValue ThreatValue, Buff_Value, BuffLifeTime;
       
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
            param.UseFormulaType = BattleParams.FormulaType.None; //本技能不做议任何的公式

            // The buff instance and template belong to the caster's registration, so these writes
            // overwrite whatever the previous cast set.
            XmdsBuff_PropChange propChange =  param.Attacker.GetRegisBuffVirtual(Buff_ID, 0) as XmdsBuff_PropChange;
            propChange.CurentChangeType = (int)XmdsBuffAbility.Agile;
            propChange.CurrentValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Value);

            BuffTemplate template1 = param.Attacker.GetRegistBuff(Buff_ID);
            template1.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);


            
            // Applied to the hit unit, with the caster recorded as the source.
            param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
        }

        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            XmdsBuffPack pack = SydeTix.Plugin.Buffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            // Retrieves the property-change part stored under ability 256; its type and amount are
            // filled in only per cast.
            XmdsBuff_PropChange propChange = (XmdsBuff_PropChange)pack.GetXmdsBuff((XmdsBuffAbility)256);


            BuffTemplate template1 = pack.mBuffTemplate;
            template1.IsHarmful = false;
            pack.BindTemplateAndDispose();
            unit.RegistSendBuff(template1); 
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData skillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            InitData(skillData, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.Tag11);
            InitData(skillData, out Buff_Value, XmdsSkillData.XmdsSkillDataKey.Tag13);
            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.Tag1);
        }
    }
}
