/*
 * Supplies defaults for the plugin's battle events: event ID -1, an initialisation hook that
 * returns true, and an empty trigger hook that TriggerEvent forwards to.
 */
using System;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommon.Plugin;

namespace SydeTix.Plugin.FunctionEvent
{
    public class XmdsBattleFunctionEventBase : BattleFunctionEvent
    {
        public override int GetEventID()
        {
            return -1;
        }
        public override void Init()
        {
            // A false result from a subclass's OnInit is logged as an error, but Init itself does
            // not fail or throw.
            if (!OnInit())
            {
                this.LogError(null);
            }
        }
        protected virtual bool OnInit()
        {
            return true;
        }
        public override void TriggerEvent(XmdsVirtual target, System.Object data)
        {
            OnTriggerEvent(target, data);
        }
        protected virtual void OnTriggerEvent(XmdsVirtual target, System.Object data)
        {
        }
    }
}
