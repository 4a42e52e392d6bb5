/*
 * Defines a monster skill that deals damage and, on a chance roll, puts a stacking burn on the
 * target that spreads a computed damage total over the burn's lifetime. OnInit registers a
 * harmful, stackable template for Buff_ID with the owning unit. Each successful cast rewrites that
 * template's lifetime and stack cap and the burn's per-second value for the current level, then
 * adds the buff to the hit unit. Table values are static fields filled by OnInitSkillParam and
 * shared by all instances.
 */
using CommonAI.Zone;



using XmdsCommon.Plugin;

using XmdsCommonServer.Plugin;

using XmdsCommonServer.Plugin.XmdsSkillTemplate;

using XmdsCommonServer.XLS.Data;

using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;

using SydeTix.Plugin.Buffs;



namespace SydeTix.Plugin.Skills.Monster

{
    public class Monster_10440201 : XmdsSkillBase

    {

        #region Public

        /// <summary>
        /// Used both as the table key and as the value SkillID reports.
        /// </summary>
        public static int ID = 10440201;

        #endregion



        #region Public Property

        /// <summary>

        /// 1魔法2物理

        /// </summary>

        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.PHYSICAL;



        /// <summary>

        /// 伤害百分比

        /// </summary>

        public static XmdsSkillValue DP_1;



        /// <summary>

        /// 伤害百分比

        /// </summary>

        public static XmdsSkillValue DP_up;



        /// <summary>

        /// 属性伤害修正值

        /// </summary>

        public static XmdsSkillValue DM_1;



        /// <summary>

        /// 增加随机几率

        /// </summary>

        public static XmdsSkillValue Buff_Rate;



        /// <summary>

        /// Buff层数

        /// </summary>

        public static XmdsSkillValue MaxLay;



        /// <summary>

        /// Buff持续时间

        /// </summary>

        public static XmdsSkillValue BuffLifeTime;



        /// <summary>

        /// HP DOT攻击

        /// </summary>

        public static XmdsSkillValue BuffDamageHP;

        #region 威胁值系数1
        /// <summary>
        /// 威胁值系数1
        /// </summary>
        public static XmdsSkillValue ThreatValue;
        #endregion

        /// <summary>
        /// The buff ID used by OnInit to build the template and by each cast to look the template
        /// up again.
        /// </summary>
        public static int Buff_ID = 1160;

        #endregion

        public override int SkillID

        {

            get { return ID; }

        }



        #region Protected Function

        /// <summary>

        /// 伤害

        /// </summary>

        /// <param name="param"></param>

        protected override void OnSkillDamagePerEvent(BattleParams param)

        {

            // Base and per-level damage percentages combined at the current level.
            int p = this.CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);



            param.SkillDamagePer = p;

        }



        /// <summary>

        /// 攻防公式

        /// </summary>

        /// <param name="param"></param>

        protected override void OnskillDamageModifyEvent(BattleParams param)

        {

            // Evaluates the DM_1 formula at the caster's level.
            int modify =GetTargetFormulaValue(param.GameSkill.SkillLevel,

                                        DM_1);

            param.SkillDamageModify = modify;

        }



        /// <summary>

        /// 伤害类型

        /// </summary>

        /// <param name="param"></param>

        protected override void OnAttackTypeEvent(BattleParams param)

        {

            param.AttackType = AtkType_1;

        }
        #region  来自于技能
        protected override void OnThreatValueEvent(BattleParams param)
        {
            // Threat is evaluated from its own formula column at the current level.
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }
        #endregion

        /// <summary>

        /// 功能

        /// </summary>

        protected override void OnSkillLogicEvent(BattleParams param)

        {

            // The burn is applied only when RandomPercent succeeds against the level's Buff_Rate
            // value.
            if (param.Attacker.RandomPercent(GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Rate)))

            {

                BuffTemplate temp = param.Attacker.GetRegistBuff(Buff_ID);

                // Set first because the per-second value below divides by this same lifetime.
                temp.LifeTimeMS = this.GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffLifeTime);



                // The stack cap is cast to byte, so in an unchecked context a table value above
                // 255 wraps around (300 becomes 44).
                temp.MaxOverlay = (byte)GetTargetFormulaValue(param.GameSkill.SkillLevel, MaxLay);
                XmdsBuff_Burn bufux = param.Attacker.GetRegisBuffVirtual(Buff_ID,

                    0)

                    as XmdsBuff_Burn;

                // Starts from the level's table damage, then runs it through the damage calculator
                // with attacker and hitter. The burn is always treated as PHYSICAL, whatever
                // AtkType_1 holds.
                int Damage = GetTargetFormulaValue(param.GameSkill.SkillLevel, BuffDamageHP);

                Damage = XmdsDamageCalculator.GetDamage(Damage, XmdsVirtual.AttackType.PHYSICAL,

                    param.Attacker, param.Hitter);
                // Divides the total damage by the lifetime in whole seconds, both in integer math.
                // For example, 900 damage over 3500 ms gives 900 / 3 = 300. The lifetime needs to
                // be at least 1000 ms, or the divisor is zero.
                bufux.ChangeValue = Damage / (temp.LifeTimeMS / 1000);

                // AddBuff receives only the ID, so the template and buff values set above must
                // already be in place.
                param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);

            }

        }



        /// <summary>

        /// 给怪物用的技能功能,当技能添加的时候调用

        /// </summary>

        /// <param name="info"></param>

        /// <param name="unit"></param>

        /// <param name="template">Buff</param>

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)

        {

            // Gets a pack for Buff_ID from the factory singleton; its template is the one
            // registered below.
            XmdsBuffPack pack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);



            XmdsBuff_Burn buff = (XmdsBuff_Burn)pack.GetXmdsBuff(XmdsBuffProperties.XmdsBuffAbility.BURN);



            BuffTemplate template1 = pack.mBuffTemplate;

            template1.IsHarmful = true;

            // Turns stacking on here once; each cast then sets the stack cap from MaxLay.
            template1.IsOverlay = true;



            // Binds and disposes the pack after both flags are set on the template.
            pack.BindTemplateAndDispose();



            // Registers the prepared template with the unit that owns the skill.
            unit.RegistSendBuff(template1);
        }



        /// <summary>

        /// 该方法指用于初始化要进行计算的量

        /// </summary>

        protected override void OnInitSkillParam()

        {

            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);



            // Replaces the PHYSICAL default with the table's attack type.
            AtkType_1 = data.GetAtkType();



            InitData(data, out DP_1, XmdsSkillData.XmdsSkillDataKey.XDSK_AD_1);

            #region 来自于技能
            InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.XDSK_TD_Formula1);
            #endregion

            InitData(data, out DP_up, XmdsSkillData.XmdsSkillDataKey.XDSK_AD_2);



            InitData(data, out DM_1, XmdsSkillData.XmdsSkillDataKey.XDSK_DM_Formula1);



            // The stack cap, burn damage, lifetime and chance are each loaded from their own
            // column; OnSkillLogicEvent needs all four.
            InitData(data, out MaxLay, XmdsSkillData.XmdsSkillDataKey.XDSK_MAX_OVERLYA);



            InitData(data, out BuffDamageHP, XmdsSkillData.XmdsSkillDataKey.XDSK_BUFFPROPERTY_1);



            InitData(data, out BuffLifeTime, XmdsSkillData.XmdsSkillDataKey.XDSK_BUFFTIME);



            InitData(data, out Buff_Rate, XmdsSkillData.XmdsSkillDataKey.XDSK_BUFFRATE);

        }

        #endregion

    }

}
