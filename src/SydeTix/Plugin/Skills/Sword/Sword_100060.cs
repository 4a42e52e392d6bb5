/*
 * Defines a taunt skill that runs no damage formula. On a successful chance roll it puts a harmful
 * mocking buff on the hit unit, with the buff's target pointing back at the caster. When the hit
 * unit is a monster, the caster is also added to that monster's enemies. OnInit must register the
 * buff template first, because OnSkillLogicEvent fetches and edits it on every successful hit.
 * OnInitSkillParam loads the lifetime, chance and threat formulas from this skill's data row.
 */
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.Units;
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
    /// <summary>
    /// 怒气式 嘲讽
    /// </summary>
    public class Sword_100060 : XmdsSkillBase
    {
        public static int ID = 100060;

        public static int Buff1_ID = 100060;
        public static XmdsSkillValue Buff_LifeTime, ThreatValue, buff_rate;

        #region 公共属性

        public override int SkillID
        {
            get
            {
                return ID;
            }
        }
        #endregion

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            param.UseFormulaType = BattleParams.FormulaType.None; //本技能不做议任何的公式
            
            // When the roll fails, no buff is added and no enemy is recorded.
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, buff_rate)))
            {

            XmdsBuff_Mocking mock= param.Attacker.GetRegisBuffVirtual(Buff1_ID, 0) as XmdsBuff_Mocking;
            // The buff instance registered on the caster is edited in place, so the mocking target
            // is set to the caster before the buff is applied.
            mock.BuffTarget = param.Attacker;
            BuffTemplate template1 = param.Attacker.GetRegistBuff(Buff1_ID);
            // The level comes from the caster's own GameSkill looked up by the virtual SkillID.
            // Under a derived skill, that skill's level is applied to this class's lifetime
            // formula.
            template1.LifeTimeMS = GetTargetFormulaValue(param.Attacker.SkillHelper.GetGameSkill(this.SkillID).SkillLevel, Buff_LifeTime);


            param.Hitter.mUnit.AddBuff(Buff1_ID, param.Attacker.mUnit);

            MonsterAddEnemy(param.Hitter.mUnit, param.Attacker.mUnit);
            }
            
        }

        /// <summary>
        /// Units that are not an XmdsInstanceMonster are left unchanged.
        /// </summary>
        protected void MonsterAddEnemy(InstanceUnit monster,InstanceUnit enemy)
        {
            if (monster is XmdsInstanceMonster)
            {
               (monster as XmdsInstanceMonster).AddEnemy(enemy); 
            }
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            XmdsBuffPack pack = SydeTix.Plugin.Buffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff1_ID);

            XmdsBuff_Mocking mock= (XmdsBuff_Mocking)pack.GetXmdsBuff(XmdsBuffAbility.Mocking);
            BuffTemplate templator =pack.mBuffTemplate;
            

            // The template is marked harmful because the buff is placed on the hit unit, not on
            // the caster.
            templator.IsHarmful = true;
            pack.BindTemplateAndDispose();
            unit.RegistSendBuff(templator);
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData skillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            InitData(skillData, out Buff_LifeTime, XmdsSkillData.XmdsSkillDataKey.Tag11);
            InitData(skillData, out buff_rate, XmdsSkillData.XmdsSkillDataKey.Tag10);
            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.Tag1);
        }
    }
}
