/*
 * Switches its formula to Heal through an extra UseFormluaType event, while the usual percent,
 * modifier, attack type and threat handlers supply the numbers from the skill's data row. OnInit
 * also hooks a pre-launch check that picks the ally in attack range with the lowest current HP as
 * the target. OnInitSkillParam must run before the handlers, because they read the static values
 * it fills.
 */
using System;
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
    //灵奇回复术
    public class Monster_10210202 : XmdsSkillBase
    {
        public static int ID = 10210202;

        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;
        public static XmdsSkillValue DM_1;
        /// <summary>
        /// MAG holds only until OnInitSkillParam replaces it with the attack type from the data
        /// row.
        /// </summary>
        public static AttackType    AtkType_1 = AttackType.MAG;
        public static XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnRegistEvent()
        {
            // Adds the Heal switch; base.OnRegistEvent still runs afterwards so the standard
            // handlers stay registered.
            RegistEvent( EventType.UseFormluaType, OnUseFormluaTypeEvent);
            base.OnRegistEvent();
        }

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // CalDamagePer derives the percent from both DP_1 and DP_up at the current skill
            // level.
            int per = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = per;
        }

        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int modify = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM_1);
            param.SkillDamageModify = modify;
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        /// <summary>
        /// Bound to UseFormluaType in OnRegistEvent; it sets Heal on every cast of this skill,
        /// whatever the target.
        /// </summary>
        private void OnUseFormluaTypeEvent(BattleParams param)
        {
            param.UseFormulaType = BattleParams.FormulaType.Heal;
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        // Init
        protected override void OnInitSkillParam()
        {
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            AtkType_1 = data.GetAtkType();

            InitData(data, out DP_1, XmdsSkillData.XmdsSkillDataKey.DamagePer_1);
            InitData(data, out DM_1, XmdsSkillData.XmdsSkillDataKey.DamageModify_1);
            InitData(data, out DP_up, XmdsSkillData.XmdsSkillDataKey.DamagePer_up);

            //仇恨值
            InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            unit.RegistTryLaunchSkillEvent(OnTryLaunchSkillEventHandle, info);

            // base.OnInit still runs after the launch check is hooked, so the base setup is kept.
            base.OnInit(info, unit, ref template);
        }
        protected virtual bool OnTryLaunchSkillEventHandle(ref InstanceUnit.SkillState skill, XmdsVirtual launcher, ref InstanceUnit.LaunchSkillParam param)
        {
            using (ListObjectPool<InstanceUnit>.AutoReleaseList a = ListObjectPool<InstanceUnit>.AllocAutoRelease())
            {
                // The radius comes from the skill's own attack range, not from a constant in this
                // class.
                float range = skill.Data.AttackRange;
                launcher.mUnit.Parent.getObjectsRoundRange<InstanceUnit>(
                    delegate(InstanceZoneObject obj, float dx, float dy, float dr)
                    {
                        InstanceUnit target = obj as InstanceUnit;
                        // There is no IsDead check here, so dead allies inside the circle are
                        // candidates as well as living ones.
                        if (launcher.IsAllies(target.Virtual as XmdsVirtual, true) )
                        {
                            return CMath.includeRoundPoint(dx, dy, dr, target.X, target.Y);
                        }
                        return false;
                    }, launcher.mUnit.X, launcher.mUnit.Y, range, a);
                if (a.Count > 0)
                {
                    // Sorts in ascending order of CurrentHP; for allies at 800, 300 and 500 HP,
                    // the 300 HP unit comes first and becomes the target.
                    a.Sort(
                        (InstanceUnit x, InstanceUnit y) =>
                        {
                            return x.CurrentHP - y.CurrentHP;
                        }
                        );
                    //选择排序后的 第一个作为 释放目标
                    param.TargetUnitID = (int)a[0].ID;
                }
            }
            // The launch is always allowed; when no ally is found, the target in param is left as
            // it was.
            return true;
        }
    }
}
