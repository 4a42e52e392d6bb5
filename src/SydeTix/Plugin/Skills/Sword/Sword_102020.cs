/*
 * Extends the jump-slash skill so that, besides the inherited damage and target debuff, finishing
 * a cast gives the caster a damage-absorbing shield sized from its maximum HP. OnInit lets the
 * base register its debuff, registers the shield buff and subscribes OnLaunchSkillOver. That
 * callback fills in the absorb amount and lifetime just before adding the shield to the caster.
 * The shield formulas and threat are evaluated at the talent skill level, read from the caster's
 * GameSkill for this skill.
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
    /// <summary>
    /// 怒气斩 跳劈
    /// </summary>
    public class Sword_102020 : Sword_100020
    {
        public static int ID = 102020;

        public static int Buff_2 = 500050; //挡伤害

        public static XmdsSkillValue  Buff_LifeTime2, ThreatValue, Buff_Value2;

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

        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            base.OnInit(info, unit, ref template);
            XmdsBuffPack pack1 = SydeTix.Plugin.Buffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_2);//挡伤害

            BuffTemplate template2 = pack1.mBuffTemplate;
            pack1.BindTemplateAndDispose();
            unit.RegistSendBuff(template2);


            unit.RegistLaunchSkillOver(OnLaunchSkillOver, info, false);
        }


        /// <summary>
        /// Runs after every launch, but only a launch with this skill's ID builds the shield; the
        /// energy cost is returned unchanged either way.
        /// </summary>
        private int OnLaunchSkillOver(int costEnergy,XmdsCommonServer.Plugin.XmdsVirtual attacker, CommonAI.Zone.Instance.InstanceUnit.SkillState state)
        {
            if (state.Data.ID == SkillID)
            {
                // The instance and template are the ones registered on the caster, so each
                // qualifying cast rewrites the absorb amount and lifetime before the buff is
                // added.
                XmdsBuff_Shield_AbsorbDamage voir = (XmdsBuff_Shield_AbsorbDamage)attacker.GetRegisBuffVirtual(Buff_2, 0);
                BuffTemplate template2 = attacker.GetRegistBuff(Buff_2);
                XmdsCommon.Plugin.GameSkill gs=  attacker.SkillHelper.GetGameSkill(this.SkillID);
                int buffValue = GetTargetFormulaValue(gs.TalentSkillLevel, Buff_Value2);

                // The formula value is treated as a fraction on the PERER scale, multiplied by the
                // caster's mirrored MaxHP and cast to int; a value equal to PERER gives a shield
                // of the full MaxHP.
                buffValue = (int)((buffValue / XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator.XmdsDamageCalculator.PERER) * attacker.MirrorProp.MaxHP);

                voir.AbsorbDamageSum = buffValue;

                template2.LifeTimeMS = GetTargetFormulaValue(gs.TalentSkillLevel, Buff_LifeTime2);

                attacker.mUnit.AddBuff(Buff_2, attacker.mUnit);
            }
            return costEnergy;

        }
        protected override void OnInitSkillParam()
        {
            // The base call loads the inherited damage and debuff formulas from row 100020 before
            // this row fills the shield and threat values.
            base.OnInitSkillParam();
            XmdsSkillData skillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            InitData(skillData, out Buff_LifeTime2, XmdsSkillData.XmdsSkillDataKey.Tag11);
            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.Tag1);
            InitData(skillData, out Buff_Value2, XmdsSkillData.XmdsSkillDataKey.Tag13);
        }
    }
}
