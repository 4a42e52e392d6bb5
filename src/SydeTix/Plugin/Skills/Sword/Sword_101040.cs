/*
 * Extends the half-damage skill. When a hit's damage part has DamagePerID 2, it drops the damage
 * formula and gives the caster a percent strength buff instead. That buff uses the inherited fixed
 * Buff_Time, and it is removed together with the inherited buff when this skill's state ends.
 * OnInit must call the base first, because the base registers its buff and subscribes the
 * state-end handler that this class overrides. Threat and the strength amount are evaluated at the
 * talent skill level.
 */
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.XLS;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using SydeTix.Plugin.Buffs;

namespace SydeTix.Plugin.Skills.Sword
{
    public class Sword_101040 : Sword_100040
    {
        public static int ID = 101040;
        /// <summary>
        /// Buff_1 has its own ID, distinct from this skill's ID and from the inherited Buff_ID.
        /// </summary>
        public static int Buff_1 = 101030;

        public static XmdsSkillValue Buff1_Value, BuffLifeTime, ThreatValue;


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
            // Only the part with DamagePerID 2 becomes the buff; any other part leaves the formula
            // type as it was.
            if (param.AtkProp.DamagePerID == 2)
            {
                param.UseFormulaType = BattleParams.FormulaType.None; //本技能不做议任何的公式 

                XmdsBuff_PropChange propChange = param.Attacker.GetRegisBuffVirtual(Buff_1, 0) as XmdsBuff_PropChange;
                propChange.CurentChangeType = (int)XmdsBuffAbility.Strength;
                propChange.IsPercent = true;
                propChange.CurrentValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff1_Value);

                BuffTemplate template = param.Attacker.GetRegistBuff(Buff_1);
                // The lifetime is the inherited fixed value of 3000 ms, not a data formula.
                template.LifeTimeMS = Buff_Time;
                template.IsHarmful = false;
                // The caster is both the target and the source of this buff.
                param.Attacker.mUnit.AddBuff(Buff_1, param.Attacker.mUnit);

            }
            else if(param.AtkProp.DamagePerID==1)
            {
              

            }
           

        }

        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit,ref CommonAI.Zone.SkillTemplate template)
        {
            base.OnInit(info, unit, ref template);

            XmdsBuffPack pack = SydeTix.Plugin.Buffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_1);
            XmdsBuff_PropChange propChange = (XmdsBuff_PropChange)pack.GetXmdsBuff((XmdsBuffAbility)256);


            BuffTemplate template2 = pack.mBuffTemplate;
            pack.BindTemplateAndDispose();
            unit.RegistSendBuff(template2);
        }



        protected override void OnStateEndEvent(XmdsCommonServer.Plugin.XmdsVirtual owner, CommonAI.Zone.Instance.InstanceUnit.StateSkill state, XmdsCommon.Plugin.GameSkill gs)
        {
            // The base removes Buff_ID first. Both checks use the virtual SkillID, so both buffs
            // are removed when a state skill with ID 101040 ends.
            base.OnStateEndEvent(owner, state, gs);

            if (state.SkillData.ID == SkillID)
            {
                owner.mUnit.removeBuff(Buff_1,"code");
            }
        }

        protected override void OnInitSkillParam()
        {
            // Loads the inherited damage and threat formulas from row 100040 before this row fills
            // the strength amount and this class's threat.
            base.OnInitSkillParam();

            XmdsSkillData skillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            InitData(skillData, out Buff1_Value, XmdsSkillData.XmdsSkillDataKey.Tag13);
            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.Tag1);
        }
    }
}
