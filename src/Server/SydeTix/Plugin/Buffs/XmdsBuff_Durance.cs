/*
 * Stuns the unit by setting the stun flag on the buff template when it is bound.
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
    /// 禁锢效果,使单位眩晕
    /// </summary>
    class XmdsBuff_Durance : XmdsBuffBase
    {
        public override int GetAbilityID()
        {
            return 36;
        }


        protected override void OnBindTemplate(ref BuffTemplate buffTemplate)
        {
            // This single flag is the buff's whole effect; there is no begin or end logic here.
            buffTemplate.MakeStun = true;
        }

    }
}
