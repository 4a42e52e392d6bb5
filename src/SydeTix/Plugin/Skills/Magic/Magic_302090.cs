/*
 * Puts a non-harmful Xmds_Fridge buff on the struck unit. The skill's first action is stretched to
 * the same lifetime, so the buff and the action run for as long as each other. OnInit registers
 * the buff template and two unit hooks. One hook resizes that action when the skill launches. The
 * other hook removes the buff from the caster when this skill's state skill ends. Damage formulas
 * are switched off, so each hit only refreshes the lifetime and applies the buff.
 */
using CommonLang;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using SydeTix.Plugin.Buffs;
using static CommonAI.Zone.Instance.InstanceUnit;
using CommonAI.Zone;
using CommonAI;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using SydeTix.Plugin.Skills;

namespace SydeTix.Plugin.Skills.Magic
{
    public class Magic_302090 : XmdsSkillBase
    {

        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = this.GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            BuffTemplate registBuff = param.Attacker.GetRegistBuff(Buff_ID);
            // The lifetime is recomputed at the current level on every hit, overriding the value
            // set in OnInit.
            registBuff.LifeTimeMS = this.GetTargetFormulaValue(param.GameSkill.SkillLevel, BUff_LifeTime);
            registBuff.IsHarmful = false;
            param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            XmdsBuffPack xmdsBuffPack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            Xmds_Fridge xmds_Fridge = (Xmds_Fridge)xmdsBuffPack.GetXmdsBuff(XmdsBuffAbility.XMDS_BA_Fridge);
            BuffTemplate mBuffTemplate = xmdsBuffPack.mBuffTemplate;
            // The initial lifetime uses the skill level seen at init.
            mBuffTemplate.LifeTimeMS = this.GetTargetFormulaValue(info.SkillLevel, BUff_LifeTime);
            mBuffTemplate.IsHarmful = false;
            xmdsBuffPack.BindTemplateAndDispose();
            unit.RegistSendBuff(mBuffTemplate);
            unit.RegistStateSkillEndEvent(new IStateSkillEnd(this.OnStateEndEvent), info, false);
            unit.RegistTryLaunchSkillEvent(new ITryLaunchSkillEvent(this.OnTryLaunchSkillEventHandle), info, false);
        }

        private void OnStateEndEvent(XmdsVirtual owner, StateSkill state, GameSkill gs)
        {
            // Other state skills on the same unit also fire this hook, and the ID check keeps them
            // from removing the buff.
            if (state.SkillData.ID == ID)
            {
                // The buff is removed from the owner of the ending state, the unit the hook was
                // registered on.
                owner.mUnit.removeBuff(Buff_ID, "code");
            }
        }

        private bool OnTryLaunchSkillEventHandle(ref SkillState skill, XmdsVirtual launcher, ref LaunchSkillParam param)
        {
            if (skill.ID == this.SkillID)
            {
                // The skill needs at least one action. Its first action's TotalTimeMS is set to
                // the lifetime at the launcher's current level, so a 3000 ms lifetime gives a 3000
                // ms action.
                UnitActionData unitActionData = skill.Data.ActionQueue[0];
                unitActionData.TotalTimeMS = this.GetTargetFormulaValue(launcher.SkillHelper.GetGameSkill(this.SkillID).SkillLevel, BUff_LifeTime);
            }
            // The hook returns true for every skill, so it never blocks a launch and only adjusts
            // this skill's timing.
            return true;
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        protected override void OnRegistEvent()
        {
            base.RegistEvent(XmdsSkillBase.EventType.UseFormluaType, new XmdsSkillBase.ScriptHandler(this.OnUseDamageFormulaEvent));
            base.OnRegistEvent();
        }

        private void OnUseDamageFormulaEvent(BattleParams param)
        {
            param.UseFormulaType = BattleParams.FormulaType.None;
        }

        protected override void OnInitSkillParam()
        {
            // There is no base call, and AtkType_1 is replaced by the row's attack type.
            XmdsSkillData xmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = xmdsSkillData.GetAtkType();
            base.InitData(xmdsSkillData, out BUff_LifeTime, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_BUFF_LIFT_TIME_BASIC);
            base.InitData(xmdsSkillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XMDS_SD_K_THREAT_VALUE);
        }


        public static int ID = 302090;

        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Magic;

        public static int Buff_ID = 302090;

        public static XmdsSkillValue BUff_LifeTime;

        public static XmdsSkillValue ThreatValue;
    }
}
