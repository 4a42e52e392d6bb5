/*
 * Puts a harmful, dispellable buff on the hit unit. The buff bleeds the unit for a share of its
 * maximum HP and, when it begins, summons a linked unit beside it. OnInitSkillParam loads the
 * bleed share, the summon HP and one lifetime for ID. OnInit registers buff Buff_ID as harmful.
 * Each cast fills the buff's three abilities by position, hooks a begin handler onto the first,
 * and applies the buff from the attacker. One lifetime value times both the buff and the summon.
 */
using System.Collections.Generic;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using static XmdsCommonServer.Plugin.XmdsVirtual;
using XmdsCommonServer.Plugin.Units;
using SydeTix.Plugin.Buffs;
using CommonAI.Zone;
using CommonAI.Zone.Instance;

namespace SydeTix.Plugin.Skills.Monster
{
    public class Monster_10490403 : XmdsSkillBase
    {
        #region 属性

        /// <summary>
        /// 技能ID
        /// </summary>
        public static int ID = 10490403;

        /// <summary>
        /// 技能Buff相关
        /// </summary>
        public static int Buff_ID = 104000;

        public static XmdsSkillValue Buff_Damage;
        public static XmdsSkillValue Buff_Bug_Life;
        public static XmdsSkillValue Buff_LifeTime;

        public static int SummonUnit = 60402;
        /// <summary>
        /// Holds the HP given to the latest summon. Being static, it is shared and rewritten by
        /// every summon from any instance.
        /// </summary>
        public static int SummonUnit_HP = 0;
        #endregion 属性

        #region 技能接口

        /// <summary>
        /// [技能]属性
        /// </summary>
        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnInit(GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            XmdsBuffPack mw_buff = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_ID);
            CommonAI.Zone.BuffTemplate vt = mw_buff.mBuffTemplate;
            vt.IsHarmful = true;
            mw_buff.BindTemplateAndDispose();
            unit.RegistSendBuff(vt);
        }


        /// <summary>
        /// [技能]逻辑
        /// </summary>
        protected override void OnSkillLogicEvent(BattleParams param)
        {
            param.UseFormulaType = BattleParams.FormulaType.None;

            XmdsBuff_UnitLink buff_1 = param.Attacker.GetRegisBuffVirtual(Buff_ID, 0) as XmdsBuff_UnitLink;
            // The handler captures param, so the level used when the buff begins is the level of
            // this cast. It does nothing unless state.Tag holds a non-empty List<XmdsBuffVirtual>,
            // and a Tag of any other type becomes null through the as-cast.
            buff_1.OnHandleBuffBeginEvent += (hitter, attacker, state) =>
            {
                //召唤怪物绑定
                UnitInfo ui = XmdsBattleSkill.GetUnitInfo(SummonUnit);

                List<XmdsBuffVirtual> useBuffs = null;
                if (state.Tag != null)
                {
                    useBuffs = state.Tag as List<XmdsBuffVirtual>;
                }

                XmdsBuff_UnitLink buff = null;
                if (useBuffs != null && useBuffs.Count > 0)
                {
                    for (int i = 0; i < useBuffs.Count; ++i)
                    {
                        // One unit is summoned for each XmdsBuff_UnitLink entry, so two link
                        // entries give two summons. Other entries are skipped.
                        if (useBuffs[i] is XmdsBuff_UnitLink)
                        {
                            buff = useBuffs[i] as XmdsBuff_UnitLink;
                            AddUnitEvent anit;

                            // The same UnitInfo is reused across the loop, and its lifetime is
                            // reset to the buff lifetime before each AddUnit call.
                            ui.LifeTimeMS = this.GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_LifeTime);

                            // The summon takes the attacker's force and facing but appears at the
                            // hit unit's position.
                            XmdsInstanceSummonUnit summonunit = attacker.mUnit.Parent.AddUnit(ui, ui.Name, attacker.mUnit.Force, 1, hitter.mUnit.X, hitter.mUnit.Y, attacker.mUnit.Direction, out anit, attacker.mUnit) as XmdsInstanceSummonUnit;
                            // If AddUnit gives no XmdsInstanceSummonUnit, the link buff gets no
                            // LinkTarget and no HP is set.
                            if (summonunit != null)
                            {
                                buff.LinkTarget = summonunit.Virtual as XmdsCommonServer.Plugin.XmdsVirtual;
                                SummonUnit_HP = this.GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Bug_Life);
                                // MaxHP and CurrentHP both take the level's value, so the summon
                                // starts at full health.
                                summonunit.MaxHP = SummonUnit_HP;
                                summonunit.CurrentHP = SummonUnit_HP;
                                summonunit.BindUnit = hitter.mUnit;
                                summonunit.Master = null;
                            }
                        }
                    }
                }
            };

            //第二个Buff没有修正无效(这个BUFF用于攻击无效)
            XmdsBuff_Nothingness buff_2 = param.Attacker.GetRegisBuffVirtual(Buff_ID, 1) as XmdsBuff_Nothingness;
            buff_2.ChangeType = XmdsBuff_Nothingness.NothingnessType.NothingnessIgnoreSkill;

            //第三个Buff流血 按目标最大生命修正伤害
            XmdsBuff_Bleed buff_3 = param.Attacker.GetRegisBuffVirtual(Buff_ID, 2) as XmdsBuff_Bleed;
            // The bleed is scaled from the hit unit's MaxHP. With per at 0.05, a target with 20000
            // MaxHP gets a ChangeValue of 1000. The int cast truncates, so 12345 MaxHP gives 617
            // rather than 617.25.
            float per = this.GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_Damage) / XmdsDamageCalculator.PERER;
            buff_3.ChangeValue = (int)((float)param.Hitter.mUnit.MaxHP * per);
            //改变BUFF的持续时间
            CommonAI.Zone.BuffTemplate ct = param.Attacker.GetRegistBuff(Buff_ID);

            ct.LifeTimeMS = this.GetTargetFormulaValue(param.GameSkill.SkillLevel, Buff_LifeTime);

            ct.IsHarmful = true;

            // 需要驱散
            (ct.Properties as XmdsBuffProperties).Dispelled = true;
            // All three abilities and the template edits are written before this call, which adds
            // the buff to the hit unit with the attacker as its source.
            param.Hitter.mUnit.AddBuff(Buff_ID, param.Attacker.mUnit);
        }


        protected override void OnInitSkillParam()
        {
            XmdsSkillData sdata = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            //初始化流血伤害
            InitData(sdata, out Buff_Damage, XmdsSkillData.XmdsSkillDataKey.BUFF_2_VALUE);
            //初始化召唤单位生命
            InitData(sdata, out Buff_Bug_Life, XmdsSkillData.XmdsSkillDataKey.BUFF_1_VALUE);
            //初始化buff持续时间
            InitData(sdata, out Buff_LifeTime, XmdsSkillData.XmdsSkillDataKey.BUFF_1);
        }

        #endregion 技能接口
    }
}
