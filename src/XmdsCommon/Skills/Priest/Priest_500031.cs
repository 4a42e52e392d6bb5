/*
 * Handles hits made by a summoned unit and chooses its behaviour by the attack's DamagePerID. Kind
 * 1 is a plain magic hit with a fixed damage percent and fixed threat. Kind 2 is the bomb: its
 * damage percent, damage modifier, threat and slow chance all come from Priest_502030's static
 * values, evaluated at the summon master's talent level of that skill. Kind 2 therefore needs
 * Priest_502030.OnInitSkillParam to have loaded those values, and it needs a master to be found.
 * With no master, the kind-2 values are left unset.
 */
using CommonAI.Zone.Instance;
using XmdsCommon.Plugin;
using CommonAI.Zone;
using XmdsCommonServer.XLS.Data;
using SydeTix.Plugin.Buffs;
using static XmdsCommon.Plugin.XmdsBuffProperties;




namespace SydeTix.Plugin.Skills.Priest
{
    public class Priest_500031 :XmdsSkillBase
    {
        /// <summary>
        /// The bomb is scaled by the summon master's talent level of this skill.
        /// </summary>
        public static int SrcSkillID = Priest_502030.ID;

        public static int ID = 500031;
        /// <summary>
        /// Fixed value handed to CalDamagePer for kind-1 hits, with zero per-level growth.
        /// </summary>
        public static int DP = 10000;
        public static int ThreatValue = 10000;

        public static XmdsCommonServer.Plugin.XmdsVirtual.AttackType AtkType_1 = XmdsCommonServer.Plugin.XmdsVirtual.AttackType.Mag;
        public static XmdsCommonServer.Plugin.XmdsVirtual.AttackType AtkType_2 = XmdsCommonServer.Plugin.XmdsVirtual.AttackType.Mag;


        public override int SkillID
        {
            get { return ID; }
        }

        protected override void OnSkillDamagePerEvent(BattleParams param)
        {

            if (param.AtkProp.DamagePerID == 1)
            {
                int dp = CalDamagePer(DP, 0, param.GameSkill.SkillLevel);
                param.SkillDamagePer = dp;
            }
            else if (param.AtkProp.DamagePerID == 2)//bomb damageper
            {
                XmdsCommonServer.Plugin.XmdsVirtual virtul = XmdsCommonServer.Plugin.XmdsBattleHelper.GetSummonMaster(param.Attacker);

                if (virtul != null)
                {
                    // The level comes from the master's skill helper, not from the summon's own
                    // skill level.
                    int lv = virtul.SkillHelper.GetGameSkill(SrcSkillID).TalentSkillLevel;

                    // The base and growth values are first resolved at the master's level, then
                    // passed to CalDamagePer together with that same level.
                    int dp = CalDamagePer(GetTargetFormulaValue(lv,Priest_502030.DP_1),GetTargetFormulaValue(lv,Priest_502030.DP_up), lv);
                    
                    param.SkillDamagePer = dp;
                }
            }
        }


        protected override void OnskillDamageModifyEvent(BattleParams param)
        {
            if (param.AtkProp.DamagePerID == 2)//bomb damage
            {
                XmdsCommonServer.Plugin.XmdsVirtual virtul = XmdsCommonServer.Plugin.XmdsBattleHelper.GetSummonMaster(param.Attacker);

                if (virtul != null)
                {
                    int lv = virtul.SkillHelper.GetGameSkill(SrcSkillID).TalentSkillLevel;

                    int v = GetTargetFormulaValue(lv, Priest_502030.DM_1);

                    param.SkillDamageModify = v;
                }
            }
        }

        protected override void OnAttackTypeEvent(BattleParams param)
        {
          if (param.AtkProp.DamagePerID == 1)
          {
            param.AttackType = AtkType_1;
          }
          else if (param.AtkProp.DamagePerID == 2)
          {
              param.AttackType = AtkType_2;
          }
        }

        protected override void OnThreatValueEvent(BattleParams param)
        {
            if (param.AtkProp.DamagePerID == 1)
            {
                param.ThreatValue = ThreatValue;
            }
            else if (param.AtkProp.DamagePerID == 2)//bomb damage
            {
                XmdsCommonServer.Plugin.XmdsVirtual virtul = XmdsCommonServer.Plugin.XmdsBattleHelper.GetSummonMaster(param.Attacker);
                if (virtul != null)
                {
                    int lv = virtul.SkillHelper.GetGameSkill(SrcSkillID).TalentSkillLevel;
                    param.ThreatValue = GetTargetFormulaValue(lv, Priest_502030.ThreatValue);
                }
            }
        }

        protected override void OnSkillLogicEvent(BattleParams param)
        {
            ////上bomb减速debuff
            if (param.AtkProp.DamagePerID == 2)//bomb damage
            {

                XmdsCommonServer.Plugin.XmdsVirtual virtul = XmdsCommonServer.Plugin.XmdsBattleHelper.GetSummonMaster(param.Attacker);

                int srcLv = 0;
                if (virtul != null)
                {
                    srcLv= virtul.SkillHelper.GetGameSkill(SrcSkillID).TalentSkillLevel;                   
                }
                // The slow is rolled only when a master exists, with the chance taken from
                // BuffRate at the master's talent level.
                if (virtul != null && param.Attacker.RandomPercent(GetTargetFormulaValue(srcLv, Priest_502030.BuffRate)))
                {

                    // The attacker is switched to the master, so the buff virtual and template
                    // below are the ones Priest_502030.OnInit registered on the master, and the
                    // master becomes the buff's source.
                    param.Attacker = virtul;

                    Buffs.XmdsBuff_MoveSpeedChange buff = param.Attacker.GetRegisBuffVirtual(Priest_502030.BuffID) as Buffs.XmdsBuff_MoveSpeedChange;
                    
                    // Negated so that the configured value lowers movement speed.
                    buff.ChangePercent = -GetTargetFormulaValue(srcLv, Priest_502030.BuffValue);

                    BuffTemplate template = param.Attacker.GetRegistBuff(Priest_502030.BuffID);

                    template.LifeTimeMS = GetTargetFormulaValue(srcLv, Priest_502030.BuffLifeTime);

                    // The debuff goes on the hit unit and is credited to the master's unit.
                    param.Hitter.mUnit.AddBuff(Priest_502030.BuffID, param.Attacker.mUnit);
                }
            }
        }
    }
}
