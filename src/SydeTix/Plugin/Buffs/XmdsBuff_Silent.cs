/*
 * Defines a buff script that marks each buff template it binds to as silencing by setting IsSilent
 * on it, and reports 27 as its ability ID.
 */
using CommonAI.Zone;
using CommonAI.Zone.Formula;
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Plugin.Buffs
{
    /// <summary>
    /// 沉默：不能释放技能
    /// </summary>
    public class XmdsBuff_Silent : XmdsBuffBase
    {
        public override int GetAbilityID()
        {
            return 27;
        }

        protected override void OnBindTemplate(ref BuffTemplate buffTemplate)
        {
            buffTemplate.IsSilent = true;
        }
    }
}
