/*
 * Variant of Assassin_200020 that sets the projectile count and spread of its launch from a
 * talent-level value. OnInit keeps the base buff registration and adds a try-launch handler that
 * rewrites the first keyframe spell of this skill before it fires. Its own Count and ThreatValue
 * statics hide the base ones, so OnThreatValueEvent is overridden to read the hiding field.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS;
using XmdsCommonServer.XLS.Data;
using Instance = CommonAI.Zone.Instance.InstanceUnit;

namespace SydeTix.Plugin.Skills.Assassin
{
    public class Assassin_201070 : Assassin_200020
    {
        public new static int ID = 201070;

        public static XmdsSkillValue Count;

        /// <summary>
        /// Hides Assassin_200020.ThreatValue; base methods still read the base field.
        /// </summary>
        public new static XmdsSkillValue ThreatValue;

        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(
                param.GameSkill.SkillLevel,
                ThreatValue);
        }

      

        protected override void OnInit(GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref SkillTemplate template)
        {
            base.OnInit(info, unit, ref template);

            unit.RegistTryLaunchSkillEvent(OnTryLaunchSkillEventHandle, info, false);
        }

        bool OnTryLaunchSkillEventHandle(ref Instance.SkillState skill,
                                         XmdsCommonServer.Plugin.XmdsVirtual launcher,
                                         ref Instance.LaunchSkillParam param)
        {
            if (skill.ID == SkillID)
            {
                // Only the first action and its first keyframe are changed; other actions and
                // keyframes keep their data.
                UnitActionData ad = skill.Data.ActionQueue[0];

                if (ad != null)
                {
                    UnitActionData.KeyFrame kf = ad.KeyFrames[0];

                    if (kf != null)
                    {
                        LaunchSpell spell = kf.Spell;

                        // Count comes from this skill's talent level in the launcher's
                        // SkillHelper, not from an event skill level.
                        spell.Count = GetTargetFormulaValue(launcher.SkillHelper.GetGameSkill(SkillID).TalentSkillLevel, Count);
                        // Counts from 1 to 10 set Angle to 0.2 per count, so 3 gives 0.6; any
                        // other count leaves Angle unchanged.
                        if (spell.Count > 0 && spell.Count <= 0xA)
                            spell.Angle = (float)(0.2 * spell.Count);
                    }
                }
            }
            // Returns true on every path, including for other skills.
            return true;
        }

        /// <summary>
        /// Loads only Count and ThreatValue from this skill's row; the inherited damage fields are
        /// Assassin_200020 statics that this method does not set.
        /// </summary>
        protected override void OnInitSkillParam()
        {
            var data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            {

                InitData(data, out Count, XmdsSkillData.XmdsSkillDataKey.FORMULA_VALUE3);

                InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.THREATE_VALUE);
            }
        }
    }
}
