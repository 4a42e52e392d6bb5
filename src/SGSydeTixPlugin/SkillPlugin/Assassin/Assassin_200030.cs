/*
 * Builds a physical skill whose damage percent, flat damage bonus, attack type and threat are read
 * per skill level from values loaded out of the skill data for ID. After the damage steps,
 * OnSkillLogicEvent rolls a chance and on success puts one or more copies of buff 200010 on the
 * attacker. OnInitSkillParam fills the static values and OnInit registers that buff on the unit,
 * so both must run before addLianJiDian can find the buff template. All values are static, so they
 * are shared by every instance and by subclasses such as Assassin_201030.
 */
using XmdsCommon.Plugin;
using SydeTix.Plugin.Buffs;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.XLS.Data;
namespace SydeTix.Plugin.Skills.Assassin
{
    /// <summary>
    /// 刺客之王予空1阶技能类
    /// </summary>
    public class Assassin_200030 : XmdsSkillBase
    {
        /// <summary>
        /// 0级伤害系数
        /// </summary>
        public static XmdsSkillValue DP_1;
        /// <summary>
        /// 伤害系数增量
        /// </summary>
        public static XmdsSkillValue DP_up;
        /// <summary>
        /// 伤害附加
        /// </summary>
        public static XmdsSkillValue DM_1;
        /// <summary>
        /// buff触发几率
        /// </summary>
        public static XmdsSkillValue Buff_Rate;

        /// <summary>
        /// Buff lifetime in milliseconds, loaded from Effect_Value_First and written into the
        /// registered buff template on each grant.
        /// </summary>
        public static XmdsSkillValue BuffLifeTime;
        /// <summary>
        /// buff生成量
        /// </summary>
        public static XmdsSkillValue BuffCreateNum;

        /// <summary>
        /// Used both as the skill ID and as the key for this skill's data lookup; subclasses
        /// declare their own ID and override SkillID.
        /// </summary>
        public static int ID = 200030;
        /// <summary>
        /// Defaults to physical and is replaced by the data table's attack type in
        /// OnInitSkillParam.
        /// </summary>
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Phy;

        public static XmdsSkillValue ThreatValue;
        /// <summary>
        /// Buff granted by this skill; Assassin_201020 reads the stack level of the same ID as its
        /// TargetBuffID.
        /// </summary>
        public static int Buff_1 = 200010;
        public override int SkillID
        {
            get
            {
                return Assassin_200030.ID;
            }
        }
       
        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // Combines the base coefficient DP_1 with the per-level increment DP_up at the current
            // skill level.
            int result = CalDamagePer(Assassin_200030.DP_1, Assassin_200030.DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = result;
        }
        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int num = 0;
            num = GetTargetFormulaValue(param.GameSkill.SkillLevel, Assassin_200030.DM_1);
            param.SkillDamageModify = num;
        }
        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = Assassin_200030.AtkType_1;
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, Assassin_200030.ThreatValue);
        }
        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // The chance is the Buff_Rate value at the current level; the buff is granted only
            // when the roll succeeds.
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, Assassin_200030.Buff_Rate)))
            {
                addLianJiDian(param);
            }
        }
        protected void addLianJiDian(BattleParams param)
        {
            // Gets the template registered in OnInit; writing its lifetime affects every later
            // copy this unit adds.
            CommonAI.Zone.BuffTemplate buffTemplate = param.Attacker.GetRegistBuff(Assassin_200030.Buff_1);
            buffTemplate.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, Assassin_200030.BuffLifeTime);
            int num = GetTargetFormulaValue(param.GameSkill.SkillLevel, Assassin_200030.BuffCreateNum);
            // BuffCreateNum copies are added in turn, so a value of 3 calls AddBuff three times
            // and a value of 0 adds none.
            for (int i = 0; i < num; i++)
            {
                param.Attacker.mUnit.AddBuff(Assassin_200030.Buff_1, param.Attacker.mUnit);
            }

        }
        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            // Takes a buff pack from the factory, marks its template as not harmful, binds it,
            // then registers it as a buff this unit can send.
            XmdsBuffPack buffPack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Assassin_200030.Buff_1);
            CommonAI.Zone.BuffTemplate buffTem = buffPack.mBuffTemplate;
            buffTem.IsHarmful = false;
            buffPack.BindTemplateAndDispose();
            unit.RegistSendBuff(buffTem);

            // The base initialisation runs after the buff is registered.
            base.OnInit(info, unit, ref template);
        }
        protected override void OnInitSkillParam()
        {
            XmdsSkillData xmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(Assassin_200030.ID);
            Assassin_200030.AtkType_1 = xmdsSkillData.GetAtkType();
            // Each value comes from its own data key: DP_1, DP_up and DM_1 feed the damage steps,
            // Param2 gives the copy count, Effect_Value_First the lifetime and Probability the
            // trigger chance.
            base.InitData(xmdsSkillData, out Assassin_200030.DP_1, XmdsSkillData.XmdsSkillDataKey.Skill_DP_Value_First);
            base.InitData(xmdsSkillData, out Assassin_200030.DP_up, XmdsSkillData.XmdsSkillDataKey.DP_Per_Continuous);
            base.InitData(xmdsSkillData, out Assassin_200030.DM_1, XmdsSkillData.XmdsSkillDataKey.Skill_DM_Mod_First);
            base.InitData(xmdsSkillData, out Assassin_200030.BuffCreateNum, XmdsSkillData.XmdsSkillDataKey.Param2);
            base.InitData(xmdsSkillData, out Assassin_200030.BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.Effect_Value_First);
            base.InitData(xmdsSkillData, out Assassin_200030.Buff_Rate, XmdsSkillData.XmdsSkillDataKey.Probability);
            base.InitData(xmdsSkillData, out Assassin_200030.ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }
}
