/*
 * Event 10000 heals the target at once by a share of its maximum HP, then adds a 5000 ms healing
 * buff built from buff pack 1020. Initialisation fails unless that pack contains an HP_UP buff, as
 * checked by XmdsBuffPackTest.
 */
using System;

using XmdsCommon.Plugin;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonLang;
using XmdsCommonServer.Plugin;
using SydeTix.Plugin.Buffs;
using SydeTix.Plugin.Skills;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;

namespace SydeTix.Plugin.FunctionEvent
{
    public class XmdsBattleFunctionEvent_10000 : XmdsBattleFunctionEventBase
    {
        public static int EventID = 10000;
        public static int Buff_1 = 1020;
        public static int BuffValue_1 = 500;
        public static int BuffValue_2 = 100;
        public static int BuffTime_1 = 5000;
        public override int GetEventID()
        {
            return EventID;
        }
        protected override bool OnInit()
        {
            bool aRes = XmdsBuffFactory.GetInstance().
                XmdsBuffPackTest(Buff_1, XmdsBuffProperties.XmdsBuffAbility.HP_UP);
            return aRes;
        }
        protected override void OnTriggerEvent(XmdsVirtual target, System.Object data)
        {
            // 这里表示角色当前hp回复   （1~10000）
            float val = BuffValue_1 / XmdsDamageCalculator.PERER;
            // The share is scaled by PERER, and the product is truncated toward zero when cast to
            // int.
            int dv = (int)(val * target.mUnit.MaxHP);
            target.AddHP(dv, null, true);
            val = BuffValue_2 / XmdsDamageCalculator.PERER;
            // This second amount is not applied here; it becomes the ChangeValue of the HP_UP buff
            // below.
            dv = (int)(val * target.mUnit.MaxHP);


            XmdsBuffPack xmdsBuffPack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_1);
            // 插入一个加血BUFF的例子
            XmdsBuff_AddHP xmdsBuff_001 = (XmdsBuff_AddHP)xmdsBuffPack.GetXmdsBuff(XmdsBuffProperties.XmdsBuffAbility.HP_UP);
            xmdsBuff_001.ChangeValue = dv;


            // The template is read before BindTemplateAndDispose, which nulls the pack's reference
            // to it. The settings make the buff beneficial and non-dispellable, with
            // FirstTimeEnable off.
            BuffTemplate tt = xmdsBuffPack.mBuffTemplate;
            tt.IsHarmful = false;
            tt.LifeTimeMS = BuffTime_1;
            tt.FirstTimeEnable = false;
            (tt.Properties as XmdsBuffProperties).Dispelled = false;

            xmdsBuffPack.BindTemplateAndDispose();
            target.mUnit.addBuff(tt, target.mUnit, false);
        }
    }
}
