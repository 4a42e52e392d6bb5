/*
 * Summons helper units for a monster. On damage segment 1 it spawns SumUnitCount units from the
 * fixed template SummonUnit_ID near the caster, each set to guard the caster and given a lifetime
 * from SummonUnit_LifeTime. When the caster is an XmdsVirtual_Monster, it first kills that
 * monster's expired summons until the new batch fits under SummonLimit, then records each new unit
 * in its summon list. Limit, count and lifetime are evaluated at the skill level, and the damage
 * formula type is set to None.
 */
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;
using CommonAI.Zone;
using XmdsCommonServer.Plugin.Units;

namespace SydeTix.Plugin.Skills.Monster
{
    /// <summary>
    /// 近战物理攻击m幻影
    /// </summary>
    public class Monster_5270302 : XmdsSkillBase
    {

        //伤害类型，对应表 CommonServer/XLS/Relation/link_damagetype.xml
        public static int ID = 5270302;

        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Magic;            //攻击类型
        /// <summary>
        /// Unlike the other parameters, the summoned template is fixed here and not read from the
        /// skill table.
        /// </summary>
        public static int SummonUnit_ID = 52704;                             //召唤物ID
        public static XmdsSkillValue SummonLimit;           //最大召唤数量
        public static XmdsSkillValue SummonUnit_LifeTime;     //召唤物持续存在时间（毫秒）
        public static XmdsSkillValue ThreatValue;           //仇恨值
        public static XmdsSkillValue SumUnitCount;          //单次召唤数量

        public override int SkillID
        {
            get 
            {
                return ID; 
            }
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = this.GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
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

        protected override void OnSkillLogicEvent(BattleParams param)   //通过判定
        {
            // Other damage segments do nothing in this handler.
            if (param.AtkProp.DamagePerID == 1)    //技能第一段
            {
                callMonster(param, SummonUnit_ID);
            }
        }

        protected void callMonster(BattleParams param, int templateID)
        {
            UnitInfo unit = XmdsBattleSkill.GetUnitInfo(templateID);

            int sumLimit = GetTargetFormulaValue(param.GameSkill.SkillLevel, SummonLimit);
            int sumUnitCount = GetTargetFormulaValue(param.GameSkill.SkillLevel, SumUnitCount);

            //删除过时的召唤物
            XmdsVirtual_Monster sumHandle = param.Attacker as XmdsVirtual_Monster;
            XmdsVirtual v = null;
            // A caster that is not an XmdsVirtual_Monster skips pruning, and its summons are never
            // added to a list.
            if (sumHandle != null)
            {
                int count = sumHandle.GetSummonUnitListCount();
                // Example: with a limit of 3, 3 live summons and 2 per cast, kills bring the count
                // to 2 and then 1, and the loop stops at 1 + 2 = 3. If no expired summon remains,
                // the loop breaks and the batch can push the total over the limit.
                while (count + sumUnitCount > sumLimit)
                {
                    v = sumHandle.GetFirstTimesupSummonUnit();
                    if (v != null)
                    {
                        v.mUnit.kill();
                        // Only the local count drops; the list size is not queried again.
                        count--;
                    }
                    else
                    {
                        break;
                    }
                }
            }

            for (int i = 0; i < sumUnitCount; i++)
            {
                //计算出生位置
                var pos = param.Attacker.mUnit.Parent.PathFinder.FindNearRandomMoveableNode(param.Attacker.mUnit.RandomN, param.Attacker.mUnit.X, param.Attacker.mUnit.Y, 2, true);
                
                AddUnitEvent evt = null;
                //召唤幻影武士
                unit.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, SummonUnit_LifeTime);
                // Each summon joins the caster's force at the caster's unit level, faces the
                // caster's direction, and gets the caster's unit as the last argument.
                var temp = param.Attacker.mUnit.Parent.AddUnit(unit, unit.Name, param.Attacker.mUnit.Force, param.Attacker.GetUnitLv(), pos.PosX, pos.PosY, param.Attacker.mUnit.Direction, out evt, param.Attacker.mUnit) as XmdsCommonServer.Plugin.Units.XmdsInstanceMonster;
                temp.guardUnit(param.Attacker.mUnit);

                if (sumHandle != null)
                {
                    sumHandle.AddSummonUnitList((temp.Virtual as XmdsVirtual));
                }
            }
        }

        protected override void OnInitSkillParam()
        {
            XmdsCommonServer.XLS.Data.XmdsSkillData info = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = info.GetAtkType();

            this.InitData(info, out SummonLimit, XmdsSkillData.XmdsSkillDataKey.Product_Qut);
            this.InitData(info, out SummonUnit_LifeTime, XmdsSkillData.XmdsSkillDataKey.Duration);
            this.InitData(info, out SumUnitCount, XmdsSkillData.XmdsSkillDataKey.ListProduct15);

            this.InitData(info, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
        }

    }
}
