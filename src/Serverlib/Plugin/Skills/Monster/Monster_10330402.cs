/*
 * Splits one attack into two parts by the attack's DamagePerID: part 1 may apply a harmful buff,
 * and part 2 deals damage scaled by the target's max HP. OnInit binds the buff pack for Buff_ID,
 * marks it harmful and registers it on the caster. OnInitSkillParam loads the HP percent, the buff
 * chance and the threat values. Once the buff is applied, each of its hits feeds back into this
 * skill's hit processing.
 */
using CommonAI.Zone.Instance;
using CommonLang;
using SydeTix.Plugin.Buffs;
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using static XmdsCommonServer.Plugin.XmdsVirtual;
using CommonAI.Zone;
using XmdsCommonServer.Plugin;
using XmdsCommon.Plugin;

namespace SydeTix.Plugin.Skills.Monster
{
    //小魔法蚀龙炮
    public class Monster_10330402 : XmdsSkillBase
    {
        public static int ID = 10330402;

        public static XmdsSkillValue DamageHPPer;
        public static XmdsSkillValue Buff_Rate;
        public static AttackType    AtkType_1 = AttackType.MAG;
        public static int           Buff_ID = 10330402;
        public static XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // DamagePerID values other than 1 and 2 leave the params untouched here.
            if(param.AtkProp.DamagePerID == 1)
            {
                param.UseFormulaType = BattleParams.FormulaType.None;
                // The chance is the level-scaled Buff_Rate, rolled by the attacker's
                // RandomPercent.
                if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate)))
                {
                    XmdsBuffBase buff = ( XmdsBuffBase)param.Attacker.GetRegisBuffVirtual(Buff_ID, 0);
                    // The callback is set on the caster's registered buff on every successful
                    // roll, before the buff is added to the hit unit.
                    buff.SetOnHitCallBack(param.GameSkill, OnXmdsBuffHitEvent);
                    param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
                }
            }
            else if(param.AtkProp.DamagePerID == 2)
            {
                param.UseFormulaType = BattleParams.FormulaType.Damage;
                // The formula value is read as a share of PERER applied to the target's MaxHP; a
                // value equal to PERER gives the full MaxHP before the cast to int.
                int damage = (int)(GetTargetFormulaValue(param.GameSkill.SkillLevel, DamageHPPer) / XmdsDamageCalculator.PERER * param.Hitter.MirrorProp.MaxHP);
                // The raw amount is adjusted for attack type, attacker and hitter first, then
                // removed from the hitter as negative HP.
                damage = XmdsDamageCalculator.GetDamage(damage, AtkType_1, param.Attacker, param.Hitter);
                param.Hitter.AddHP(-damage, null);
            }
        }

        private void OnXmdsBuffHitEvent(BattleParams param)
        {
            // Runs this skill's hit process with the buff's params each time the buff hits.
            OnDoSkillHitProcess(ref param);
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            XmdsBuffPack pack = SydeTix.Plugin.Buffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            BuffTemplate b = pack.mBuffTemplate;
            pack.BindTemplateAndDispose();
            // Set after BindTemplateAndDispose but before RegistSendBuff, so the registered
            // template carries the harmful flag.
            b.IsHarmful = true ;

            unit.RegistSendBuff(b);
        }
        // Init
        protected override void OnInitSkillParam()
        {
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            AtkType_1 = data.GetAtkType();

            InitData(data, out DamageHPPer, XmdsSkillData.XmdsSkillDataKey.DamageHPPer);
            InitData(data, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.Buff_Rate);

            //仇恨值
            InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }
}
