/*
 * Extends Assassin_200010 with a talent-level chance, checked on each skill logic event, of
 * calling addLianJiDian. At init it only marks the inherited Buff_1 template as non-harmful and
 * registers it with the unit, without calling the base OnInit.
 */
using SydeTix.Plugin.Skills;
using XmdsCommonServer.Plugin;
using XmdsCommon.Plugin;
using XmdsCommonServer.XLS.Data;
using CommonAI.Zone.Instance;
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
    public class Assassin_202010 : Assassin_200010
    {
        public static int ID = 202010;

        /// <summary>
        /// 触发伤害增加+有机率触发CD重置buff的概率
        /// </summary>
        public static XmdsSkillValue Buff_Rate;

        /// <summary>
        /// 仇恨值计算参数
        /// </summary>
        public static XmdsSkillValue ThreatValue;
        
        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            // 仇恨计算
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // The roll uses Buff_Rate at the talent level. A failed roll does nothing, and the
            // base OnSkillLogicEvent is not called in either case.
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff_Rate)))
            {
                addLianJiDian(param);
            }
        }
        
        protected override void OnInitSkillParam()
        {
            base.OnInitSkillParam();

            XmdsSkillData skillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            
            // The XSDK_Duration_1 column holds the proc chance, not a duration.
            InitData(skillData, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.XSDK_Duration_1);

            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XSDK_FormulaValueA);
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            // Buff_1 is the inherited buff ID. Because base.OnInit is not called, this
            // registration is the only setup done at init.
            XmdsBuffPack pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_1);

            BuffTemplate tmp = pack.mBuffTemplate;

            tmp.IsHarmful = false;

            pack.BindTemplateAndDispose();

            unit.RegistSendBuff(tmp);
        }
    }
}
