/*
 * Extends the Sword_100050 self-buff. Each cast still applies the base buff, then adds buff
 * Buff_11, whose on-hit handler may put a stacking mobility debuff (Buff_12) on units the caster
 * damages. OnInit first lets the base register its buff and launch hook, then registers both new
 * templates. Buff_11 takes its lifetime from the base skill's table values, so its lifetime
 * matches the base buff's. Sword_100051 removes Buff_11 when the follow-up skill finishes. The
 * debuff's chance, size, stack limit and lifetime come from this class's row, read at
 * TalentSkillLevel.
 */
using SydeTix.Plugin.Skills;
using XmdsCommonServer.Plugin;
using XmdsCommon.Plugin;
using CommonAI.Zone;

using SydeTix.Plugin.Buffs;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

using XmdsCommonServer.XLS.Data;

namespace SydeTix.Plugin.Skills.Sword
{
    /// <summary>
    /// 乱舞-竞刃
    /// </summary>
    public class Sword_101050 : Sword_100050
    {
        public static int ID = 101050;
        /// <summary>
        /// A separate buff from Sword_100050.Buff_ID. Sword_100051 refers to it by this name.
        /// </summary>
        public static int Buff_11 = 101050;
        public static int Buff_12 = 101051;

        public override int SkillID
        {
            get { return ID; }
        }
        
        public static XmdsSkillValue Buff_12_Value;
        public static XmdsSkillValue Buff_12_LifeTime;
        public static XmdsSkillValue Buff_12_OverLay;
        public static XmdsSkillValue Buff_12_Rate;

        public static XmdsSkillValue ThreatValue;

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }

        /// <summary>
        /// 技能初始化
        /// </summary>
        /// <param name="info"></param>
        /// <param name="unit"></param>
        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            // Calls the base first, so the Sword_100050 buff and try-launch hook are registered
            // before these templates.
            base.OnInit(info,unit,ref template);
            {
                XmdsBuffPack buffpack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_11);
                var buff1 = (XmdsBuff_Event_OnHitOther)buffpack.GetXmdsBuff(BuffConst.BuffAbility.OnHitOther);
                BuffTemplate tempBuff = buffpack.mBuffTemplate;
                buffpack.BindTemplateAndDispose();
                unit.RegistSendBuff(tempBuff);                

                buffpack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_12);
                XmdsBuff_PropChange buff = (XmdsBuff_PropChange)buffpack.GetXmdsBuff(BuffConst.BuffAbility.PropChange);
                // Template defaults only. OnHandleHitDmage sets the same percent flag and change
                // type again on each proc.
                buff.IsPercent = true;
                buff.CurentChangeType = (int)BuffConst.BuffChangeType.mMobility;
                tempBuff = buffpack.mBuffTemplate;
                tempBuff.IsOverlay=true;
                buffpack.BindTemplateAndDispose();
                unit.RegistSendBuff(tempBuff);
            }
        }

        /// <summary>
        /// 技能逻辑
        /// </summary>
        /// <param name="param"></param>
        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // Base logic runs first and applies the Sword_100050 buff, then the hit buff is added
            // after it.
            base.OnSkillLogicEvent(param);
            XmdsBuff_Event_OnHitOther buff1 = (XmdsBuff_Event_OnHitOther)param.Attacker.GetRegisBuffVirtual(Buff_11, 0);
            // On each cast, the handler is bound to the on-hit ability at index 0 of the
            // registered buff.
            buff1.OnHitOtherEvent = OnHandleHitDmage;
            BuffTemplate tempBuff = param.Attacker.GetRegistBuff(Buff_11);
            // Uses Sword_100050.BuffLifeTime with the plain SkillLevel, so both buffs get the same
            // lifetime at a given level.
            tempBuff.LifeTimeMS =  GetTargetFormulaValue(param.GameSkill.SkillLevel, Sword_100050.BuffLifeTime);
            tempBuff.IsHarmful = false;
            param.Attacker.mUnit.AddBuff(Buff_11, param.Attacker.mUnit);
        }
        float OnHandleHitDmage(float damage, XmdsVirtual hitted, XmdsVirtual attacker, CommonAI.Zone.Formula.AttackSource source, GameSkill sk, ref XmdsVirtual.AtkResult result)
        {
            // Skips self-hits and hits that deal no damage. The damage value is returned unchanged
            // on every path, so this handler only adds the debuff.
            if (hitted != attacker && damage > 0)
            {
                GameSkill skill = attacker.SkillHelper.GetGameSkill(this.SkillID);

                if (attacker.RandomPercent(GetTargetFormulaValue(skill.TalentSkillLevel, Buff_12_Rate)))
                {
                    XmdsBuff_PropChange buff12 = (XmdsBuff_PropChange)attacker.GetRegisBuffVirtual(Buff_12, 0);
                    buff12.CurentChangeType = (int)BuffConst.BuffChangeType.mMobility;
                    buff12.IsPercent = true;
                    // Negated, so a table value of 10 becomes -10, a mobility reduction in
                    // percent.
                    buff12.CurrentValue = -GetTargetFormulaValue(skill.TalentSkillLevel, Buff_12_Value);

                    BuffTemplate tempBuff12 = attacker.GetRegistBuff(Buff_12);
                    int overlay = GetTargetFormulaValue(skill.TalentSkillLevel, Buff_12_OverLay);
                    // The stack limit is cast to byte, so a value above 255 keeps only its low 8
                    // bits.
                    tempBuff12.MaxOverlay = (byte)overlay;
                    tempBuff12.IsOverlay = true;
                    tempBuff12.LifeTimeMS = GetTargetFormulaValue(skill.TalentSkillLevel, Buff_12_LifeTime);
                    tempBuff12.IsHarmful = true;
                    // Applied to the hit unit, with the attacker as the source.
                    hitted.mUnit.AddBuff(Buff_12, attacker.mUnit);
                }
            }
            return damage;
        }
        //初始化锐度1乱舞-竞刃（范围）
        protected override void OnInitSkillParam()
        {
            base.OnInitSkillParam();
            XmdsSkillData skillPram = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            InitData(skillPram, out Buff_12_Value, XmdsSkillData.XmdsSkillDataKey.SKILLATTR13);
            InitData(skillPram, out Buff_12_OverLay, XmdsSkillData.XmdsSkillDataKey.SKILLATTR15);
            InitData(skillPram, out Buff_12_LifeTime, XmdsSkillData.XmdsSkillDataKey.SKILLATTR11);
            InitData(skillPram, out Buff_12_Rate, XmdsSkillData.XmdsSkillDataKey.SKILLATTR10);
            InitData(skillPram, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.SKILLATTR1);
        }


    }
}
