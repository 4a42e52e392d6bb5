/*
 * Implements a curse skill that applies no damage formula. With a level-dependent chance it puts a
 * harmful buff on the hit unit for a level-dependent duration. OnInit registers the buff template
 * on the caster, and OnSkillLogicEvent rolls the chance and sets the template lifetime before
 * adding the buff. No attack-type handler is overridden here, though AtkType_1 is still loaded
 * from the row.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.XLS.Data;
using SydeTix.Plugin.Buffs;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;

namespace SydeTix.Plugin.Skills.Priest
{
    /// <summary>
    /// 诅咒术
    /// </summary>
    public class Priest_501020 : XmdsSkillBase
    {
        public static int ID = 501020;//技能的定义ID

        #region 技能用到的数值由XLS读出来的数值

        public static XmdsSkillValue BuffLifeTime;
        public static XmdsSkillValue ThreatValue;
        /// <summary>
        /// Chance percentage, read from skillParam_2, for the curse to land on a hit.
        /// </summary>
        public static XmdsSkillValue Buff_Rate;
    

        #endregion

        #region 技能用的到的其他参数
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Magic;
        public static int Buff_1 = 501020;
        #endregion


        #region Override

        //技能编号
        public override int SkillID
        {
            get { return ID; }
        }

        //技能仇恨值
        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // Clearing the formula type means the hit applies no damage or heal formula of its
            // own.
            param.UseFormulaType = BattleParams.FormulaType.None;
            // There is no damage stage check, so every hit event rolls the Buff_Rate percentage.
            if (param.Attacker.RandomPercent((int)GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate)))
            {
                BuffTemplate buffT = param.Attacker.GetRegistBuff(Buff_1);
                // Set on the registered template just before AddBuff, so each successful roll uses
                // the caster's current skill level for the duration.
                buffT.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);
                param.Hitter.mUnit.AddBuff(Buff_1, param.Attacker.mUnit);
            }
            

        }
        #endregion

        //技能初始化
        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            XmdsBuffPack pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_1);
            BuffTemplate buff = pack.mBuffTemplate;
            // Marked harmful before it is bound and registered on the caster under Buff_1, the ID
            // that OnSkillLogicEvent later looks up.
            buff.IsHarmful = true;
            pack.BindTemplateAndDispose();
            unit.RegistSendBuff(buff);
        }

        #region normal  Method

        //处理从XLS来得参数
        protected override void OnInitSkillParam()
        {
            XmdsSkillData xmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = xmdsSkillData.GetAtkType();
            InitData(xmdsSkillData, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.buffLifeTime_1);
            InitData(xmdsSkillData, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.skillParam_2);
            InitData(xmdsSkillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.threatValue);
        }
        #endregion

    }
}
