/*
 * Implements a summoning skill: on damage stage 1 it spawns a level-dependent number of summon
 * units in front of the caster. For player casters it first removes timed-out summons to make room
 * under a level-dependent cap. OnSkillAutoLaunchTest checks the same cap and blocks automatic
 * casting once a player already has that many summons. No damage formula is used, and the counts,
 * lifetimes and threat all come from static values that OnInitSkillParam loads from the skill's
 * XLS row.
 */
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonLang.Vector;



using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.Units;
using XmdsCommonServer.XLS.Data;

using SydeTix.Plugin.Buffs;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Plugin.Skills.Priest
{
    public class Priest_500030 : XmdsSkillBase
    {
        public static int ID = 500030;//技能的定义ID

        #region 技能用到的数值由XLS读出来的数值

        /// <summary>
        /// Cap on a player's live summons. callMonster compares it against the current count plus
        /// the new units, while OnSkillAutoLaunchTest compares it against the current count alone.
        /// </summary>
        public static XmdsSkillValue SummonLimit;
        public static XmdsSkillValue SummonUnit_LifeTime;
        public static XmdsSkillValue ThreatValue;
        /// <summary>
        /// Number of units spawned per cast at the caster's skill level.
        /// </summary>
        public static XmdsSkillValue SumUnitCount;

        #endregion

        #region 技能用的到的其他参数
        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Magic;
        #endregion


        #region Override

        //技能编号
        public override int SkillID
        {
            get { return ID; }
        }

        //技能攻击类型
        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        //技能仇恨值
        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }

        protected override void OnRegistEvent()
        {
            RegistEvent(EventType.UseFormluaType, OnUseFormluaTypeEvent);

            base.OnRegistEvent();
        }
        private void OnUseFormluaTypeEvent(BattleParams param)
        {
            // With FormulaType.None the hit goes through no damage or heal formula; the skill's
            // effect is the summoning in OnSkillLogicEvent.
            param.UseFormulaType = BattleParams.FormulaType.None;
        }

        #endregion

        //刷怪逻辑
        protected override void OnSkillLogicEvent(BattleParams param)
        {
            if (param.AtkProp.DamagePerID == 1)
            {
                callMonster(param, SummonUnit_ID);
            }
        }

        #region 刷怪逻辑
        public static int SummonUnit_ID = 500030;

        /// <summary>
        /// Distance that each summon is placed ahead of the caster along the caster's facing, in
        /// the same units as unit coordinates.
        /// </summary>
        public static int SummonDistance = 2;//召唤的怪与人的距离

        //召喚怪物
        protected void callMonster(BattleParams param, int templateID)
        {
            UnitInfo unitInfo = XmdsBattleSkill.GetUnitInfo(templateID);
            int maxSummon = GetTargetFormulaValue(param.GameSkill.SkillLevel, SummonLimit);
            int count = GetTargetFormulaValue(param.GameSkill.SkillLevel, SumUnitCount);
            // The summon list exists only on player casters; for other casters the trimming and
            // list bookkeeping below are skipped and the units are simply spawned.
            XmdsVirtual_Player player = param.Attacker as XmdsVirtual_Player;
            XmdsVirtual_SummonUnit freeSummon = null;

            //刪掉時間到期的
            if (player != null)
            {
                //找出可以刪掉的隨身寵
                int ct = player.GetSummonUnitListCount();
                // Example: a cap of 3 with 3 current summons and 1 new unit gives 3 + 1 > 3, so
                // one timed-out summon is killed and ct drops to 2, which ends the loop. If no
                // summon has timed out, the loop breaks and the new units are still spawned, so
                // the list can go past the cap.
                while (ct + count > maxSummon)
                {
                    freeSummon = player.GetFirstTimesupSummonUnit();
                    if (freeSummon != null)
                    {
                        (freeSummon.mUnit as XmdsInstanceSummonUnit).kill(null, false);
                        // The local count is decremented here rather than read again from the
                        // player's list.
                        ct--;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            
            for (int i = 0; i < count; i++)
            {
                AddUnitEvent e = null;
                // LifeTimeMS is written onto the same UnitInfo object on every pass, before
                // AddUnit is given it.
                unitInfo.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, SummonUnit_LifeTime);
                // The position restarts from the caster on every pass, so all summons of one cast
                // are placed at the same point SummonDistance ahead.
                Vector2 pos = new Vector2(param.Attacker.mUnit.X, param.Attacker.mUnit.Y);
                MoveLinear(param.Attacker.mUnit, ref pos, SummonDistance, param.Attacker.mUnit.Direction);
                XmdsInstanceSummonUnit unit = param.Attacker.mUnit.Parent.AddUnit(unitInfo, unitInfo.Name, param.Attacker.mUnit.Force,
                                                     param.Attacker.GetUnitLv(), pos.X,
                                                     pos.Y,
                                                     param.Attacker.mUnit.Direction,
                                                     out e
                                                     , param.Attacker.mUnit) as XmdsInstanceSummonUnit;
              
                XmdsVirtual virtualUnit = unit.Virtual as XmdsVirtual;
                // Copies properties from the caster onto the summon. The spawn event's sync name
                // is then taken from the summon's server data instead of unitInfo.Name.
                XmdsBattleHelper.SetSummonUnitProp(virtualUnit, param.Attacker);
                e.Sync.Name = virtualUnit.mProp.ServerData.BaseInfo.name;
                unit.SummonerUnit = param.Attacker.mUnit;

                if (player != null)
                {
                    // Adds the summon to the player's list, the list whose count the cap checks
                    // read.
                    player.AddSummonUnitList(unit.Virtual as XmdsVirtual_SummonUnit);
                }
            }
           
        }

        #endregion
        
        #region normal  Method

        //处理从XLS来得参数
        protected override void OnInitSkillParam()
        {
            XmdsSkillData xmdsSkillData = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = xmdsSkillData.GetAtkType();
            InitData(xmdsSkillData, out SummonLimit, XmdsSkillData.XmdsSkillDataKey.skillParam_1);
            InitData(xmdsSkillData, out SummonUnit_LifeTime, XmdsSkillData.XmdsSkillDataKey.buffLifeTime_1);
            InitData(xmdsSkillData, out SumUnitCount, XmdsSkillData.XmdsSkillDataKey.skillParam_5);
            InitData(xmdsSkillData, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.threatValue);
        }

        /// <summary>
        /// Returns false only when the launcher is a player, has this skill, and already has at
        /// least SummonLimit summons at that skill level; in every other case auto-launch goes
        /// ahead. Timed-out summons still count here, whereas callMonster can remove them.
        /// </summary>
        protected override bool OnSkillAutoLaunchTest(InstanceUnit.SkillState ss, XmdsVirtual launcher)
        {
            bool ret = true;
            GameSkill gameSkill = launcher.SkillHelper.GetGameSkill(ss.Data.ID);

            if (gameSkill != null && launcher is XmdsVirtual_Player)
            {
                int maxSummon = GetTargetFormulaValue(gameSkill.SkillLevel, SummonLimit);
                int ct = (launcher as XmdsVirtual_Player).GetSummonUnitListCount();
                if (ct >= maxSummon)
                {
                    ret = false;
                }
            }
            return ret;
        }

        #endregion
    }
}
