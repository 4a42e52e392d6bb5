/*
 * Strengthens the burn buff of Magic_300010 by a talent-level percentage and sets a talent-level
 * threat value. OnInit registers that base skill's burn buff on the caster as harmful. On each
 * skill logic event, the base burn damage and lifetime are read at the skill level and the damage
 * is raised by the talent bonus. The damage is then split into per-second ticks, run through the
 * magic damage calculator against the hitter, and written into the registered buff before it is
 * applied.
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
    public class Magic_302010 : Magic_300010
    {
        public static int ID = 302010;

        //BUFF_1每HIT回MP值
        public static XmdsSkillValue Buff_1_Value;

        public static XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get { return ID; }
        }
        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }
        protected override void OnSkillLogicEvent(BattleParams param)
        {
            SydeTix.Plugin.Buffs.XmdsBuff_Burn mBuff = param.Attacker.GetRegisBuffVirtual(Magic_300010.Buff_1, 0) as SydeTix.Plugin.Buffs.XmdsBuff_Burn;
            int perValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff_1_Value); //技能5的属性增强百分比
            int skillDamage = GetTargetFormulaValue(param.GameSkill.SkillLevel, Magic_300010.BuffDamage);
            int skillLifeTime = GetTargetFormulaValue(param.GameSkill.SkillLevel, Magic_300010.BuffLifeTime);
            // Whole seconds by integer division, e.g. 3500 ms gives 3 ticks.
            int skillTraceCounts = skillLifeTime / 1000;
            // Example: a base of 300, a perValue of half of PERER and 3 ticks give (int)(300 ×
            // 1.5) = 450, then 450 / 3 = 150 per tick.
            mBuff.ChangeValue = (int)(skillDamage * (1.0f + (perValue  * 1.0f / XmdsDamageCalculator.PERER))) / skillTraceCounts;
            // The per-tick amount is adjusted by the magic damage calculation for this attacker
            // and hitter before the buff is added.
            mBuff.ChangeValue = XmdsDamageCalculator.GetDamage(mBuff.ChangeValue, XmdsVirtual.AttackType.Magic, param.Attacker, param.Hitter);
            //重新设置BUFF时间
            BuffTemplate buff1Temp = param.Attacker.GetRegistBuff(Magic_300010.Buff_1);
            // The buff lasts the base skill's full lifetime, matching the tick count used above.
            buff1Temp.LifeTimeMS = skillLifeTime;

            param.Hitter.mUnit.AddBuff(Magic_300010.Buff_1, param.Attacker.mUnit);
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            XmdsBuffPack Pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Magic_300010.Buff_1);
            XmdsBuff_Burn buff = Pack.GetXmdsBuff(XmdsBuffAbility.Burn) as XmdsBuff_Burn;
            //Buff初始化参数
            CommonAI.Zone.BuffTemplate temp = Pack.mBuffTemplate;
            temp.IsHarmful = true;
            Pack.BindTemplateAndDispose();
            unit.RegistSendBuff(temp);
        }

        protected override void OnInitSkillParam()
        {
            base.OnInitSkillParam();
            XmdsSkillData Data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            InitData(Data, out Buff_1_Value, XmdsSkillData.XmdsSkillDataKey.ADDSUCCESSRATE);
            InitData(Data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.DAMAGECOEFFICIENT);
        }
    }
}
