/*
 * Extends Magic_300050 so that finishing the launch of this skill gives the caster a flat fury
 * buff, which is removed when the matching state skill ends. OnInit prepares buff 301040 as a flat
 * BSP_FURY change, registers it, and hooks the caster's launch-over and state-end events. The
 * launch hook sets the buff's value and lifetime at the talent level before adding it to the
 * caster. The hit bonus, attack type and damage percentage come from the base class.
 */
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommon.Plugin;
using SydeTix.Plugin.Skills;
using SydeTix.Plugin.Buffs;
using XmdsCommonServer.XLS.Data;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using XmdsCommonServer.Plugin.XmdsSkillTemplate;
using XmdsCommonServer;
using XmdsCommonServer.XLS;
using XmdsCommonServer.Plugin;


namespace SydeTix.Plugin.Skills.Magic
{
    public class Magic_301050:Magic_300050
    {

        public new static int ID = 301050;

        /// <summary>
        /// Sword_102010 uses the same buff id but sets it up as a percentage change.
        /// </summary>
        public static int Buff_1 = 301040;
        
        public static XmdsSkillValue ThreatValue;
        
        public static XmdsSkillValue BuffValue;
        public static XmdsSkillValue BuffLifeTime;
        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        protected override void OnRegistEvent()
        {
            base.OnRegistEvent();
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }

        protected override void OnInit(GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref SkillTemplate template)
        {
            var mBuffPack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_1);
            var buff = (XmdsBuff_PropChange)mBuffPack.GetXmdsBuff(XmdsBuffAbility.BSP_FURY);

            // The fury change is a flat amount, with its change type fixed once here.
            buff.IsPercent = false;
            buff.CurentChangeType = (int)EnumAbility.BSP_FURY;

            var mTemplate = mBuffPack.mBuffTemplate;

            mTemplate.IsHarmful = false;
            mBuffPack.BindTemplateAndDispose();

            unit.RegistSendBuff(mTemplate);

            unit.RegistLaunchSkillOver(new ILaunchSkillOver(OnLaunchSkillOver), info, false);
            unit.RegistStateSkillEndEvent(new IStateSkillEnd(OnStateEndEvent), info, false);
        }

        private int OnLaunchSkillOver(int costEnergy, XmdsCommonServer.Plugin.XmdsVirtual attacker, InstanceUnit.SkillState state)
        {
            // state 添加buff
            if (state.Data.ID == this.SkillID)
            {
                int skillLevel = attacker.SkillHelper.GetGameSkill(this.SkillID).TalentSkillLevel;
                var buffsp = (XmdsBuff_PropChange)attacker.GetRegisBuffVirtual(Buff_1);
                buffsp.CurrentValue = GetTargetFormulaValue(skillLevel, BuffValue);
                var bufftempl = attacker.GetRegistBuff(Buff_1);
                bufftempl.LifeTimeMS = GetTargetFormulaValue(skillLevel, BuffLifeTime);
                // The caster is both target and source of the buff.
                attacker.mUnit.AddBuff(Buff_1, attacker.mUnit);
            }
            // The energy cost is returned unchanged, so this hook never alters what the launch
            // costs.
            return costEnergy;
        }

        private void OnStateEndEvent(XmdsCommonServer.Plugin.XmdsVirtual owner, InstanceUnit.StateSkill state, GameSkill gs) 
        {
            // state 取消时 移除buff
            if (state.SkillData.ID == ID)
            {
                // When this skill's state ends, the fury buff is removed even if its lifetime has
                // not run out.
                owner.mUnit.removeBuff(Buff_1, "code");
            }
        }

        protected override void OnInitSkillParam()
        {
            base.OnInitSkillParam();
            XmdsSkillData mXmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            // BuffValue and BuffLifeTime come from this skill's data. The base call has already
            // filled Magic_300050's damage and threat fields.
            InitData(mXmdsSkillData, out BuffValue, XmdsSkillData.XmdsSkillDataKey.SkillExclusive);
            InitData(mXmdsSkillData, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.SkillMaxEnergyRateModify); //持续时间
            InitData(mXmdsSkillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }
}
