/*
 * Supplies a monster skill's damage percentage, attack type and threat from data. OnInitSkillParam
 * loads DP_1, DP_up and THREAT for ID into static fields and replaces the default attack type with
 * the one in the data row. The battle callbacks then read those fields at the skill's level into
 * BattleParams. The fields are static, so all instances share them.
 */
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.XLS.Data;
using static XmdsCommonServer.Plugin.XmdsVirtual;

namespace SydeTix.Plugin.Skills.Monster
{
    public class Monster_10340522 : XmdsSkillBase
    {
        #region 属性

        /// <summary>
        /// 技能ID
        /// </summary>
        public static int ID = 10340522;

        /// <summary>
        /// 参数1加成
        /// </summary>
        public static XmdsSkillValue DP_1;
        /// <summary>
        /// 参数1的加成加成
        /// </summary>
        public static XmdsSkillValue DP_up;
        /// <summary>
        /// 参数2加成
        /// </summary>
        public static XmdsSkillValue DM_1;
        

        /// <summary>
        /// 技能释放攻击类型
        /// </summary>
        public static AttackType AtkType_1 = AttackType.MagicAttack;
        

        /// <summary>
        /// 仇恨值 
        /// </summary>
        public static XmdsSkillValue ThreatValue;

        #endregion 属性

        #region 技能接口

        /// <summary>
        /// [技能]属性
        /// </summary>
        public override int SkillID
        {
            get { return ID; }
        }

        /// <summary>
        /// [伤害]加成
        /// </summary>
        protected override void OnSkillDamagePerEvent(BattleParams param)
        {
            // CalDamagePer gets both DP values and the skill level. Its int result becomes
            // SkillDamagePer unchanged, so a change of level moves the percentage through the data
            // alone.
            int skill_dmg_per = CalDamagePer(DP_1, DP_up, param.GameSkill.SkillLevel );
            param.SkillDamagePer =  skill_dmg_per;
         }
       

        /// <summary>
        /// [技能]类型
        /// </summary>
        protected override void OnAttackTypeEvent(BattleParams param)
        {
            param.AttackType = AtkType_1;
        }

        /// <summary>
        /// [技能]仇恨
        /// </summary>
        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.SkillLevel, ThreatValue);
        }


        protected override void OnInit(GameSkill info, XmdsCommonServer.Plugin.XmdsVirtual unit, ref CommonAI.Zone.SkillTemplate template)
        {
            // Only the base setup runs here. This skill registers no buff of its own.
            base.OnInit(info, unit, ref template);
        }

        protected override void OnInitSkillParam()
        {
            XmdsSkillData sdata = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            // The row's attack type overwrites the MagicAttack initializer, which holds only until
            // this line runs.
            AtkType_1 = sdata.GetAtkType();
            //  初始化伤害
           InitData(sdata, out DP_1, XmdsSkillData.XmdsSkillDataKey.DP_1);
            //初始化伤害加成
            InitData(sdata, out DP_up, XmdsSkillData.XmdsSkillDataKey.DP_up);

            //初始化仇恨
            InitData(sdata, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.THREAT);
        }

        #endregion 技能接口
    }
}
