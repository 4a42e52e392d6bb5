/*
 * Implements a skill that puts a two-part buff on the hit unit when cast: flat crit rate points
 * and flat mobility. Each part is scaled from row 102050 by SkillLevel, and the buff lasts for a
 * time read from the table. OnInit registers the buff template on the unit. OnInitSkillParam must
 * fill the static values before the logic handler reads them.
 */
using SydeTix.Plugin.Skills;
using XmdsCommonServer.Plugin;
using XmdsCommon.Plugin;
using CommonAI.Zone;

using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using SydeTix.Plugin.Buffs;

using XmdsCommonServer.XLS.Data;

namespace SydeTix.Plugin.Skills.Sword
{
    /// <summary>
    /// 观战窥伺
    /// </summary>
    public class Sword_102050 : XmdsSkillBase
    {
        public static int ID = 102050;
        /// <summary>
        /// Same number as the skill ID. Indexes 0 and 1 of this buff are the two prop changes.
        /// </summary>
        public static int buffID = 102050;
        public static XmdsSkillValue buff1_value;
        public static XmdsSkillValue buff2_value;
        public static XmdsSkillValue BuffLifeTime;

        public static XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        /// <summary>
        /// 技能逻辑
        /// </summary>
        /// <param name="param"></param>
        protected override void OnSkillLogicEvent(BattleParams param)
        {
            param.UseFormulaType = BattleParams.FormulaType.None;
            XmdsBuff_PropChange buff1 = (XmdsBuff_PropChange)param.Attacker.GetRegisBuffVirtual(buffID, 0);
            buff1.CurentChangeType = (int)BuffConst.BuffChangeType.mCritRatePoints;
            // IsPercent is false on both parts, so table values apply as flat amounts; for
            // example, 50 in the table adds 50 crit points.
            buff1.IsPercent = false;
            buff1.CurrentValue = GetTargetFormulaValue(param.GameSkill.SkillLevel,buff1_value);
            XmdsBuff_PropChange buff2 = (XmdsBuff_PropChange)param.Attacker.GetRegisBuffVirtual(buffID, 1);
            buff2.CurentChangeType = (int)BuffConst.BuffChangeType.mMobility;
            buff2.IsPercent = false;
            buff2.CurrentValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, buff2_value);
            BuffTemplate tempbuff = param.Attacker.GetRegistBuff(buffID);
            tempbuff.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);
            // Marked not harmful on each cast, then added to param.Hitter with the attacker as the
            // source.
            tempbuff.IsHarmful = false;
            param.Hitter.mUnit.AddBuff(buffID, param.Attacker.mUnit);
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            XmdsBuffPack buffpack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(buffID);
            // The template is bound and registered without changing its abilities. All values are
            // set per cast in OnSkillLogicEvent.
            BuffTemplate tempBuff = buffpack.mBuffTemplate;
            buffpack.BindTemplateAndDispose();
            unit.RegistSendBuff(tempBuff);
        }

        /// <summary>
        /// 初始化锐度1观战窥伺
        /// </summary>
        protected override void OnInitSkillParam()
        {
            XmdsSkillData skillPram = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            // Column mapping: 11 is lifetime, 13 is crit points, 15 is mobility and 1 is threat.
            InitData(skillPram, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.SKILLATTR11);
            InitData(skillPram, out buff1_value, XmdsSkillData.XmdsSkillDataKey.SKILLATTR13);
            InitData(skillPram, out buff2_value, XmdsSkillData.XmdsSkillDataKey.SKILLATTR15);
            InitData(skillPram, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.SKILLATTR1);
        }

    }
}
