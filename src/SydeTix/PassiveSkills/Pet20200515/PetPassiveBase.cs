/*
 * Helpers for pet passives: chance rolls scaled by skill level (optionally with a fate-type
 * bonus), a trigger notice event, and, for equip skills, a roll gated by a cooldown.
 */
using CommonLang;
using CommonAI.Zone;
using CommonAI.Data;
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.XLS.Data;
using SydeTix.Plugin.Skills;
namespace SydeTix.Plugin.PassiveSkills.Pet20200515 {
    public abstract class PetPassiveBase: XmdsPassiveSkillBase {
        protected bool IsTrigger(XmdsVirtual player, XmdsSkillValue triggerRate, XmdsSkillValue triggerRateExt, GameSkill skillInfo, UnitFateType fateType) {
            // The level rate and the extra rate for this fate type are summed before a single
            // roll.
            return player.RandomPercent(triggerRate.GetValue(skillInfo.SkillLevel) + triggerRateExt.GetValue(skillInfo.SkillLevel, (int)fateType));
        }

        protected bool IsTrigger(XmdsVirtual player, XmdsSkillValue triggerRate, GameSkill skillInfo) {
            return player.RandomPercent(triggerRate.GetValue(skillInfo.SkillLevel));
        }

        protected void NotifyTriggerAblity(InstanceUnit unit, int id) {
            unit.queueEvent(new UnitTriggerAblity(unit.ID, id), false);
        }

    }


    public abstract class PetEquipSkillBase : XmdsPassiveSkillBase {
        private long mNextTriggerTime = 0;

        protected XmdsSkillValue mTriggerInterval;
        protected XmdsSkillValue mTriggerRate;

        public void initEquipSkillBase(XmdsSkillValue triggerInterval, XmdsSkillValue triggerRate, int skillLv) {
            mTriggerInterval = triggerInterval;
            mTriggerRate = triggerRate;

            // initEquipSkillBase must run before IsTrigger, which reads both tables. The first
            // trigger is held back one interval.
            mNextTriggerTime = CUtils.localTimeMS + mTriggerInterval.GetValue(skillLv);
        }

        protected bool IsTrigger(XmdsVirtual player, int skillLv) {
            // The chance is rolled only once the cooldown has passed, and a success restarts the
            // cooldown from now.
            bool ret = CUtils.localTimeMS > mNextTriggerTime && player.RandomPercent(mTriggerRate.GetValue(skillLv));
            if (ret) {
                mNextTriggerTime = CUtils.localTimeMS + mTriggerInterval.GetValue(skillLv);
            }
            return ret;
        }
    }

}
