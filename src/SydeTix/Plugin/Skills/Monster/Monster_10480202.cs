/*
 * Sets up a monster skill that applies two harmful buffs from its logic event, as well as setting
 * attack type and threat. OnInit registers both buff templates with the casting unit, and
 * OnInitSkillParam loads the rate, damage and lifetime values from the skill data row for ID. On a
 * hit with DamagePerID 1, a random roll may apply the Buff_ID bleed, whose ChangeValue is the
 * damage spread over its lifetime in seconds. On DamagePerID 2, Buff_ID2 is applied only to a
 * target that still carries buff 1130.
 */
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.XLS.Data;

namespace SydeTix.Plugin.Skills.Monster
{
    public class Monster_10480202 : XmdsSkillBase
    {
        public static int ID = 10480202;
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Magic;

        public static int Buff_ID = 1130;
        public static int Buff_ID2 = 10480202;

        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;
        public static XmdsSkillValue DM_1;
        public static XmdsSkillValue Buff_Rate;
        public static XmdsSkillValue BuffLifeTime;
        public static XmdsSkillValue BuffDamageHP;
        public static XmdsSkillValue BuffLifeTime2;
        public static XmdsSkillValue ThreatValue;


        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            if (param.AtkProp.DamagePerID == 1)
            {

                // RandomPercent is given Buff_Rate at the skill level; when the roll fails,
                // nothing is applied on this hit.
                if(param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate)))
                {
                    XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills.UnitBuff iFace = param.Attacker.GetRegisBuffVirtual(Buff_ID,0);
                    Buffs.XmdsBuff_Bleed buff_h = iFace as Buffs.XmdsBuff_Bleed;

                    // The raw damage is the level-scaled percent plus the flat modifier. The magic
                    // damage calculator then converts it for this attacker and target, so the buff
                    // carries final damage.
                    int DmgValue = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel) + GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
                    DmgValue = XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator.XmdsDamageCalculator.GetDamage(DmgValue, XmdsVirtual.AttackType.Magic, param.Attacker, param.Hitter);

                    // Integer division in whole seconds: with 3000 damage and a 2500 ms lifetime,
                    // 2500/1000 gives 2, so ChangeValue is 1500.
                    buff_h.ChangeValue = DmgValue / (GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime) / 1000);

                    // The template registered in OnInit is changed in place, so the level-based
                    // lifetime has to be set before AddBuff uses it.
                    CommonAI.Zone.BuffTemplate templ = param.Attacker.GetRegistBuff(Buff_ID);
                    templ.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);
                    param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
                }
            }
            else if(param.AtkProp.DamagePerID == 2)
            {
                // Buff 1130 is the same number as Buff_ID, so the second buff lands only while the
                // first one is still active.
                CommonAI.Zone.Instance.InstanceUnit.BuffState havebuff = param.Hitter.mUnit.GetBuffByID(1130);
                if (havebuff != null)
                {
                    CommonAI.Zone.BuffTemplate templ = param.Attacker.GetRegistBuff(Buff_ID2);
                    templ.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime2);
                    param.Hitter.mUnit.AddBuff(Buff_ID2, param.Attacker.mUnit);
                }
            }
        }
        /// <summary>
        /// Takes each buff pack from the factory, marks its template harmful and registers it with
        /// the unit through RegistSendBuff. The logic event later reads these templates back by the
        /// same IDs through GetRegistBuff.
        /// </summary>
        protected override void  OnInit(XmdsCommon.Plugin.GameSkill info,XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {


            Buffs.XmdsBuffPack pack = Buffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            Buffs.XmdsBuff_Bleed buff_h = pack.GetXmdsBuff(XmdsBuffProperties.XmdsBuffAbility.Bleed) as Buffs.XmdsBuff_Bleed;
            CommonAI.Zone.BuffTemplate templ = pack.mBuffTemplate;
            pack.BindTemplateAndDispose();
            templ.IsHarmful = true;
            unit.RegistSendBuff(templ);


            pack = Buffs.XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID2);
            Buffs.XmdsBuff_Frozen buff_f = pack.GetXmdsBuff(XmdsBuffProperties.XmdsBuffAbility.Frozen) as Buffs.XmdsBuff_Frozen;
            templ = pack.mBuffTemplate;
            templ.IsHarmful = true;
            pack.BindTemplateAndDispose();
            unit.RegistSendBuff(templ);
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData sdata = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = sdata.GetAtkType();
            InitData(sdata, out DP_1, XmdsSkillData.XmdsSkillDataKey.DamageBasePercent);
            InitData(sdata, out DP_up, XmdsSkillData.XmdsSkillDataKey.DamageUpPercent);
            InitData(sdata, out DM_1, XmdsSkillData.XmdsSkillDataKey.ModifyDamage);
            InitData(sdata, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.RegisBuffRate);
            InitData(sdata, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.RegisBuffTime);
            // The second buff's lifetime comes from the SkillDelayTime column.
            InitData(sdata, out BuffLifeTime2, XmdsSkillData.XmdsSkillDataKey.SkillDelayTime);
            InitData(sdata, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.AddHatredValue);

        }

        public override int SkillID
        {
            get { return ID; }
        }
    }
}
