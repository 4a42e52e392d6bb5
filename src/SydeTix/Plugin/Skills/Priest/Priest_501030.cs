/*
 * Extends the base summon skill so that, on the hit whose DamagePerID is 1, it summons units whose
 * HP and attack are raised by talent-level values. callMonster2 first trims a player's existing
 * summons to make room under the limit. It then spawns each new unit in front of the caster,
 * copies the caster's stats onto it, scales those stats and registers it with the player. Summon
 * template, count, limit, distance and lifetime come from Priest_500030's statics at the base
 * skill level. The boosts and threat come from this class's statics at the talent level, which
 * OnInitSkillParam must have loaded first.
 */
using XmdsCommonServer.XLS.Data;
using CommonAI.Zone;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.Units;
using CommonAI.Zone.Instance;
using CommonLang.Vector;
using CommonLang;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;


namespace SydeTix.Plugin.Skills.Priest
{
    public class Priest_501030 : Priest_500030
    {
        public static int ID = 501030;
        public override int SkillID
        {
            get
            {
                return ID;
            }
        }
        /// <summary>
        /// Static, so one set of values is shared by every instance of this skill; filled by
        /// OnInitSkillParam.
        /// </summary>
        public static XmdsSkillValue HP_up;
        public static XmdsSkillValue Atk_up;
        public static XmdsSkillValue ThreatValue;
        protected override void OnThreatValueEvent(BattleParams param)
        {
            param.ThreatValue = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, ThreatValue);
        }
        protected override void OnSkillLogicEvent(BattleParams param)
        {            
            // Only the hit tagged with DamagePerID 1 summons; other hits of this skill do nothing
            // here.
            if (param.AtkProp.DamagePerID == 1)
            {
                callMonster2(param, Priest_500030.SummonUnit_ID);
            }
        }
        private void callMonster2(BattleParams param, int templateID)
        {
            UnitInfo info = XmdsBattleSkill.GetUnitInfo(Priest_500030.SummonUnit_ID);
            int maxCount = GetTargetFormulaValue(param.GameSkill.SkillLevel, Priest_500030.SummonLimit);
            int count = GetTargetFormulaValue(param.GameSkill.SkillLevel, Priest_500030.SumUnitCount);
            XmdsVirtual_Player player = param.Attacker as XmdsVirtual_Player;
            XmdsVirtual_SummonUnit spu = null;
            if(player != null)
            {
                int suCount = player.GetSummonUnitListCount();
                // The cap applies only to players. With a limit of 3, three live summons and 2 to
                // add, two old summons are killed so that 1 + 2 = 3 fits.
                while(suCount + count > maxCount)
                {
                    spu = player.GetFirstTimesupSummonUnit();
                    if(spu != null)
                    {
                        (spu.mUnit as XmdsInstanceSummonUnit).kill();
                        suCount--;
                    }
                    else
                    {
                        // If no summon is returned for removal, the loop stops and the new units
                        // are still added.
                        break;
                    }
                }
            }

            for (int i = 0; i < count; i++)
            {
                AddUnitEvent evt = null;
                // The spawn point starts at the caster and is moved SummonDistance along the
                // caster's facing.
                Vector2 v2 = new Vector2(param.Attacker.mUnit.X, param.Attacker.mUnit.Y);
                MoveLinear(param.Attacker.mUnit, ref v2, Priest_500030.SummonDistance, param.Attacker.mUnit.Direction);

                XmdsInstanceSummonUnit pet = (param.Attacker.mUnit.Parent.AddUnit(info, info.Name, param.Attacker.mUnit.Force, param.Attacker.GetUnitLv(), v2.X, v2.Y, param.Attacker.mUnit.Direction, out evt, param.Attacker.mUnit)) as XmdsInstanceSummonUnit;
                XmdsVirtual virt = pet.Virtual as XmdsVirtual;
                virt.mProp.ServerData.BaseInfo.UnitLv = param.Attacker.GetUnitLv();
                // Stats are copied from the caster here, so the percentage boosts below scale the
                // copied values.
                XmdsBattleHelper.SetSummonUnitProp(virt, param.Attacker);
                evt.Sync.Name = virt.mProp.ServerData.BaseInfo.name;
                float per = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, HP_up);
                // Dividing by PERER turns the table value into a fraction: a value of one fifth of
                // PERER gives 0.2, so a MaxHP of 1000 becomes 1200.
                per /= XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator.XmdsDamageCalculator.PERER;
                virt.MirrorProp.MaxHP = (int)((1 + per) * virt.MirrorProp.MaxHP);
                // HP is set to the new maximum so the summon starts at full health.
                virt.MirrorProp.HP = virt.MirrorProp.MaxHP;

                // The same fraction is applied to both the physical and the magic attack ranges.
                per = GetTargetFormulaValue(param.GameSkill.TalentSkillLevel, Atk_up);
                per /= XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator.XmdsDamageCalculator.PERER;
                virt.MirrorProp.MaxPhy = (int)((1 + per) * virt.MirrorProp.MaxPhy);
                virt.MirrorProp.MinPhy = (int)((1 + per) * virt.MirrorProp.MinPhy);
                virt.MirrorProp.MaxMag = (int)((1 + per) * virt.MirrorProp.MaxMag);
                virt.MirrorProp.MinMag = (int)((1 + per) * virt.MirrorProp.MinMag);

                // Lifetime uses the base skill level, unlike the boosts, which use the talent
                // level.
                info.LifeTimeMS = GetTargetFormulaValue(param.GameSkill.SkillLevel, Priest_500030.SummonUnit_LifeTime);


                pet.SummonerUnit = param.Attacker.mUnit;

                if (player != null)
                {
                    // Registering the summon lets later casts count it against the limit and
                    // choose it for removal.
                    player.AddSummonUnitList(pet.Virtual as XmdsVirtual_SummonUnit);
                }
            }
        }
        protected override void OnInitSkillParam()
        {
            // Base values such as the summon ID and limit load first; this skill's own table row
            // then fills the three boost fields.
            base.OnInitSkillParam();
            XmdsSkillData data = XmdsDataMgr.GetInstance().GetXmdsSkillData(ID);
            InitData(data, out HP_up, XmdsSkillData.XmdsSkillDataKey.HP_Up1);
            InitData(data, out Atk_up, XmdsSkillData.XmdsSkillDataKey.AtkUp1);
            InitData(data, out ThreatValue, XmdsSkillData.XmdsSkillDataKey.ThreatValue);
            
        }
    }
}
