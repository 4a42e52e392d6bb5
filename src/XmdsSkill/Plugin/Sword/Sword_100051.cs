/*
 * Implements the follow-up skill 100051, which Sword_100050 adds to the unit. It deals damage
 * scaled from its own table row. Once its launch finishes, it removes the buffs placed by
 * Sword_100050 and Sword_101050. OnInitSkillParam fills the static damage values that
 * OnSkillDamagePerEvent reads.
 */
using SydeTix.Plugin.Skills;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using CommonAI.Zone;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;

using CommonAI.Zone.Instance;
using XmdsCommonServer.XLS.Data;

namespace SydeTix.Plugin.Skills.Sword
{
    /// <summary>
    /// 乱舞
    /// </summary>
    public class Sword_100051 : XmdsSkillBase
    {
        public static int ID = 100051;

        public static XmdsVirtual.AttackType AtkType_1 = XmdsVirtual.AttackType.Swords;

        //锐度1技能变量
        public static XmdsSkillValue DP_1;
        public static XmdsSkillValue DP_up;


        public override int SkillID
        {
            get { return ID; }
        }

        /// <summary>
        /// 技能伤害变量
        /// </summary>
        /// <param name="param"></param>
        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            int damagePer = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel);

            param.SkillDamagePer = damagePer;

        }

        /// <summary>
        /// 攻击类型
        /// </summary>
        /// <param name="param"></param>
        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        protected override void OnInit(GameSkill info, XmdsVirtual unit, ref SkillTemplate template)
        {
            // Registers the launch-over callback with true as the last argument. The callback
            // compares the launched skill's ID itself before acting.
            unit.RegistLaunchSkillOver(OnLaunchSkillOver, info,true);
        }
        protected virtual int OnLaunchSkillOver(int costEnergy, XmdsVirtual attacker, InstanceUnit.SkillState state)
        {
            if (state.Data.ID == SkillID)
            {
                // Both buffs are removed when this skill finishes, so the Sword_100050 buff and
                // the Sword_101050 hit buff end with the follow-up cast. costEnergy is returned
                // unchanged in every case.
                attacker.mUnit.removeBuff(Sword_100050.Buff_ID, "code");
                attacker.mUnit.removeBuff(Sword_101050.Buff_11, "code");
            }
            return costEnergy;
        }

        //初始化锐度1乱舞
        protected override void OnInitSkillParam()
        {
            XmdsSkillData skillPram = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            AtkType_1 = skillPram.GetAtkType();
            InitData(skillPram, out DP_1, XmdsSkillData.XmdsSkillDataKey.SKILLATTR6);
            InitData(skillPram, out DP_up, XmdsSkillData.XmdsSkillDataKey.SKILLATTR7);
        }

      
    }
}
