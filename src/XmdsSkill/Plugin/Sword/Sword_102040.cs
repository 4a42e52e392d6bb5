/*
 * Extends Sword_100040 with a chance to slow the target. On each cast, a roll at TalentSkillLevel
 * decides whether buff 102060 lowers the hit unit's move speed by a percent for a set time. OnInit
 * registers that buff template before handing over to the base OnInit. OnInitSkillParam runs the
 * base init before reading rate, value, lifetime and threat from row 102040. The logic override
 * does not call the base logic.
 */
using SydeTix.Plugin.Skills;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using CommonAI.Zone;

using SydeTix.Plugin.Buffs;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

using XmdsCommonServer.XLS.Data;

namespace SydeTix.Plugin.Skills.Sword
{
    /// <summary>
    /// 探察弱点
    /// </summary>
    public class Sword_102040 : Sword_100040
    {
        public static int ID = 102040;
        /// <summary>
        /// Differs from the skill ID. The buff is registered and applied under this number.
        /// </summary>
        public static int buffID = 102060;
        public static XmdsSkillValue buff_rate;
        public static XmdsSkillValue buff_value;
        public static XmdsSkillValue buffTime;
        public static XmdsSkillValue ThreatValue;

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
            // The buff is set up and applied only when RandomPercent returns true for the table
            // rate. Otherwise this handler adds nothing to the cast.
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, buff_rate)))
            {
                XmdsBuff_PropChange buff = (XmdsBuff_PropChange)param.Attacker.GetRegisBuffVirtual(buffID,0);
                buff.CurentChangeType = (int)BuffConst.BuffChangeType.mMoveSpeed;
                buff.IsPercent =true;
                // Negated, so a table value of 20 becomes -20, a move speed reduction in percent.
                buff.CurrentValue = -GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, buff_value);
                BuffTemplate tempBuff = param.Attacker.GetRegistBuff(buffID);
                tempBuff.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, buffTime);
                tempBuff.IsHarmful = true;
                // The template is fetched from the attacker's registered buffs, but the buff is
                // added to the hit unit, with the attacker as the source.
                param.Hitter.mUnit.AddBuff(buffID, param.Attacker.mUnit);
            }
        }
        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {

            XmdsBuffPack buffpack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(buffID);
            XmdsBuff_PropChange buff = (XmdsBuff_PropChange)buffpack.GetXmdsBuff(BuffConst.BuffAbility.PropChange);
            BuffTemplate tempBuff = buffpack.mBuffTemplate;
            buffpack.BindTemplateAndDispose();
            unit.RegistSendBuff(tempBuff);
            base.OnInit(info, unit, ref template);
        }
        /// <summary>
        /// 初始化锐度1探察弱点
        /// </summary>
        protected override void OnInitSkillParam()
        {
            base.OnInitSkillParam();
            XmdsSkillData skillPram = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            InitData(skillPram, out buff_value, XmdsSkillData.XmdsSkillDataKey.SKILLATTR13);
            InitData(skillPram, out buffTime, XmdsSkillData.XmdsSkillDataKey.SKILLATTR11);
            InitData(skillPram, out buff_rate, XmdsSkillData.XmdsSkillDataKey.SKILLATTR10);
            InitData(skillPram, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.SKILLATTR1);
        }
    }
}
