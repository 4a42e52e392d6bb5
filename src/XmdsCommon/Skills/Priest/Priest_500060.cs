/*
 * Implements a revive. A launch check lets the skill be cast only on a dead player unit. For
 * DamagePerID 2, the skill logic sends that player a rebirth offer naming the caster and the HP
 * and MP to come back with. OnInit registers the launch check, and OnInitSkillParam loads the
 * restore percentage and threat from the skill data table.
 */
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using CommonAI.Zone;
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;


namespace SydeTix.Plugin.Skills.Priest
{
    public class Priest_500060 : XmdsSkillBase
    {
        public static int ID = 500060;
        public static XmdsCommonServer.Plugin.XmdsVirtual.AttackType AtkType_1 = XmdsCommonServer.Plugin.XmdsVirtual.AttackType.Mag;
        
        public static XmdsCommonServer.XLS.Data.XmdsSkillValue addPercent;

        public static XmdsCommonServer.XLS.Data.XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get{ return ID; }
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            param.UseFormulaType = BattleParams.FormulaType.None;

            if (param.AtkProp.DamagePerID == 1)
            {
            }
            else if (param.AtkProp.DamagePerID == 2)//复活技能
            {
                // The dead state is checked again at hit time; a living target gets no offer.
                if (param.Hitter.mUnit.IsDead)
                {
                    float per = GetTargetFormulaValue(param.GameSkill.SkillLevel, addPercent);
                    // Converts the configured value into a fraction. For example, a fraction of
                    // 0.3 against 2000 MaxHP gives HP 600 below.
                    per = per / XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator.XmdsDamageCalculator.PERER;

                    // A NaN fraction is logged with the caster's name and the skill ID, and no
                    // offer is sent.
                    if (float.IsNaN(per))
                    {
                        XmdsVirtual.FormatLog(64, "单位【{0}】技能【{1}】复活参数错误", param.Attacker.mProp.ServerData.BaseInfo.name, SkillID);
                        return;
                    }

                    // The offer is sent to the dead unit rather than reviving it directly, and HP
                    // and MP are truncated to int.
                    ShowRebirthDialogueB2R msg = new ShowRebirthDialogueB2R();
                    msg.DeadUnitUUID = param.Hitter.GetPlayerUUID();
                    msg.SaverUUID = param.Attacker.GetPlayerUUID();
                    msg.SaverName = param.Attacker.mProp.ServerData.BaseInfo.name;
                    msg.HP =(int)( param.Hitter.mUnit.MaxHP * per );
                    msg.MP =(int)( param.Hitter.mUnit.MaxMP * per);

                    param.Hitter.SendSaveMessage(msg);
                }

            }
            
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = data.GetAtkType();
            InitData(data, out addPercent, XmdsSkillData.XmdsSkillDataKey.BuffValue);
            InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }

        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            unit.RegistTryLaunchSkillEvent(OnTryLaunchSkillEventHandle, info, false);
        }

        /// <summary>
        /// Vetoes launches of this skill only; every other skill ID returns true.
        /// </summary>
        private bool OnTryLaunchSkillEventHandle(ref InstanceUnit.SkillState skill, XmdsVirtual launcher, ref InstanceUnit.LaunchSkillParam param)
        {
            if (skill.ID == SkillID)
            {

                // A zero target ID, a missing unit, a living unit or a non-player unit all fall
                // through to false, which blocks the launch.
                if (param.TargetUnitID != 0)
                {
                    InstanceUnit target = launcher.mUnit.Parent.getUnit(param.TargetUnitID);

                   if (target != null && target.IsDead && target is XmdsCommonServer.Plugin.Units.XmdsInstancePlayer)
                    {
                        return true;
                    }

                }                

                return false;
            }
            return true;
        }

    }
}
