/*
 * Implements a monster skill that summons helper units around the caster and uses no damage
 * formula. OnRegistEvent hooks the formula-type event to set FormulaType.None. OnSkillLogicEvent
 * calls callMonster only for the hit entry whose DamagePerID is 1. callMonster first kills summons
 * returned by GetFirstTimesupSummonUnit until the new batch fits under the level-based cap. It
 * then spawns SumUnitCount units from template 60004 near the caster, each with a data-driven
 * lifetime, in the caster's force and guarding the caster. The cap, the count and the lifetime are
 * static values loaded in OnInitSkillParam.
 */
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using SydeTix.Plugin.Buffs;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin.Units;
using CommonAI.Zone;
using CommonAI;
using CommonAI.Zone.Instance;

//统帅 昆虫重吼	
//召唤怪物有生命周期。召唤上限(参考配数据)
namespace SydeTix.Plugin.Skills.Monster
{
    public class Monster_10120102 : XmdsSkillBase
    {
        public static int ID = 10120102;

        public override int SkillID { get { return ID; } }

        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.FarAtk;
        public static int SummonUnit_ID = 60004;

        public static XmdsSkillValue SummonLimit;//召唤单位上限
        public static XmdsSkillValue SummonUnit_LifeTime;//召唤单位生命时间
        public static XmdsSkillValue ThreatValue;
        public static XmdsSkillValue SumUnitCount;

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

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
            param.UseFormulaType = BattleParams.FormulaType.None;
        }

        //召唤小怪
        protected override void OnSkillLogicEvent(BattleParams param)
        {
            // Hit entries of the same cast with any other DamagePerID summon nothing.
            if (param.AtkProp.DamagePerID == 1)
            {
                callMonster(param, SummonUnit_ID);
            }
        }

        /// <summary>
        /// 召唤怪物
        /// </summary>
        /// <param name="param"></param>
        protected void callMonster(BattleParams param, int templateID)
        {
            UnitInfo tempUnitInfo = XmdsBattleSkill.GetUnitInfo(templateID); 
       
            // Example: with a cap of 5, 3 summons alive and 3 to summon, 3+3 is greater than 5, so
            // one summon is killed and the count drops to 2; then 2+3 equals 5 and the loop stops.
            int summonLimit = GetTargetFormulaValue(param.GameSkill.SkillLevel, SummonLimit);//召唤单位上限
            int sumUnitCount = GetTargetFormulaValue(param.GameSkill.SkillLevel, SumUnitCount);
            XmdsVirtual_Monster virtual_monster = param.Attacker as XmdsVirtual_Monster;
            XmdsVirtual sumUnit = null;
            // Only monster casters keep a summon list, so for any other attacker the cap is not
            // enforced and the new units are not recorded.
            if (virtual_monster != null)
            {
                int currentCount = virtual_monster.GetSummonUnitListCount();
                while (currentCount + sumUnitCount > summonLimit)
                {
                    sumUnit = virtual_monster.GetFirstTimesupSummonUnit();
                    if (sumUnit != null)
                    {
                        // The unit is killed with no killer, and currentCount is lowered locally
                        // instead of being read again from the list.
                        sumUnit.mUnit.kill(null, false, null);
                        currentCount--;
                    }
                    else
                    {
                        // With no summon left to remove, the loop would never end, so it stops
                        // here even though the cap is still exceeded.
                        break;
                    }
                }
            }

            for (int i = 0; i < sumUnitCount; i++)
            {
                // A random walkable node within 2f of the caster is picked for each summon, so the
                // units spread out.
                CommonAI.RTS.Manhattan.AstarManhattan.MMapNode node = param.Attacker.mUnit.Parent.PathFinder.FindNearRandomMoveableNode(param.Attacker.mUnit.RandomN, param.Attacker.mUnit.X, param.Attacker.mUnit.Y, 2f, true);
                AddUnitEvent addUnitEvent = null;

                // The same template object is reused for every AddUnit, so its lifetime is set
                // before each spawn.
                tempUnitInfo.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, SummonUnit_LifeTime);
                XmdsInstanceMonster monster = param.Attacker.mUnit.Parent.AddUnit(tempUnitInfo, tempUnitInfo.Name, param.Attacker.mUnit.Force, param.Attacker.GetUnitLv(), node.PosX, node.PosY, param.Attacker.mUnit.Direction, out addUnitEvent, param.Attacker.mUnit) as XmdsInstanceMonster;
                XmdsVirtual sum = monster.Virtual as XmdsVirtual; 
                monster.guardUnit(param.Attacker.mUnit);

                if (virtual_monster != null)
                {
                    // Recording the summon lets the next cast count it against the cap.
                    virtual_monster.AddSummonUnitList(monster.Virtual as XmdsVirtual);
                }
            }
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData xsd = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = xsd.GetAtkType();
            // The cap comes from the EffectType_M column and the number of units per cast from
            // SumTimes.
            InitData(xsd, out SummonLimit, XmdsSkillData.XmdsSkillDataKey.EffectType_M);
            InitData(xsd, out SummonUnit_LifeTime, XmdsSkillData.XmdsSkillDataKey.HarmfulTime);
            InitData(xsd, out SumUnitCount, XmdsSkillData.XmdsSkillDataKey.SumTimes);
            InitData(xsd, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }
    }
}
