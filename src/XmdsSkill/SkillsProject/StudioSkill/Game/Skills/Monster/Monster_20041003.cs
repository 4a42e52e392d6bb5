/*
 * Defines a monster skill that deals no formula damage and only tries to stun the hit unit.
 * OnInitSkillParam loads the chance, the stun lifetime and the threat from the skill table, and
 * OnInit registers buff 1080 on the caster as harmful. OnSkillLogicEvent switches the damage
 * formula off, rolls Buff_Rate for the current level, sets the lifetime and adds the stun to the
 * target. Threat is still computed per level even though no damage is dealt.
 */
using CommonAI.Zone;



using XmdsCommonServer.XLS.Data;

namespace SydeTix.Plugin.Skills.Monster
{
    /// <summary>
    /// 食人树霍齿张口技
    /// </summary>
    public class Monster_20041003 : XmdsSkillBase
    {
        #region 参数(Para)
        /// <summary>
        /// 技能ID
        /// </summary>
        public static int ID = 20041003;

        /// <summary>
        /// 触发概率
        /// </summary>
        public static XmdsSkillValue Buff_Rate;

        /// <summary>
        /// 眩晕持续时间
        /// </summary>
        public static XmdsSkillValue BuffLifeTime;

        /// <summary>
        /// 仇恨值
        /// </summary>
        public static XmdsSkillValue ThreatValue;

        /// <summary>
        /// buff的ID；即需要被添加的buff的ID；在技能逻辑中用到，请不要使用 static int Buff_ID = 0; 申明，必须使用 public static int Buff_ID = 0; 的形式。
        /// </summary>
        public static int Buff_ID = 1080;

        #endregion

        #region 实现方法(Function)
        #region 技能ID

        /// <summary>
        /// 技能ID
        /// </summary>
        public override int SkillID
        {
            get
            {
                return ID;
            }
        }

        #endregion

        /// <summary>
        /// 处理仇恨值
        /// </summary>
        protected override void OnThreatValueEvent(BattleParams param)
        {
            // The only pipeline value this skill supplies. No damage percent, modifier or attack
            // type is set.
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        #region 技能逻辑
        /// <summary>
        /// 触发逻辑
        /// </summary>
        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // This is set before the chance roll, so no formula damage is dealt whether the stun
            // lands or not.
            param.UseFormulaType = BattleParams.FormulaType.None;
            //随机添加眩晕buff
            if (!(param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate))))
                return;

            // A direct cast, unlike the as conversions in the other skills, so it throws if buff
            // 1080 is registered as some other type.
            SydeTix.Plugin.Buffs.XmdsBuff_Stun stunBuff = (SydeTix.Plugin.Buffs.XmdsBuff_Stun)param.Attacker.GetRegisBuffVirtual(Buff_ID, 0);

            // Looked up by the Buff_ID that OnInit registered on the caster.
            CommonAI.Zone.BuffTemplate bufTemplate = param.Attacker.GetRegistBuff(Buff_ID);
            // Stun length in ms for this level. A table value of 2000 stuns for two seconds.
            bufTemplate.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);
            //让目标添加buff
            param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
        }
        #endregion
        #region 技能宏观逻辑

        /// <summary>
        /// 初始化buff
        /// </summary>
        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            //更改 XmdsBuff_Stun 属性并注册该 buff
            SydeTix.Plugin.Buffs.XmdsBuffPack bPack1 = SydeTix.Plugin.Buffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            // The template is taken from the pack before BindTemplateAndDispose and used after it.
            BuffTemplate bTemplate1 = bPack1.mBuffTemplate;
            // Marks the stun as harmful before binding.
            bTemplate1.IsHarmful = true;
            bPack1.BindTemplateAndDispose();
            // Registers buff 1080 on the caster under Buff_ID.
            unit.RegistSendBuff(bTemplate1);
        }
        #endregion

        /// <summary>
        /// 初始化技能参数
        /// </summary>
        protected override void OnInitSkillParam()
        {
            // No DP, DM or attack-type keys are read here; the skill has no handlers that need
            // them.
            XmdsSkillData skillData = XmdsCommonServer.Plugin.XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            // B_DM_5 gives the stun lifetime in ms and B_DM_1 the trigger chance.
            InitData(skillData, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.B_DM_5);
            InitData(skillData, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.B_DM_1);
            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.THreatValue);
        }
        #endregion
    }
}
