/*
 * Two battle events that manage a player's area-of-interest grouping. Event 10003 builds an
 * XmdsPlayerAOI from the trigger data and attaches it to the player and, optionally, to nearby
 * teammates. It then spawns the listed units into the same grouping and tears the grouping down
 * from the player once no unit of the configured force remains. Event 10004 only detaches the
 * player's grouping. Both ignore targets whose unit is not an InstancePlayer.
 */
using System;
using System.Collections.Generic;
using CommonLang;
using CommonAI.Zone.Helper;
using CommonAI.Zone.Instance;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;

namespace SydeTix.Plugin.FunctionEvent
{
    public class XmdsBattleFunctionEventAOI_10003 : XmdsBattleFunctionEventBase
    {
        public static int EventID = 10003;
        /// <summary>
        /// Radius around the triggering player that decides which teammates join the grouping.
        /// </summary>
        public static int TeamRadius = 5;
        public class ParamsData
        {
            public bool bindTeam;
            public bool canSeeMe;
            public bool canSeeOther;
            public bool deadExit;
            public int killForce;
            public List<UnitCreateInfo> units;
            
            public struct UnitCreateInfo
            {
                public int id;
                public int force;
                public bool relativePos;
                public float x;
                public float y;
            }
        }
        private ParamsData mParams;
        public override int GetEventID()
        {
            return EventID;
        }
        protected override bool OnInit()
        {
            return true;
        }
        public override object CreateParams()
        {
            return new ParamsData();
        }
        /// <summary>
        /// Returns defaultVal for a null dictionary or a missing key. Otherwise it converts with
        /// Convert.ChangeType, which throws when the value cannot be converted to T.
        /// </summary>
        private T ObjectDict2ValueByKey<T>(IDictionary<string, object> dict, string key, T defaultVal)
        {
            if (dict == null)
            {
                return defaultVal;
            }
            object v;
            if (dict.TryGetValue(key, out v))
            {
                return (T)Convert.ChangeType(v, typeof(T));
            }
            else
            {
                return defaultVal;
            }
        }
        protected override void OnTriggerEvent(XmdsVirtual target, System.Object data)
        {
            if (!(target.mUnit is InstancePlayer)) return;
            InstancePlayer player = target.mUnit as InstancePlayer;
            // data must be a ParamsData, or the cast throws. The field is overwritten on every
            // trigger.
            mParams = (ParamsData)data;
            XmdsPlayerAOI aoi = new XmdsPlayerAOI(player,
                mParams.canSeeMe, mParams.canSeeOther);
            player.setAoiStatus(aoi);
            // Copied into a local so the leave handler below keeps this trigger's force even if
            // mParams is replaced by a later trigger.
            int findForce = mParams.killForce;
            aoi.DeadExit = mParams.deadExit;
            ObjectAoiStatus.OnObjectLeaveHandler onObjectLeave = delegate
            {
                // Runs whenever an object leaves. When the last unit of killForce is gone, the
                // grouping is cleaned up and removed from the triggering player.
                if (aoi.GetUnitCountByForce(findForce) == 0)
                {
                    aoi.Cleanup();
                    player.setAoiStatus(null);
                }
            };
            aoi.OnObjectLeave += onObjectLeave;
            InstanceZone zone = player.Parent;
            if (mParams.bindTeam && target.TeamListCount > 0)
            {
                IList<string> temp = target.TeamList;
                foreach (var s in temp)
                {
                    InstancePlayer teamPlayer = zone.getPlayerByUUID(s);
                    // A teammate joins when the circle of radius TeamRadius around the player
                    // overlaps the teammate's body circle. Teammates not found in the zone are
                    // skipped.
                    if (teamPlayer != null &&
                        CMath.intersectRound(player.X, player.Y, TeamRadius,
                        teamPlayer.X, teamPlayer.Y, teamPlayer.Info.BodySize))
                    {
                        teamPlayer.setAoiStatus(aoi);
                    }
                }
            }
            if (mParams.units != null)
            {
                foreach (var unit in mParams.units)
                {
                    var unitInfo = zone.Templates.getUnit(unit.id);
                    if (unitInfo == null) continue;
                    float x = unit.x;
                    float y = unit.y;
                    // With relativePos set, the coordinates are offsets from the player: a player
                    // at (10, 10) with offsets (3, 4) places the unit at (13, 14).
                    if (unit.relativePos)
                    {
                        x = player.X + unit.x;
                        y = player.Y + unit.y;
                    }
                    // Angle of the vector from the spawn point to the player, passed to AddUnit.
                    // For the example above it is atan2(-4, -3).
                    float rad = (float)Math.Atan2(player.Y - y, player.X - x);
                    var u = zone.AddUnit(unitInfo, "打木桩",
                        (byte)unit.force, player.Level, x, y, rad, null);
                    // Spawned units join the player's grouping, which is the aoi set above. Units
                    // whose template is missing or that fail to spawn are skipped.
                    if (u != null)
                        u.setAoiStatus(player.AoiStatus);
                }
            }
        }
    }

    internal class XmdsBattleFunctionEventAOI_10004 : XmdsBattleFunctionEventBase
    {
        public static int EventID = 10004;
        public override int GetEventID()
        {
            return EventID;
        }
        protected override bool OnInit()
        {
            return true;
        }
        protected override void OnTriggerEvent(XmdsVirtual target, System.Object data)
        {
            if (!(target.mUnit is InstancePlayer)) return;
            InstancePlayer player = target.mUnit as InstancePlayer;
            player.setAoiStatus(null);
        }
    }
}
