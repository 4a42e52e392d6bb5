/*
 * Gives a monster a timed self-buff that raises skill damage and skill damage resistance by
 * percentages. OnInitSkillParam loads the two buff values, the lifetime and the threat for ID into
 * static fields. OnInit registers buff Buff_ID on the unit as non-harmful. Each cast then writes
 * the current level's values into the buff's two abilities and its lifetime, and adds the buff to
 * the caster. The fields are static, so every instance shares one set of values, and they stay
 * null until OnInitSkillParam runs.
 */
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.XLS.Data;
using static XmdsCommonServer.Plugin.XmdsVirtual;
using SydeTix.Plugin.Buffs;

namespace SydeTix.Plugin.Skills.Monster
{
    public class Monster_10340512 : XmdsSkillBase
    {
        #region 属性

        /// <summary>
        /// 技能ID
        /// </summary>
        public static int ID = 10340512;

        /// <summary>
        /// 技能Buff相关
        /// </summary>
        public static int Buff_ID = 10340502;

        public static XmdsSkillValue Buff1_Value;

        public static XmdsSkillValue Buff2_Value;

        /// <summary>
        /// Loaded from the BUFF_1 key, not a value key, and used as the buff's lifetime in
        /// milliseconds.
        /// </summary>
        public static XmdsSkillValue BuffLifeTime;

        /// <summary>
        /// 仇恨值 
        /// </summary>
        public static XmdsSkillValue ThreatValue;

        #endregion 属性

        #region 技能接口

        /// <summary>
        /// [技能]属性
        /// </summary>
        public override int SkillID
        {
            get { return ID; }
        }


        /// <summary>
        /// [技能]仇恨
        /// </summary>
        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }


        protected override void OnInit(GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            // The template is flagged before the pack is bound and registered, and only vt is used
            // after BindTemplateAndDispose, so the flag goes with the registration.
            XmdsBuffPack mw_buff = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            CommonAI.Zone.BuffTemplate vt = mw_buff.mBuffTemplate;
            vt.IsHarmful = false;
            mw_buff.BindTemplateAndDispose();
            unit.RegistSendBuff(vt);
        }

        /// <summary>
        /// [技能]逻辑
        /// </summary>
        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // FormulaType.None is chosen and this class sets no damage numbers, so the cast's
            // effect comes only from the buff added at the end.
            param.UseFormulaType = BattleParams.FormulaType.None;

            //第一个BUFF 技能伤害百分比提升
            XmdsBuff_PropChange buff_1 = param.Attacker.GetRegisBuffVirtual(Buff_ID, 0) as XmdsBuff_PropChange;
            // Abilities are fetched by position, so index 0 must be an XmdsBuff_PropChange;
            // otherwise the as-cast gives null and this write throws.
            buff_1.CurentChangeType = (int)PropNameDefine.DAMAGE_SKILL;
            buff_1.CurrentValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff1_Value);
            buff_1.IsPercent = true;

            //第二个BUFF 技能伤害抗性百分比提升
            XmdsBuff_PropChange buff_2 = param.Attacker.GetRegisBuffVirtual(Buff_ID, 1) as XmdsBuff_PropChange;
            buff_2.CurentChangeType = (int)PropNameDefine.DAMAGE_SKILL_RESIST;
            buff_2.CurrentValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff2_Value);
            buff_2.IsPercent = true;

            //改变BUFF的持续时间
            CommonAI.Zone.BuffTemplate ct = param.Attacker.GetRegistBuff(Buff_ID);

            ct = param.Attacker.GetRegistBuff(Buff_ID);

            // The lifetime sits on the template registered for the attacker, so each cast
            // overwrites it with the current level's value, and it must be set before AddBuff
            // below.
            ct.LifeTimeMS = this.GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);

            // The source and the target are the caster's own unit, so the buff lands on the
            // monster that cast the skill.
            param.Attacker.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
        }


        protected override void OnInitSkillParam()
        {
            XmdsSkillData sdata = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            //初始化buff持续时间
            InitData(sdata, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.BUFF_1);
            //第一个buff加成
            InitData(sdata, out Buff1_Value, XmdsSkillData.XmdsSkillDataKey.BUFF_1_VALUE);
            //第二个buff加成
            InitData(sdata, out Buff2_Value, XmdsSkillData.XmdsSkillDataKey.BUFF_2_VALUE);

            //初始化仇恨
            InitData(sdata, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.THREAT);
        }

        #endregion 技能接口
    }
}
