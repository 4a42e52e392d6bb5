/*
 * Event 10001 gives the target the buff from pack 1030, and initialisation requires that pack to
 * contain the ATTACK_KO_REPLY_HP_MP_1110 behaviour. Unlike event 10000, it sets no lifetime, so
 * the template keeps whatever LifeTimeMS it already has.
 */
using System;
using XmdsCommon.Plugin;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonLang;
using XmdsCommonServer.Plugin;
using SydeTix.Plugin.Buffs;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;

namespace SydeTix.Plugin.FunctionEvent
{
    public class XmdsBattleFunctionEvent_10001 : XmdsBattleFunctionEventBase
    {
        public static int EventID = 10001;
        public static int Buff_1 = 1030;
        public override int GetEventID()
        {
            return EventID;
        }
        protected override bool OnInit()
        {
            bool aRes = XmdsBuffFactory.GetInstance().
                XmdsBuffPackTest(Buff_1, XmdsBuffProperties.XmdsBuffAbility.ATTACK_KO_REPLY_HP_MP_1110);
            return aRes;
        }
        protected override void OnTriggerEvent(XmdsVirtual target, System.Object data)
        {
            XmdsBuffPack xmdsBuffPack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_1);
            // The template is captured before BindTemplateAndDispose nulls the pack's reference to
            // it. It is then marked beneficial and non-dispellable, with FirstTimeEnable off.
            BuffTemplate tt = xmdsBuffPack.mBuffTemplate;
            tt.IsHarmful = false;
            tt.FirstTimeEnable = false;
            (tt.Properties as XmdsBuffProperties).Dispelled = false;
            xmdsBuffPack.BindTemplateAndDispose();
            target.mUnit.addBuff(tt, target.mUnit, false);
        }
    }
}
