/*
 * Skill 201050 builds on Assassin_200050. At init it readies a non-harmful buff pack holding a
 * stealth effect and an HP-add effect, registers that pack with the unit, and hooks both launch
 * attempts and hit damage. Each time the skill's logic runs, the registered buff's HP amount and
 * lifetime are recomputed from the caster's levels and max HP. The buff is then put on the hit
 * unit, with the caster as its source. The hit unit loses the buff when it takes positive damage.
 * The buff is also removed when the launcher tries any skill other than this one or the three
 * 200060-family skills.
 */
using CommonAI.Zone.Instance;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.XLS.Data;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using SydeTix.Plugin.Skills;
using SydeTix.Plugin.Buffs;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using CommonAI.Zone;
using CommonAI.Zone.Formula;
using XmdsCommonServer;

namespace SydeTix.Plugin.Skills.Assassin
{
    /// <summary>
    /// 英达-创世心符 被动：天罚-江湖规矩
    /// </summary>
    public class Assassin_201050 : Assassin_200050
    {
        public static int ID = 201050;

        /// <summary>
        /// Buff_2 has the same number as ID, so the buff pack is looked up under the skill's own
        /// number.
        /// </summary>
        public static int Buff_2 = 201050;

        /// <summary>
        /// 技能激发对象身上的Buff持续时间
        /// </summary>
        public static XmdsSkillValue Buff_2_Value;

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
            // The threat value is written directly from the talent-level formula below, after the
            // formula type is set to None.
            param.UseFormulaType = BattleParams.FormulaType.None;

            // 仇恨计算
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }
        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            // This hook lets OnTryLaunchSkillEventHandle strip Buff_2 whenever a skill outside the
            // allowed set is attempted.
            unit.RegistTryLaunchSkillEvent(OnTryLaunchSkillEventHandle, info, true);
            unit.RegistOnHitDamage(OnUnitHitEvent, info);

            XmdsBuffPack pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_2);
            XmdsBuff_Stealth buff1 = (XmdsBuff_Stealth)pack.GetXmdsBuff(XmdsBuffAbility.XBA_Stealth);
            // The stealth percent is stored negated and fixed at init from the base class's
            // Buff_Value at the skill level; a formula value of 30 gives ChangePercent -30.
            buff1.ChangePercent = -GetTargetFormulaValue(info.SkillLevel, Assassin_200050.Buff_Value);

            XmdsBuff_AddHP buff2 = (XmdsBuff_AddHP)pack.GetXmdsBuff(XmdsBuffAbility.XBA_AddHP);

            BuffTemplate tmp = pack.mBuffTemplate;

            tmp.IsHarmful = false;

            // Every edit to the pack's effects and template happens before this bind call;
            // per-cast changes later go through the unit's registered buff via GetRegisBuffVirtual
            // and GetRegistBuff.
            pack.BindTemplateAndDispose();

            unit.RegistSendBuff(tmp);
        }

        protected override float OnUnitHitEvent(float damage, XmdsVirtual hitted, XmdsVirtual attacker, AttackSource source, GameSkill sk, ref XmdsVirtual.AtkResult result)
        {
            if (damage > 0)
            {
                // Only positive damage strips Buff_2 from the hit unit; zero or negative damage
                // leaves it in place, and the damage value passes through unchanged.
                hitted.mUnit.removeBuff(Buff_2, "code");
            }

            return damage;
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            XmdsBuff_Stealth stealth = (XmdsBuff_Stealth)param.Attacker.GetRegisBuffVirtual(Buff_2, 0);

            // Index 1 is cast to XmdsBuff_AddHP and index 0 to XmdsBuff_Stealth, so the registered
            // pack must keep the effects in that order or these casts fail.
            XmdsBuff_AddHP addHP = (XmdsBuff_AddHP)param.Attacker.GetRegisBuffVirtual(Buff_2, 1);

            addHP.ForSender = true;

            int value = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff_2_Value);

            // The value is a ratio over PERER applied to the attacker's max HP; if value equals
            // half of PERER, the heal is half of MaxHP. Casting to double first stops integer
            // division from truncating small ratios to zero.
            addHP.ChangeValue = (int)(((double)value / XmdsDamageCalculator.PERER) * param.Attacker.MirrorProp.MaxHP);

            BuffTemplate buff2 = param.Attacker.GetRegistBuff(Buff_2);

            // The lifetime uses the skill level and Assassin_200050's BuffLifeTime, while the heal
            // above uses the talent level.
            buff2.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, Assassin_200050.BuffLifeTime);
            
            // The buff lands on the hit unit with the attacker as its source, so every per-cast
            // value above must be set before this call.
            param.Hitter.mUnit.AddBuff(Buff_2, param.Attacker.mUnit);
        }

        protected override void OnInitSkillParam()
        {
            base.OnInitSkillParam();

            XmdsSkillData skillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            
            // The XSDK_Duration_1 column feeds the heal ratio Buff_2_Value, not a duration.
            InitData(skillData, out Buff_2_Value, XmdsSkillData.XmdsSkillDataKey.XSDK_Duration_1);

            InitData(skillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XSDK_FormulaValueA);
        }

        protected override bool OnTryLaunchSkillEventHandle(ref InstanceUnit.SkillState skill, XmdsVirtual launcher, ref InstanceUnit.LaunchSkillParam param)
        {
            // Launching this skill or 200060, 201060 or 202060 keeps the buff; any other skill ID
            // removes it before the base handler decides the launch result.
            if (skill.Data.ID != SkillID
                && skill.Data.ID != Assassin_200060.ID
                && skill.Data.ID != Assassin_201060.ID
                && skill.Data.ID != Assassin_202060.ID)
            {
                launcher.mUnit.removeBuff(Buff_2, "code");
            }

            return base.OnTryLaunchSkillEventHandle(ref skill, launcher, ref param);
        }
    }
}
