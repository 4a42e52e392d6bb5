/*
 * Buff whose only effect is marking its template invisible when bound, with no begin or end
 * behaviour of its own; ability ID 28 sets it apart from XmdsBuff_ShadowState.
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
    /// 不可选中
    /// </summary>
    public class XmdsBuff_Selectable : XmdsBuffBase
    {
        public override int GetAbilityID()
        {
            return 28;
        }

        protected override void OnBindTemplate(ref BuffTemplate buffTemplate)
        {
            buffTemplate.IsInvisible = true;
        }
    }
}
