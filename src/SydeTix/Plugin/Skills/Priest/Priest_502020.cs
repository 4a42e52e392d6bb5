/*
 * A heal skill that, at launch, retargets itself onto the nearby ally with the lowest current HP
 * and sets how far its spell chains. It sets the attack type to Heal and registers a handler that
 * switches the damage formula to the heal formula. Damage percent, modifier, chain count and
 * threat all come from base-skill-level statics filled in OnInitSkillParam. OnInit hooks the
 * launch attempt, where the target search and chain setup run before the skill goes ahead.
 */
using System;
using XmdsCommonServer.XLS.Data;
using CommonAI.Zone;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using CommonAI.Zone.Instance;
using CommonLang;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using SydeTix.Plugin.Buffs;


namespace SydeTix.Plugin.Skills.Priest
{
    public class Priest_502020 : XmdsSkillBase
    {
        public static int ID = 502020;
        public override int SkillID
        {
            get
            {
                return ID;
            }
        }
        /// <summary>
        /// Default only; OnInitSkillParam replaces it with the type from the skill data.
        /// </summary>
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Heal;
        public static XmdsSkillValue DP;
        public static XmdsSkillValue DP_up;
        public static XmdsSkillValue DM;
        public static XmdsSkillValue Count;
        public static XmdsSkillValue ThreatValue;
        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }
        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            int per = CalDamagePer(DP, DP_up, param.GameSkill.SkillLevel);
            param.SkillDamagePer = per;
        }
        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            int max = 0;
            max = GetTargetFormulaValue(param.GameSkill.SkillLevel, DM);
            param.SkillDamageModify = max;
        }

        protected override void OnRegistEvent()
        {
            // Added before the base class registers its own events.
            RegistEvent(EventType.UseFormluaType, OnUseFormluaTypeEvent);
            base.OnRegistEvent();
        }
        private void OnUseFormluaTypeEvent(BattleParams param)
        {
            param.UseFormulaType = BattleParams.FormulaType.Heal;
        }
        protected override void OnInit(XmdsCommon.Plugin.GameSkill info, XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            unit.RegistTryLaunchSkillEvent(OnTryLaunchSkillEventHandle, info);
        }

        private bool OnTryLaunchSkillEventHandle(ref CommonAI.Zone.Instance.InstanceUnit.SkillState skill, XmdsVirtual launcher, ref CommonAI.Zone.Instance.InstanceUnit.LaunchSkillParam param)
        {
            // The hook is registered per unit and is also called for other skills, so only this
            // skill's launch is changed.
            if (skill.ID == SkillID)
            {
                // The pooled list is released when the using block ends, so ls must not be kept
                // past it.
                using (ListObjectPool<InstanceUnit>.AutoReleaseList ls = CommonLang.ListObjectPool<InstanceUnit>.AllocAutoRelease())
                {
                    float attackRange = skill.Data.AttackRange;
                    launcher.mUnit.Parent.getObjectsRoundRange((
                        (InstanceZoneObject obj, float dx, float dy, float dr) =>
                        {
                            InstanceUnit insnitu = obj as InstanceUnit;
                            // Only allies are kept, and only when their position falls inside the
                            // circle of radius AttackRange around the launcher.
                            if (launcher.IsAllies(insnitu.Virtual as XmdsVirtual, true))
                            {
                                return CommonLang.CMath.includeRoundPoint(dx, dy, dr, insnitu.X, insnitu.Y);
                            }
                            return false;
                        }),
                       launcher.mUnit.X,
                        launcher.mUnit.Y,
                        attackRange,
                        ls);
                    // With no ally in range, the target passed in is left unchanged.
                    if (ls.Count > 0)
                    {
                        // Sorted ascending by current HP, so ls[0] is the weakest: with allies at
                        // 300, 120 and 800 HP, the one at 120 is chosen.
                        ls.Sort(
                            new Comparison<InstanceUnit>(
                                (InstanceUnit a, InstanceUnit b) =>
                                {
                                    return a.CurrentHP - b.CurrentHP;
                                }));
                        param.TargetUnitID = ls[0].ID;
                    }
                }

                // The spell to chain sits on the second key frame of the first action; ChainLevel
                // comes from Count at the launcher's level of this skill.
                UnitActionData actionData = skill.Data.ActionQueue[0];
                if (actionData != null)
                {
                    UnitActionData.KeyFrame keyFame = actionData.KeyFrames[1];
                    if (keyFame != null)
                    {
                        LaunchSpell spell = keyFame.Spell;
                        spell.ChainLevel = GetTargetFormulaValue(launcher.SkillHelper.GetGameSkill(SkillID).SkillLevel, Count);
                    }
                }
            }
            // Returning true in every case lets the launch go ahead.
            return true;
        }
        protected override void OnInitSkillParam()
        {
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = data.GetAtkType();
            InitData(data, out DP, XmdsSkillData.XmdsSkillDataKey.DamagePer1);
            InitData(data, out DP_up, XmdsSkillData.XmdsSkillDataKey.DamageUp1);
            InitData(data, out DM, XmdsSkillData.XmdsSkillDataKey.DamageMod1);
            InitData(data, out Count, XmdsSkillData.XmdsSkillDataKey.Value1);
            InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);

        }
    }
}
