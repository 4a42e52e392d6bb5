/*
 * Event 10002 applies buff pack 1040, which is made of three COPY_PROP behaviours. Each behaviour
 * is configured from one row of PropInfo before the pack is bound to its template and added to the
 * target as a beneficial, non-dispellable buff.
 */
using System;
using System.Collections.Generic;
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
    public class XmdsBattleFunctionEvent_10002 : XmdsBattleFunctionEventBase
    {
        public static int EventID = 10002;
        public static int Buff_1 = 1040;

        // 万分之一的数量
        public static readonly int[,] PropInfo = new int[,] { 
            { (int)XmdsBuffProperties.XmdsPropType.HP_MAX, Convert.ToInt32(true), 1000 }, 
            { (int)XmdsBuffProperties.XmdsPropType.ATTACK_MAX, Convert.ToInt32(true), 1000 }, 
            { (int)XmdsBuffProperties.XmdsPropType.MOVE_SPEED, Convert.ToInt32(true), 1000 } 
       };

        public override int GetEventID()
        {
            return EventID;
        }
        protected override bool OnInit()
        {
            // Three entries, matching the three rows of PropInfo that OnTriggerEvent indexes by
            // position.
            List<XmdsBuffProperties.XmdsBuffAbility> aList = new List<XmdsBuffProperties.XmdsBuffAbility>() { 
            XmdsBuffProperties.XmdsBuffAbility.COPY_PROP , 
            XmdsBuffProperties.XmdsBuffAbility.COPY_PROP, 
            XmdsBuffProperties.XmdsBuffAbility.COPY_PROP };

            bool aRes = XmdsBuffFactory.GetInstance().XmdsBuffPackTest(Buff_1, aList);
            return aRes;
        }
        protected override void OnTriggerEvent(XmdsVirtual target, System.Object data)
        {
            XmdsBuffPack xmdsBuffPack = XmdsBuffFactory.GetInstance().GetXmdsBuffPack(Buff_1);
            List<XmdsBuffBase> xmdsBuffList = xmdsBuffPack.GetXmdsBuffList();
            // Row i configures buff i. Column 0 is the property type, column 1 is the percent
            // flag, stored as 1 or 0 by Convert.ToInt32 and read back with Convert.ToBoolean, and
            // column 2 is the value. A pack with more than three buffs would index past PropInfo's
            // rows and throw.
            for (int i = 0; i < xmdsBuffList.Count; i++)
            {
                XmdsBuff_PropChange xmdsBuff_PropChange = (XmdsBuff_PropChange)xmdsBuffList[i];
                xmdsBuff_PropChange.CurentChangeType = PropInfo[i, 0];
                xmdsBuff_PropChange.IsPercent = Convert.ToBoolean(PropInfo[i, 1]);
                xmdsBuff_PropChange.CurrentValue = PropInfo[i, 2];
            }

            // Read before BindTemplateAndDispose, which nulls mBuffTemplate.
            BuffTemplate tt = xmdsBuffPack.mBuffTemplate;
            tt.IsHarmful = false;
            tt.FirstTimeEnable = false;
            (tt.Properties as XmdsBuffProperties).Dispelled = false;

            xmdsBuffPack.BindTemplateAndDispose();
            target.mUnit.addBuff(tt, target.mUnit, false);
        }
    }
}
