/*
 * Extends Magic_300040 with a talent-level chance to put stacking debuff 301050 on the target,
 * which lowers its total magic damage by a percentage, and with a talent-level threat value.
 * OnInitSkillParam reads all tuning values from this skill's data row into static fields shared by
 * every instance. OnInit registers the buff template on the caster. OnSkillLogicEvent rewrites
 * that registered template and its property-change part for the current talent level before each
 * application. OnInit must therefore have run before a hit, or GetRegistBuff and
 * GetRegisBuffVirtual have nothing to return.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using XmdsCommon.Plugin.BattleProperties.PropertyEnum;
using static XmdsCommon.Plugin.XmdsBuffProperties;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using XmdsCommonServer.XLS.Data;
using static CommonAI.Zone.Instance.InstanceUnit;
using SydeTix.Plugin.Buffs;


namespace SydeTix.Plugin.Skills.Magic
{
    public class Magic_301040 : Magic_300040
    {
        public static int ID = 301040;

        /// <summary>
        /// ID of the buff pack loaded in OnInit and applied in OnSkillLogicEvent.
        /// </summary>
        public static int Buff_2 = 301050;

        /// <summary>
        /// BUFF2释放概率
        /// </summary>
        public static XmdsSkillValue Buff_2Rate;

        /// <summary>
        /// BUFF2持续时间
        /// </summary>
        public static XmdsSkillValue Buff_2_LifeTime;

        /// <summary>
        /// BUFF2属性附加值
        /// </summary>
        public static XmdsSkillValue Buff_2_Value;

        /// <summary>
        /// BUFF2属性叠加数
        /// </summary>
        public static XmdsSkillValue Buff_2_OverLay;

        public static XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnRegistEvent()
        {
            base.OnRegistEvent();
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            XmdsBuffPack Pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_2);
            XmdsBuff_PropChange buff = Pack.GetXmdsBuff(XmdsBuffAbility.Property) as XmdsBuff_PropChange;
            //Buff初始化参数
            CommonAI.Zone.BuffTemplate temp = Pack.mBuffTemplate;
            // The template reference is taken from the pack before the pack is bound and disposed,
            // and that held reference is what gets registered on the caster.
            Pack.BindTemplateAndDispose();
            unit.RegistSendBuff(temp);
            base.OnInit(info, unit, ref template);
        }


        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // Nothing happens unless the roll on the talent-level rate succeeds; after a failed
            // roll the registered buff keeps whatever values the last success wrote.
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff_2Rate)))
            {
                BuffTemplate buff2Temp = param.Attacker.GetRegistBuff(Buff_2);
                XmdsBuff_PropChange mBuff = param.Attacker.GetRegisBuffVirtual(Buff_2, 0) as XmdsBuff_PropChange;
                //设置BUFF的参数
                buff2Temp.IsOverlay = true;
                int maxOverlay = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff_2_OverLay);
                // The cast keeps only the low 8 bits, so a configured stack limit of 256 would
                // become 0.
                buff2Temp.MaxOverlay = (byte)maxOverlay;
                mBuff.IsPercent = true;
                mBuff.CurentChangeType = (int)BattlePropertyEnum.TotalMagicDamage;
                // Negated so the configured positive amount becomes a reduction, e.g. a table
                // value of 500 is stored as -500, applied as a percentage because IsPercent is
                // set.
                mBuff.CurrentValue = -GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff_2_Value);
                buff2Temp.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Buff_2_LifeTime);
                //设置其他参数
                buff2Temp.IsHarmful = true;
                // Every value above is written before this call, and the buff lands on the hitter
                // with the attacker as its source.
                param.Hitter.mUnit.AddBuff(Buff_2, param.Attacker.mUnit);
            }
        }
        protected override void OnInitSkillParam()
        {
            base.OnInitSkillParam();
            XmdsSkillData Data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            //触发概率
            InitData(Data, out Buff_2Rate, XmdsSkillData.XmdsSkillDataKey.QUERYID);
            //触发BUFF持续时间   
            InitData(Data, out Buff_2_LifeTime, XmdsSkillData.XmdsSkillDataKey.PVPLIFETIME);
            //属性附加值。
            InitData(Data, out Buff_2_Value, XmdsSkillData.XmdsSkillDataKey.ADDSUCCESSRATE);
            //仇恨值
            InitData(Data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.DAMAGECOEFFICIENT);
            //BUFF2属性叠加数
            InitData(Data, out Buff_2_OverLay, XmdsSkillData.XmdsSkillDataKey.BPERSPACESHOOTMIN);
        }
    }
}
