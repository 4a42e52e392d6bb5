//#########################################################################
// 文件更新说明。
// 文件名称：Monster_5030402.cs
// 更新时间：2014.12.27
//#########################################################################
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using static XmdsCommonServer.Plugin.XmdsVirtual;
using SydeTix.Plugin.Buffs;

using CommonLang;
using CommonAI.Zone;
using XmdsCommon.Plugin;
namespace SydeTix.Plugin.Skills.Monster {
    /// <summary>
	/// 描述：雾范围爆发瞬间的主动技能
	/// </summary>
    public class Monster_5030402 : XmdsSkillBase {
        /// <summary>
        /// 技能ID
        /// </summary>
        public static int ID = 5030402;
        /// <summary>
        /// 携带Buff_ID
        /// </summary>
        public static int Buff_ID = 1050;
        /// <summary>
        /// 给目标添加Buffer的概率
        /// </summary>
        public static XmdsSkillValue Buff_Rate;
        /// <summary>
        /// Buff持续时间(毫秒)
        /// </summary>
        public static XmdsSkillValue BuffLifeTime;
        /// <summary>
        /// 流血总伤害(目标最大生命万分比)
        /// </summary>
        public static XmdsSkillValue BuffDamageHPPec;
        /// <summary>
        /// 仇恨值
        /// </summary>
        public static XmdsSkillValue ThreatValue;

        /// <summary>
        /// Returns the static ID, which is also the key OnInitSkillParam uses to fetch this skill's
        /// data.
        /// </summary>
        public override int SkillID {
            get {
                return ID;
            }
        }
        //------------------------------------------------------------
        //仇恨值
        //------------------------------------------------------------
        protected override void OnThreatValueEvent(BattleParams param) {
            // Threat comes from ThreatValue at the level of the skill being cast.
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        //------------------------------
        //添加目标Buff
        //-------------------------------
        protected override void OnSkillLogicEvent(BattleParams param) {
            // The formula type is set to None, and this class has no multiplier or addend
            // handlers. The effect it adds to the target is the bleed buff below.
            param.UseFormulaType = BattleParams.FormulaType.None;
            // Buff_Rate at the current level is the chance given to RandomPercent. When the roll
            // fails, the rest of this method is skipped and no buff is added.
            int tmp = GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate);
            if (param.Attacker.RandomPercent(tmp)) {
                // The effect object and the template fetched by Buff_ID come from the buff that
                // OnInit registers through RegistSendBuff, so OnInit must run first. Both are
                // adjusted before AddBuff is called.
                XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills.UnitBuff Tbuff = param.Attacker.GetRegisBuffVirtual(Buff_ID, 0);
                SydeTix.Plugin.Buffs.XmdsBuff_Bleed TBuff = Tbuff as SydeTix.Plugin.Buffs.XmdsBuff_Bleed;
                int value = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffDamageHPPec);
                // The total bleed is a share of the target's MaxHP. For example, with
                // BuffDamageHPPec at a tenth of PERER and MaxHP 5000, the total is 500.
                value = (int)(param.Hitter.mUnit.MaxHP * value / XmdsDamageCalculator.PERER);
                // The total is split over the lifetime in whole seconds by integer division. A
                // 5000 ms lifetime gives 500 / 5 = 100 as ChangeValue, and 5500 ms also counts as
                // 5 seconds.
                TBuff.ChangeValue = value / (GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime) / 1000);
                CommonAI.Zone.BuffTemplate data = param.Attacker.GetRegistBuff(Buff_ID);
                // The same BuffLifeTime value sets the template's duration in milliseconds, so the
                // duration matches the split above.
                data.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);
                param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
            }

        }
        /// <summary>
        /// Builds the bleed buff from the factory pack for Buff_ID, marks its template harmful and
        /// registers it on the caster. OnSkillLogicEvent later fetches this buff by the same ID.
        /// </summary>
        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template) {
            XmdsBuffPack pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            // This hard cast throws if the pack's BLEED ability is not an XmdsBuff_Bleed.
            XmdsBuff_Bleed action = (XmdsBuff_Bleed)pack.GetXmdsBuff(XmdsCommon.Plugin.XmdsBuffProperties.XmdsBuffAbility.BLEED);
            BuffTemplate templ1 = pack.mBuffTemplate;
            pack.BindTemplateAndDispose();
            templ1.IsHarmful = true;
            unit.RegistSendBuff(templ1);
        }
        //------------------------------
        //技能初始化配置文件参数表
        //-------------------------------
        protected override void OnInitSkillParam() {
            // The data key Buff_Value fills BuffDamageHPPec, a share of max HP. All four fields
            // are static and shared by every instance of this skill.
            XmdsSkillData Data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            InitData(Data, out BuffDamageHPPec, XmdsSkillData.XmdsSkillDataKey.Buff_Value);
            InitData(Data, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.BuffLifeTime);
            InitData(Data, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.Buff_Rate);
            InitData(Data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }
}
