/*
 * Makes the unit invincible until it finishes casting a skill, then removes the buff. OnBuffBegin
 * sets the flag and hooks the skill-launch-over event. Any finished skill triggers removal, which
 * runs OnBuffEnd, clears the flag and unhooks the handler.
 */
using CommonAI.Data;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonLang;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Plugin.Buffs
{
    /// <summary>
    /// 方案: 免疫一切伤害+施法完成状态(施法完成才能"开大") => 解除无敌
    /// </summary>
    class XmdsBuff_Invincible_LuanchSkillBreak : XmdsBuffBase
    {
        public override int GetAbilityID()
        {
            return 38;
        }

        int mHandUUID = 0;
        protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
        {
            hitter.IsInvincible = true;
            mHandUUID = hitter.RegistLaunchSkillOver(OnLaunchSkillOver);
        }

        protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state, bool replace)
        {
            hitter.IsInvincible = false;
            hitter.UnRegistLaunchSkillOver(mHandUUID);
        }

        int OnLaunchSkillOver(GameSkill info, XmdsVirtual attacker, InstanceUnit.SkillState state)
        {
            // The handler's attacker is the unit that finished the skill, that is, the buffed
            // unit, so removing the buff from it ends invincibility.
            attacker.mUnit.removeBuff(BindBuffID, "code");
            return 0;
        }
    }
}
