/*
 * Implements a self-buff sword skill. When cast, it puts a three-part buff on the caster: a damage
 * percent boost, a crit-ignore points boost and a link to the companion skill 100051. OnInit
 * registers the buff template and a try-launch hook on the unit. InitOver then adds 100051 at this
 * skill's level in an inactive state. Sword_100051 removes the buff when its own launch finishes,
 * so the buff ends at the end of its lifetime or with the follow-up cast. Sword_101050 inherits
 * this flow and adds its own buff.
 */
using SydeTix.Plugin.Skills;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using SydeTix.Plugin.Buffs;

using XmdsCommonServer.XLS.Data;

namespace SydeTix.Plugin.Skills.Sword
{
    /// <summary>
    ///乱舞
    /// </summary>
    public class Sword_100050 : XmdsSkillBase
    {
        public static int ID = 100050;
        /// <summary>
        /// Same number as the skill ID. Sword_100051 also reads it to remove the buff.
        /// </summary>
        public static int Buff_ID = 100050;
        public static int ActiveSkillID = 100051;

        public static XmdsSkillValue ThreatValue;

        public static XmdsSkillValue Buff1_Value;
        public static XmdsSkillValue Buff2_Value;
        public static XmdsSkillValue BuffLifeTime;

        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        /// <summary>
        /// 技能逻辑
        /// </summary>
        /// <param name="param"></param>
        protected override void OnSkillLogicEvent(BattleParams param)
        {

            param.UseFormulaType = BattleParams.FormulaType.None;

            // Indexes 0, 1 and 2 address the abilities inside registered buff Buff_ID in order.
            // The casts expect a prop change, a prop change and an active-skill ability at those
            // slots.
            XmdsBuff_PropChange buff1 = (XmdsBuff_PropChange)param.Attacker.GetRegisBuffVirtual(Buff_ID, 0);
            buff1.CurentChangeType = (int)BuffConst.BuffChangeType.mTargetDamagePerAtk;
            buff1.CurrentValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff1_Value);

            XmdsBuff_PropChange buff2 = (XmdsBuff_PropChange)param.Attacker.GetRegisBuffVirtual(Buff_ID, 1);
            buff2.CurentChangeType = (int)BuffConst.BuffChangeType.mTargetCriticalInoreRatePoints;
            buff2.CurrentValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff2_Value);

            XmdsBuff_ActiveSkill buff3 = (XmdsBuff_ActiveSkill)param.Attacker.GetRegisBuffVirtual(Buff_ID,2);
            // FreezeSkillID uses the virtual SkillID, so in Sword_101050 it names 101050 rather
            // than 100050.
            buff3.ActiveSkillID = ActiveSkillID;
            buff3.FreezeSkillID = SkillID;

            BuffTemplate tempBuff = param.Attacker.GetRegistBuff(Buff_ID);
            tempBuff = param.Attacker.GetRegistBuff(Buff_ID);
            // Written onto the registered template before AddBuff on every cast, with the level
            // read from the cast's GameSkill.
            tempBuff.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);
            param.Attacker.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            XmdsBuffPack buffpack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            BuffTemplate tempBuff = buffpack.mBuffTemplate;
            // Marked not harmful before binding and registering, so the template is registered
            // with the beneficial flag.
            tempBuff.IsHarmful = false;
            buffpack.BindTemplateAndDispose();
            unit.RegistSendBuff(tempBuff);
            // The handler checks the skill ID itself, so it acts only on launches of this skill.
            unit.RegistTryLaunchSkillEvent(OnTryLaunchSkillEventHandle, info, false);

        }

        /// <summary>
        /// 初始化锐度1乱舞（单体）
        /// </summary>
        protected override void OnInitSkillParam()
        {
            XmdsSkillData skillPram = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            InitData(skillPram, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.SKILLATTR11);
            InitData(skillPram, out Buff1_Value, XmdsSkillData.XmdsSkillDataKey.SKILLATTR13);
            InitData(skillPram, out Buff2_Value, XmdsSkillData.XmdsSkillDataKey.SKILLATTR15);
            InitData(skillPram, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.SKILLATTR1);
            
        }

        /// <summary>
        /// 尝试施放技能
        /// </summary>
        /// <param name="skill"></param>
        /// <param name="launcher"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        private bool OnTryLaunchSkillEventHandle(ref InstanceUnit.SkillState skill, XmdsVirtual launcher, ref InstanceUnit.LaunchSkillParam param)
        {
            if (skill.ID == SkillID && !skill.IsCD)
            {
                // The active state is switched only when the attempted skill is this one and it is
                // off cooldown. The handler returns true in every case.
                launcher.mUnit.SetSkillActive(SkillID, CommonAI.Zone.Helper.SkillActiveState.ASS_IDLE_shanxing);
            }
            return true;
        }

        public override void InitOver(XmdsVirtual unit)
        {

            base.InitOver(unit);
            GameSkill skill = unit.SkillHelper.GetGameSkill(SkillID);
            // Companion skill 100051 takes this skill's level for both SkillLevel and
            // TalentSkillLevel, so level 3 here gives 3 and 3 there. It is added to the unit and
            // then set inactive.
            GameSkill ac = new GameSkill();
            ac.SkillID = ActiveSkillID;
            ac.SkillLevel = skill.SkillLevel;
            ac.TalentSkillLevel = skill.SkillLevel;
            ac.SkillType = GameSkill.XmdsSkillType.SkillType3;
            unit.SkillHelper.AddActiveSkill(ac);
            unit.mUnit.SetSkillActive(ac.SkillID, false, false);
        }
    }
}
