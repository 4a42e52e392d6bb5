/*
 * Event 10005 immediately restores the target's HP and MP, each by a share of its own maximum
 * scaled by PERER. No buff is involved, and the base OnInit, which returns true, is used.
 */
using System;
using CommonAI.Zone.Instance;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;

namespace SydeTix.Plugin.FunctionEvent
{
    public class XmdsBattleFunctionEvent_10005 : XmdsBattleFunctionEventBase
    {
        public static int EventID = 10005;
        public static int BuffValue_1 = 5000;
        public static int BuffValue_2 = 5000;
        public override int GetEventID()
        {
            return EventID;
        }
        protected override void OnTriggerEvent(XmdsVirtual target, System.Object data)
        {
            //这里表示角色当前hp回复   （1~10000）
            float val = BuffValue_1 / XmdsDamageCalculator.PERER;
            int dv = (int)(val * target.mUnit.MaxHP);
            target.AddHP(dv, null, true);
            val = BuffValue_2 / XmdsDamageCalculator.PERER;
            // The second amount is based on MaxMP, not MaxHP. Both amounts are truncated by the
            // int cast.
            dv = (int)(val * target.mUnit.MaxMP);
            target.AddMP(dv, true);
        }
    }
}
