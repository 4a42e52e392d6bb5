/*
 * Summons a batch of template-17110 units around the caster on the first damage step of each cast;
 * each unit guards the caster and has a lifetime set by skill level. OnInitSkillParam loads the
 * static values from the skill data row, and every handler evaluates them at the caster's skill
 * level. When the caster is an XmdsVirtual_Monster, callMonster kills summons from
 * GetFirstTimesupSummonUnit until the batch fits under the cap. It then adds each new unit to the
 * summon list that the next cast counts.
 */
using XmdsCommonServer.XLS.Data;
using XmdsCommonServer.Plugin;
using static XmdsCommonServer.Plugin.XmdsVirtual;

using CommonAI.RTS.Manhattan;
using CommonAI.Zone.Instance;
using CommonAI.Zone;

using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;


using XmdsCommon.Plugin;
using XmdsCommon;

using XmdsCommonServer.Plugin.Units;

namespace SydeTix.Plugin.Skills.Monster
{
    //------------------------------------------------
    //  特殊战技
    //
    //  doge 乌贼制造大象  1710002  召唤物
    //
    //------------------------------------------------
    public class Monster_1710002 : XmdsSkillBase
    {
        //---------------------------------------
        //  战技初始参数
        //
        public static int ID = 1710002;
        public static AttackType AtkType_1 = AttackType.RANGED;

        public static int SummonUnit_ID = 17110;       //召唤物ID

        public static XmdsSkillValue SummonLimit;       //召唤物数量上限
        public static XmdsSkillValue SummonUnit_LifeTime;  //召唤物 存活时间 

        public static XmdsSkillValue ThreatValue;   //仇恨值加成
        public static XmdsSkillValue SumUnitCount;  //召唤物单次施法 添加数量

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
            //争对目标的公式计算
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }


        protected override void OnRegistEvent()
        {
            RegistEvent(EventType.UseFormluaType, new ScriptHandler(OnUseFormluaTypeEvent));

            base.OnRegistEvent();
        }

        private void OnUseFormluaTypeEvent(BattleParams param)
        {
            param.UseFormulaType = BattleParams.FormulaType.None;
        }


        /// <summary>
        /// Summoning happens only on the step whose DamagePerID is 1; other damage steps of the
        /// cast skip it.
        /// </summary>
        protected override void OnSkillLogicEvent(BattleParams param)
        {
            //如果是首发攻击
            if (param.AtkProp.DamagePerID == 1)
            {
                callMonster(param, SummonUnit_ID);
            }
        }

        /// <summary>
        /// Evaluates the cap and the batch size at the current level, evicts to make room, then
        /// spawns. Example: cap 4, three alive, batch 3. Since 3 + 3 &gt; 4, one is killed (2 + 3
        /// &gt; 4) and then another (1 + 3 = 4); three new units fill the list back to 4.
        /// </summary>
        protected void callMonster(BattleParams param, int templateID)
        {
            #region 添加 召唤物
            UnitInfo unitInfo = XmdsBattleSkill.GetUnitInfo(templateID);

            //主人最大 召唤物数量  取公式里(总数 小于等于 上限)
            int summonLimit = GetTargetFormulaValue(param.GameSkill.SkillLevel, SummonLimit);

            //添加 召唤物 数量  取公式 总数
            int sumUnitCount = GetTargetFormulaValue(param.GameSkill.SkillLevel, SumUnitCount);

            
            XmdsVirtual_Monster vMonster = null;

            // Eviction and summon-list bookkeeping need a monster caster; any other attacker
            // spawns the batch with neither.
            vMonster = param.Attacker as XmdsVirtual_Monster;
            XmdsVirtual vSummon = null;

            if (vMonster != null)
            {
                int summonCount = vMonster.GetSummonUnitListCount();

                //如果总量超过上限了 
                while (summonCount + sumUnitCount > summonLimit)
                {
                    //删除最他锦召唤单位
                    vSummon = vMonster.GetFirstTimesupSummonUnit();
                    // When the batch alone is larger than the cap, summons are killed until
                    // GetFirstTimesupSummonUnit returns null and the loop breaks; the whole batch
                    // is still spawned below.
                    if (vSummon != null)
                    {
                        vSummon.mUnit.kill(null);

                        summonCount--;  //删除一个少一个
                    }
                    else
                    {
                        break;
                    }
                }
            }



            for (int i = 0; i < sumUnitCount; i++)
            {
                #region old
                //召唤物的召唤点  应该为 野怪的位置
                AstarManhattan.MMapNode near = param.Attacker.mUnit.Parent.PathFinder.FindNearRandomMoveableNode(param.Attacker.mUnit.RandomN, param.Attacker.mUnit.X, param.Attacker.mUnit.Y, 2f, true);

                // The node above is chosen among moveable nodes near the caster, using its RandomN
                // and a range argument of 2, so each unit in the batch gets a separate pick.
                AddUnitEvent evt = null;

                unitInfo.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, SummonUnit_LifeTime);

                // Spawns on the caster's force at its level and direction, passing the caster's
                // unit last; the cast to XmdsInstanceMonster is what guardUnit and the summon list
                // use.
                XmdsInstanceMonster unitMonster = param.Attacker.mUnit.Parent.AddUnit(unitInfo, unitInfo.Name, param.Attacker.mUnit.Force,
                                                                        param.Attacker.GetUnitLv(), near.PosX, near.PosY, param.Attacker.mUnit.Direction, out evt, param.Attacker.mUnit) as XmdsInstanceMonster;






                XmdsVirtual vSummonUnit = unitMonster.Virtual as XmdsVirtual;

                //跟随召主者
                unitMonster.guardUnit(param.Attacker.mUnit);


                // This list entry is what GetSummonUnitListCount returns on the next cast, so the
                // cap check counts these units.
                if (vMonster != null)
                {
                    //将召唤物 添加到  虚拟单位的  召唤物List 里
                    //统计主人单位的召唤单位的数量
                    vMonster.AddSummonUnitList(unitMonster.Virtual as XmdsVirtual);
                }


                #endregion
            }
            #endregion
        }




        /// <summary>
        /// Must run before any cast, because the handlers read the statics it fills; note that the
        /// batch size is read from the AttackPer_Up_2 key.
        /// </summary>
        protected override void OnInitSkillParam()
        {
            XmdsSkillData info = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);

            AtkType_1 = info.GetAtkType();

            //主人最大 召唤物数量  取公式里(总数 小于等于 上限)
            InitData(info, out SummonLimit, XmdsSkillData.XmdsSkillDataKey.summon_value);

            //召唤物 存活时间
            InitData(info, out SummonUnit_LifeTime, XmdsSkillData.XmdsSkillDataKey.attach_time);

            //召唤物数量
            InitData(info, out SumUnitCount, XmdsSkillData.XmdsSkillDataKey.AttackPer_Up_2);

            InitData(info, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.hate_val);
        }
    }
}
