/*
 * A buff whose only effect is to set MakeStun on its bound template, so any stun behaviour comes
 * from whatever reads that flag.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Plugin.Buffs
{
    public class XmdsBuff_Stun : XmdsBuffBase
    {
        public override int GetAbilityID()
        {
            return 1;
        }

        protected override void OnBindTemplate(ref BuffTemplate buffTemplate)
        {
            buffTemplate.MakeStun = true;
        }
    }
}
