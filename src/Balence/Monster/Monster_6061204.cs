/*
 * Defines a monster skill that does no formula damage and may put a bleed on the target. OnInit
 * registers buff 6061204 as harmful on the casting unit. On each hit, OnSkillLogicEvent sets the
 * formula type to None and rolls Buff_Rate. On success, it sizes the bleed from the hitter's MaxHP
 * and the buff lifetime before adding it.
 */
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin;
using SydeTix.Plugin.Buffs;
using CommonAI.Zone;
using XmdsCommonServer.Plugin.XmdsSkillTemplate;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
namespace SydeTix.Plugin.Skills.Monster
{
    public class Monster_6061204 : XmdsSkillBase 
    {
		public static int ID = 6061204;
		public static int Buff_ID = 6061204;//技能编号
		
		public static XmdsSkillValue Buff_Rate;//Buff触发几率 5%
		public static XmdsSkillValue BuffLifeTime;//Buff持续时间 3s
		public static XmdsSkillValue BuffDamageHPPec;//Buff每次伤害目标HP百分比
		public static XmdsSkillValue ThreatValue;//仇恨值 100%

		public override int SkillID
        {
            get
            {
                return ID;
            }
        }
		
		protected override void OnThreatValueEvent(BattleParams param)
		{
			param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
		}

		protected override void OnSkillLogicEvent(BattleParams param)
        {
			param.UseFormulaType = BattleParams.FormulaType.None;
			if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate)))
			{
				UnitBuff unitBuff = param.Attacker.GetRegisBuffVirtual(Buff_ID, 0);
				XmdsBuff_Bleed buffBleed = unitBuff as XmdsBuff_Bleed;
				int dp = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffDamageHPPec);
                // BuffDamageHPPec is divided by XmdsDamageCalculator.PERER and multiplied by the
                // hitter's MaxHP, which turns it into a total HP amount for the whole bleed.
                dp = (int)(dp / XmdsDamageCalculator.PERER * param.Hitter.MirrorProp.MaxHP);
                // The total is split per whole second of lifetime using integer division: a 3000
                // ms lifetime divides it by 3, and 2500 ms would divide it by 2.
                buffBleed.ChangeValue = dp / (GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime) / 1000);
				BuffTemplate bt = param.Attacker.GetRegistBuff(Buff_ID);
				// ChangeValue and the lifetime are written into the attacker's registered objects
				// right before AddBuff, so the call follows this hit's level and target.
				bt.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);
				param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
			}
		}

		protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
		{
			XmdsBuffPack bp = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
			XmdsBuff_Bleed buffBleed = (XmdsBuff_Bleed)bp.GetXmdsBuff(XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffAbility.Bleed);
			BuffTemplate bt = bp.mBuffTemplate;
			bt.IsHarmful = true;
			bp.BindTemplateAndDispose();
			unit.RegistSendBuff(bt);
		}

		protected override void OnInitSkillParam()
        {
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
			// BuffDamageHPPec is read from the BulletSpeed key of the skill data.
			InitData(data, out BuffDamageHPPec, XmdsSkillData.XmdsSkillDataKey.BulletSpeed);
			InitData(data, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.BuffLifeTime);
			InitData(data, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.BuffRate);

			InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }
}
