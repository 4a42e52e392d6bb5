/*
 * Extends Sword_100060 with a chance to lower the hit unit's attack. After the base logic, a roll
 * at Sword_100060's buff_rate adds a percentage attack-reduction debuff and passes both units to
 * MonsterAddEnemy. It reuses Sword_100060's rate and lifetime statics, so those must be loaded
 * first. OnInit registers the debuff template as harmful.
 */
using CommonAI.Zone.Instance;
using XmdsCommonServer.Plugin;
using XmdsCommon.Plugin;
using CommonAI.Zone;
using XmdsCommonServer.XLS.Data;


namespace SydeTix.Plugin.Skills.Sword
{
    public class Sword_102060 : Sword_100060
    {
        public static int ID = 102060;

        /// <summary>
        /// A buff ID separate from the skill ID; its template is registered in OnInit.
        /// </summary>
        public static int Buff2_ID = 102040;

        public static XmdsCommonServer.XLS.Data.XmdsSkillValue Buff2_Value;

        public static XmdsCommonServer.XLS.Data.XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // Set before the base call, so the base logic runs with this formula type already
            // selected.
            param.UseFormulaType = BattleParams.FormulaType.None;
            base.OnSkillLogicEvent(param);

            // The chance and lifetime use the plain skill level, while the reduction amount uses
            // the talent level.
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, Sword_100060.buff_rate)))
            {
                Buffs.XmdsBuff_PropChange buff = param.Attacker.GetRegisBuffVirtual(Buff2_ID) as Buffs.XmdsBuff_PropChange;
                buff.CurentChangeType = (int)XmdsCommon.Plugin.XmdsBuffProperties.XmdsPropChangeType.Atk;
                buff.IsPercent = true;
                // Negated so that a positive configured value lowers attack by that percentage.
                buff.CurrentValue = -GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff2_Value);
                BuffTemplate template = param.Attacker.GetRegistBuff(Buff2_ID);
                template.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, Sword_100060.Buff_LifeTime);
                param.Hitter.mUnit.AddBuff(Buff2_ID, param.Attacker.mUnit);

                // Runs only when the debuff is applied, passing the hit unit first and the
                // attacker second.
                MonsterAddEnemy(param.Hitter.mUnit, param.Attacker.mUnit);
            }
        }

        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            base.OnInit(info, unit, ref template);

            Buffs.XmdsBuffPack pack = Buffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff2_ID);
            Buffs.XmdsBuff_PropChange buff = pack.GetXmdsBuff(XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffAbility.PropChange) as Buffs.XmdsBuff_PropChange;
            BuffTemplate bt1 = pack.mBuffTemplate;
            bt1.IsHarmful = true;
            pack.BindTemplateAndDispose();
            unit.RegistSendBuff(bt1);

            pack = null;
        }


        protected override void OnInitSkillParam()
        {
            base.OnInitSkillParam();
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            InitData(data, out Buff2_Value, XmdsSkillData.XmdsSkillDataKey.BuffValue);
            InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }


    }
}
