/*
 * Extends the 100030 sweep so that, after it finishes launching, the caster gains a damage percent
 * buff (buff 1210) for a set time. Damage and attack type still come from the inherited handlers
 * and row 100030, because base.OnInitSkillParam fills the base class's static fields. This class
 * adds the buff value, the buff lifetime and its own threat, all read from row 101030. Buff values
 * and threat here use TalentSkillLevel, not SkillLevel.
 */
using SydeTix.Plugin.Skills;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using CommonAI.Zone;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using CommonAI.Zone.Instance;
using SydeTix.Plugin.Buffs;
using XmdsCommonServer.XLS.Data;

namespace SydeTix.Plugin.Skills.Sword
{
    /// <summary>
    ///一鼓作气
    /// </summary>
    public class Sword_101030 : Sword_100030
    {
        public static int ID = 101030;
        public static int Buff_ID = 1210;

        public static XmdsSkillValue buff_value;
        public static XmdsSkillValue BuffLifeTime;
        /// <summary>
        /// Hides Sword_100030.ThreatValue. The threat override below reads this one.
        /// </summary>
        public static XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get { return ID; }
        }

        /// <summary>
        /// 威胁值
        /// </summary>
        /// <param name="param"></param>
        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }

        /// <summary>
        /// 施放技能结束
        /// </summary>
        /// <param name="attacker"></param>
        /// <param name="skillID"></param>
        /// <returns></returns>
        int OnLaunchSkillOver(int costEnergy, XmdsVirtual attacker, InstanceUnit.SkillState state)
        {
            // The buff is applied only when the finished launch has this skill's ID.
            if (state.Data.ID == SkillID)
            {
                XmdsBuff_PropChange p = (XmdsBuff_PropChange)attacker.GetRegisBuffVirtual(Buff_ID, 0);
                p.CurentChangeType = (int)BuffConst.BuffChangeType.mTargetDamagePerAtk;
                // Set on each launch, so the value read from buff_value is counted as a percent.
                p.IsPercent = true;
                // The level comes from the caster's own GameSkill lookup, since this callback
                // receives no BattleParams.
                p.CurrentValue = GetTargetFormulaValue(attacker.SkillHelper.GetGameSkill(SkillID).TalentSkillLevel, buff_value);

                BuffTemplate tempBuff = attacker.GetRegistBuff(Buff_ID);
                tempBuff.LifeTimeMS = GetTargetFormulaValue(attacker.SkillHelper.GetGameSkill(SkillID).TalentSkillLevel, BuffLifeTime);
                attacker.mUnit.AddBuff(Buff_ID, attacker.mUnit);
            }
            return costEnergy;
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            XmdsBuffPack buffpack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            XmdsBuff_PropChange buff1 = (XmdsBuff_PropChange)buffpack.GetXmdsBuff(BuffConst.BuffAbility.PropChange);
            BuffTemplate tempBuff = buffpack.mBuffTemplate;
            // The flag is set on the template before BindTemplateAndDispose, and the template is
            // then registered for sending.
            tempBuff.IsHarmful = true;
            buffpack.BindTemplateAndDispose();
            unit.RegistSendBuff(tempBuff);

            unit.RegistLaunchSkillOver(OnLaunchSkillOver, info, false);
            
        }
        //初始化锐度1鼓作气（伤害增加）
        protected override void OnInitSkillParam()
        {
            base.OnInitSkillParam();
            XmdsSkillData skillPram = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            InitData(skillPram, out buff_value, XmdsSkillData.XmdsSkillDataKey.SKILLATTR13);
            InitData(skillPram, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.SKILLATTR11);
            InitData(skillPram, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.SKILLATTR1);
            
        }


    }
}
