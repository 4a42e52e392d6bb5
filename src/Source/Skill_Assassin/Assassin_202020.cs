/*
 * A standalone skill that, when its own launch ends, gives the caster a buff cutting skill total
 * time by a percent and raising a prop of change type 4 by a percent. The buff's lifetime is fixed
 * at init from the skill level, while the two amounts are recomputed on every cast. All values
 * come from the skill's data row, which OnInitSkillParam loads into static fields shared by every
 * instance.
 */
using SydeTix.Plugin.Skills;
using CommonAI.Zone.Instance;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.XLS.Data;
using XmdsCommon.Plugin;
using CommonAI.Zone.Formula;
using CommonAI.Zone;
using SydeTix.Plugin.Buffs;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using XmdsCommonServer;

namespace SydeTix.Plugin.Skills.Assassin
{
    /// <summary>
    /// 有声技能强化 2级
    /// </summary>
    public class Assassin_202020 : XmdsSkillBase
    {
        public static int ID = 202020;

        public static int Buff_ID = 202020;

        /// <summary>
        /// buff持续时间
        /// </summary>
        public static XmdsSkillValue BuffLifeTime;

        /// <summary>
        /// Cd增加的百分比
        /// </summary>
        public static XmdsSkillValue CDChange;

        /// <summary>
        /// 攻击力提升的百分比
        /// </summary>
        public static XmdsSkillValue AtkUp;

        /// <summary>
        /// 仇恨值计算参数
        /// </summary>
        public static XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get { return ID; }
        }

        /// <summary>
        /// Defaults to physical and is overwritten from skill data in OnInitSkillParam.
        /// </summary>
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.AT_Physical;

        protected override void OnThreatValueEvent(BattleParams param)
        {
            // 仇恨计算
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            unit.RegistLaunchSkillOver(OnLaunchSkillOver, info, false);

            XmdsBuffPack pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);

            BuffTemplate tmp = pack.mBuffTemplate;
            // The lifetime is taken once, from the level at init, and is not refreshed per cast
            // the way the amounts are.
            tmp.LifeTimeMS = GetTargetFormulaValue(info.SkillLevel, BuffLifeTime);
            tmp.IsHarmful = false;

            pack.BindTemplateAndDispose();

            unit.RegistSendBuff(tmp);
        }

        protected virtual int OnLaunchSkillOver(int costEnergy, XmdsVirtual attacker, InstanceUnit.SkillState state)
        {
            if (state.Data.ID == SkillID)
            {
                // The registered buff is looked up by SkillID rather than Buff_ID; this works
                // because both are 202020, but a subclass overriding SkillID would change the
                // lookup.
                XmdsBuff_ChangeSkillTotalTime buff1 = (XmdsBuff_ChangeSkillTotalTime)attacker.GetRegisBuffVirtual(SkillID, 0);
                // CDChange is negated and treated as a percent; a formula value of 20 gives
                // ChangeTime -20.
                buff1.ChangeTime = -GetTargetFormulaValue(attacker.SkillHelper.GetGameSkill(SkillID).SkillLevel, CDChange);
                buff1.IsPercent = true;

                XmdsBuff_PropChange buff2 = (XmdsBuff_PropChange)attacker.GetRegisBuffVirtual(SkillID, 1);
                // Change type 4 is raised by AtkUp as a percent, also taken at the skill level.
                buff2.CurentChangeType = 4;
                buff2.CurrentValue = GetTargetFormulaValue(attacker.SkillHelper.GetGameSkill(SkillID).SkillLevel, AtkUp);
                buff2.IsPercent = true;

                // The buff goes on the caster itself, after both amounts are set.
                attacker.mUnit.AddBuff(Buff_ID, attacker.mUnit);
            }

            return costEnergy;
        }
        
        protected override void OnInitSkillParam()
        {
            XmdsSkillData skillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            AtkType_1 = skillData.GetAtkType();

            InitData(skillData, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.XSDK_DurationAdd);

            InitData(skillData, out CDChange, XmdsSkillData.XmdsSkillDataKey.XSDK_AddCdPercent);

            // The XSDK_Duration_1 column holds the attack boost, not a duration.
            InitData(skillData, out AtkUp, XmdsSkillData.XmdsSkillDataKey.XSDK_Duration_1);

            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XSDK_FormulaValueA);
        }
    }
}
