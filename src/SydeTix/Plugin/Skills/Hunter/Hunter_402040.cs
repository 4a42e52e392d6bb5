/*
 * Extends Hunter_400040 with an attack-speed self-buff. OnInit registers a launch-over callback
 * and a non-harmful buff 402040, whose lifetime is fixed from the talent level at init. When the
 * callback sees this skill's ID, it sets the buff to a percent attack-speed change from data and
 * applies it to the caster. Attack type comes from the base static, and threat and buff values
 * come from this skill's row at TalentSkillLevel.
 */
using CommonAI.Zone;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;
using XmdsCommon.Plugin;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using CommonAI.Zone.Instance;
using XmdsBuffs = SydeTix.Plugin.Buffs;


namespace SydeTix.Plugin.Skills.Hunter
{
    public class Hunter_402040 : Hunter_400040
    {
        public static int ID = 402040;

        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        /// <summary>
        /// 조준 적용 버프
        /// </summary>
        public static int Buff_ID = 402040;
        /// <summary>
        /// 이동속도 증가율
        /// </summary>
        public static XmdsSkillValue Buff_Value;
        /// <summary>
        /// 버프 시간
        /// </summary>
        public static XmdsSkillValue BuffLifeTime;
        /// <summary>
        /// 어그로
        /// </summary>
        public static XmdsSkillValue ThreatValue;

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            // This reads the base class's static, which the base OnInitSkillParam call fills from
            // 400040's data, not from this skill's row.
            param.AttackType = Hunter_400040.AtkType_1;
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            unit.RegistLaunchSkillOver(OnLaunchSkillOver, info, false);

            XmdsBuffs.XmdsBuffPack buff = XmdsBuffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            XmdsBuffs.XmdsBuff_PropChange b = (XmdsBuffs.XmdsBuff_PropChange)(buff.GetXmdsBuff(XmdsBuffAbility.AttackSpeed));
            BuffTemplate buffTemp = buff.mBuffTemplate;
            // The lifetime is computed once from the talent level when OnInit runs.
            buffTemp.LifeTimeMS = GetTargetFormulaValue(info.TalentSkillLevel, BuffLifeTime);
            buffTemp.IsHarmful = false;

            buff.BindTemplateAndDispose();
            unit.RegistSendBuff(buffTemp);
        }
        protected virtual int OnLaunchSkillOver(int costEnergy, XmdsVirtual attacker, InstanceUnit.SkillState state)
        {
            // Only launches whose skill data ID equals this skill's ID set and apply the buff.
            if (state.Data.ID == this.SkillID)
            {
                //没有重叠概念
                XmdsBuffs.XmdsBuff_PropChange buff = (XmdsBuffs.XmdsBuff_PropChange)attacker.GetRegisBuffVirtual(Buff_ID, 0);
                // The change type, percent flag and value are rewritten on every launch, so a
                // recast replaces the stored value rather than adding to it.
                buff.CurentChangeType = XmdsBuffs.XmdsBuffChangeType.AttackSpeed;
                buff.IsPercent = true;
                buff.CurrentValue = GetTargetFormulaValue(attacker.SkillHelper.GetGameSkill(this.SkillID).TalentSkillLevel, Buff_Value);
                attacker.mUnit.AddBuff(Buff_ID, attacker.mUnit);
            }
            // costEnergy passes through unchanged.
            return costEnergy;
        }

        protected override void OnInitSkillParam()
        {
            // The base call loads 400040's values first, then this skill's own row fills the
            // hiding fields in this class.
            base.OnInitSkillParam();
            XmdsSkillData sd = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            InitData(sd, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.XmdsParameterKey_11);
            InitData(sd, out Buff_Value, XmdsSkillData.XmdsSkillDataKey.XmdsParameterKey_13);
            InitData(sd, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XmdsParameterKey_1);
        }
    }
}
