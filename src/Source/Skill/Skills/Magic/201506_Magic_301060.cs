/*
 * Adds to Magic_300060 a self heal over time, granted when the caster finishes launching this
 * skill, plus a talent-level threat value. OnInit registers heal buff 301060 on the caster, marked
 * non-harmful, and subscribes OnLaunchSkillOver. That callback turns a percentage of the caster's
 * max HP into a per-second heal and applies the buff to the caster itself. The static tuning
 * fields are filled by OnInitSkillParam and shared by every instance.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using XmdsCommonServer.XLS.Data;
using static CommonAI.Zone.Instance.InstanceUnit;
using SydeTix.Plugin.Buffs;


namespace SydeTix.Plugin.Skills.Magic
{
    public class Magic_301060 : Magic_300060
    {
        public static int ID = 301060;

        public static int Buff_1 = 301060;

        /// <summary>
        /// BUFF1返回回血值
        /// </summary>
        public static XmdsSkillValue Buff_1_Value;
        /// <summary>
        /// BUFF1持续时间
        /// </summary>
        public static XmdsSkillValue Buff_1_LifeTime;

        public static XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            XmdsBuffPack Pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_1);
            XmdsBuff_AddHP buff = Pack.GetXmdsBuff(XmdsBuffAbility.Skill) as XmdsBuff_AddHP;
            //Buff初始化参数
            CommonAI.Zone.BuffTemplate temp = Pack.mBuffTemplate;
            temp.IsHarmful = false;
            Pack.BindTemplateAndDispose();
            unit.RegistSendBuff(temp);
            //注册技能施放回调函数
            unit.RegistLaunchSkillOver(OnLaunchSkillOver, info, false);
        }

        /// <summary>
        /// 注册技能结束回调
        /// </summary>
        int OnLaunchSkillOver(int costEnergy, XmdsVirtual attacker, SkillState state)
        {
            // Launches of other skills pass through untouched, and the energy cost is returned
            // unchanged in both cases.
            if (state.Data.ID == this.SkillID)
            {
                // The level comes from the caster's own copy of this skill, since the callback
                // receives no BattleParams.
                int skillLv = attacker.SkillHelper.GetGameSkill(this.SkillID).TalentSkillLevel;
                XmdsBuff_AddHP buff = attacker.GetRegisBuffVirtual(Buff_1, 0) as XmdsBuff_AddHP;
                buff.ForSender = true;
                int baseDamage = GetTargetFormulaValue(skillLv, Buff_1_Value);
                // Converts the table value, read as a share of PERER, into an absolute amount of
                // the caster's max HP, e.g. a value one tenth of PERER with 20000 max HP gives
                // 2000.
                baseDamage = (int)((float)baseDamage / XmdsDamageCalculator.PERER * attacker.MirrorProp.MaxHP);
                // Spreads the total over whole seconds of the lifetime, which integer division
                // rounds down: 4500 ms counts as 4, so 2000 becomes 500 per second.
                buff.ChangeValue = (int)((float)(baseDamage * 1.0f / (GetTargetFormulaValue(skillLv, Buff_1_LifeTime) / 1000)));

                BuffTemplate buff1Temp = attacker.GetRegistBuff(Buff_1);
                //持续时间
                buff1Temp.LifeTimeMS = GetTargetFormulaValue(skillLv, Buff_1_LifeTime);

                // The caster is both target and source, matching the ForSender flag set above.
                attacker.mUnit.AddBuff(Buff_1, attacker.mUnit);

            }
            return costEnergy;
        }
        protected override void OnInitSkillParam()
        {
            XmdsSkillData Data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            //初始化属性附加百分比数据
            InitData(Data, out Buff_1_Value, XmdsSkillData.XmdsSkillDataKey.ADDSUCCESSRATE);
            //属性持续时间
            InitData(Data, out Buff_1_LifeTime, XmdsSkillData.XmdsSkillDataKey.PVPLIFETIME);
            //仇恨值
            InitData(Data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.DAMAGECOEFFICIENT);
        }
    }
}
