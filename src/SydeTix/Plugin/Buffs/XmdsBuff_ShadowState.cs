/*
 * Buff whose only effect is marking its template invisible when bound; it does the same as
 * XmdsBuff_Selectable and differs only in the ability ID it reports.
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
    /// 暗影形态：不可见
    /// </summary>
    public class XmdsBuff_ShadowState : XmdsBuffBase
    {
        public override int GetAbilityID()
        {
            return 17;
        }

        protected override void OnBindTemplate(ref BuffTemplate buffTemplate)
        {
            buffTemplate.IsInvisible = true;
        }
    }
}
