/*
 * Puts a brand debuff on the hit target after the hit's damage is calculated. The brand stores a
 * one-use magic damage amount aimed at current HP. If the brand ends in an exploded state, a
 * follow-up spell is launched at the target's position and the brand is removed. OnRegistEvent
 * hooks the after-damage event, OnInit registers the harmful template, and OnInitSkillParam loads
 * the brand value, lifetime and threat after the base class's parameters.
 */
using System.Collections.Generic;
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using CommonAI.Zone;
using XmdsCommonServer.XLS.Data;
using SydeTix.Plugin.Buffs;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;

namespace SydeTix.Plugin.Skills.Priest
{
    public class Priest_501010 : Priest_500010
    {
        public static int ID = 501010;

        public static int Buff_ID = 501010;

        public static int SpellID = 501012;

        public static XmdsCommonServer.XLS.Data.XmdsSkillValue buff_value;

        public static XmdsCommonServer.XLS.Data.XmdsSkillValue BuffLifeTime;

        public static XmdsCommonServer.XLS.Data.XmdsSkillValue ThreatValue;

        /// <summary>
        /// The brand buff object the end handler was last attached to; it lets repeated casts skip
        /// attaching another handler to the same object.
        /// </summary>
        private XmdsBuff_Brand mEndHandlerBuff;

        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            // Threat uses the talent level, not the plain skill level.
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }

        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            XmdsBuffPack pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            BuffTemplate bt = pack.mBuffTemplate;
            bt.IsHarmful = true;
            pack.BindTemplateAndDispose();
            unit.RegistSendBuff(bt);

        }

        protected override void OnRegistEvent()
        {
            RegistEvent(EventType.SkillLogicAftercalDamage, OnSkillLogicAfterCalDamage);
            base.OnRegistEvent();
        }

        private void OnSkillLogicAfterCalDamage(BattleParams param)
        {
            XmdsBuff_Brand buff = param.Attacker.GetRegisBuffVirtual(Buff_ID) as XmdsBuff_Brand;

            #region /////calculator explode value ////////////

            int ret = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, buff_value);

            // Average of max and min magic attack using integer division; for example, 301 and 100
            // give 200.
            int mAtk = (param.Attacker.MirrorProp.MaxMag + param.Attacker.MirrorProp.MinMag) / 2;

            // The configured value is scaled by PERER into a multiplier of that average. GetDamage
            // then applies the magic-type calculation between attacker and hitter.
            ret = (int)(ret / XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator.XmdsDamageCalculator.PERER * mAtk);

            ret = XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator.XmdsDamageCalculator.GetDamage(ret, XmdsVirtual.AttackType.Mag, param.Attacker, param.Hitter);

            #endregion

            buff.BuffValue = ret;
            buff.TargetPro = XmdsCommon.Plugin.XmdsUnitData.XmdsUnitPro.CurrentHP;
            buff.BuffUseType = (int)XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffUseType.TimesLimited;//最大使用次数
            buff.BuffUseTime = 1;

            // The ignore list is cleared and refilled on every cast with this skill, Priest_502010
            // and Priest_500010.
            buff.CleanIgnoreSkillList();
            buff.AddIgnoreSkill(ID);
            buff.AddIgnoreSkill(Priest_502010.ID);
            buff.AddIgnoreSkill(Priest_500010.ID);            

            // The registered buff object can be reused across casts, so the end handler is
            // attached only when the object differs from the last one. Otherwise each cast would
            // add another handler.
            if (mEndHandlerBuff != buff)
            {
                mEndHandlerBuff = buff;
                buff.OnHandleBuffEndEvent +=
                (hitter, state) =>
                    {
                 
                        // The ended buffs arrive as a list in state.Tag, and only the first entry
                        // is checked for the Exploded flag.
                        List<XmdsBuffVirtual> buffs = state.Tag as List<XmdsBuffVirtual>;

                        if (buffs != null && buffs.Count > 0)
                        {
                           buff = buffs[0] as XmdsBuff_Brand;
                           if (buff != null && buff.Exploded)
                           {
                               LaunchSpell spell = new LaunchSpell();
                               spell.SpellID = SpellID;
                               // The branded unit launches the spell at its own position, then
                               // Buff_ID is removed from it.
                               hitter.mUnit.Parent.unitLaunchSpell(hitter.mUnit, spell, hitter.mUnit.X, hitter.mUnit.Y, 0);
                               hitter.mUnit.removeBuff(Buff_ID);
                           }
                        }                   

                    };
            }





            // The lifetime is set on the shared template just before the buff is added to the
            // hitter, with the attacker as its source.
            BuffTemplate template = param.Attacker.GetRegistBuff(Buff_ID);

            template.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, BuffLifeTime);

            param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
                     

          
            
        }

        protected override void OnInitSkillParam()
        {
            base.OnInitSkillParam();
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            InitData(data, out buff_value, XmdsSkillData.XmdsSkillDataKey.BuffValue);
            InitData(data, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.BuffLifeTime);
            InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }
}
