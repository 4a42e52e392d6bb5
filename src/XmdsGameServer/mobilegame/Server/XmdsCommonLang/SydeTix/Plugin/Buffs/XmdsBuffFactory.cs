/*
 * Builds buff packs from buff templates and answers whether a template lists given abilities.
 * GetXmdsBuffPack looks up the template and takes its XmdsBuffProperties, then allocates a pack.
 * For each entry in BuffAbilityList, in order, it creates the matching buff class and adds it to
 * the pack. The two XmdsBuffPackTest overloads read the same ability list without creating
 * anything. One shared instance is handed out by GetInstance, and the factory holds no other
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonAI.Zone;
using CommonAI.Zone.Formula;
using static CommonAI.Zone.Instance.InstanceUnit;
using XmdsCommon.Plugin;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix.Plugin.Buffs
{
    public class XmdsBuffFactory
    {
        /// <summary>
        /// 单例
        /// </summary>
        private static XmdsBuffFactory mInstance = null;

        /// <summary>
        /// 单例
        /// </summary>
        public static XmdsBuffFactory GetInstance()
        {
            // The instance is created on the first call and returned on every later call.
            if (mInstance == null)
            {
                mInstance = new XmdsBuffFactory();
            }
            return mInstance;
        }

        /// <summary>
        /// Constractor
        /// </summary>
        private XmdsBuffFactory()
        {
        }

        /// <summary>
        /// Method.
        /// </summary>
        public XmdsBuffPack GetXmdsBuffPack(int buffID)
        {
            // A missing template and properties of another type both return null, so callers must
            // check the result.
            BuffTemplate bft = XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills.XmdsBattleSkill.GetBuffTemplate(buffID, true);
            if (bft == null)
            {
                return null;
            }

            XmdsBuffProperties prop = null;
            prop = bft.Properties as XmdsBuffProperties;
            if (prop == null)
            {
                return null;
            }

            // The template is stored on the pack before any buff is added, because the error
            // message in PackAddXmdsBuff reads pack.mBuffTemplate.ID.
            XmdsBuffPack pack = XmdsBuffPack.AllocAutoRelease();
            pack.mBuffTemplate = bft;

            // A null ability list gives a pack that holds the template and no buffs.
            if (prop.BuffAbilityList != null)
            {
                for (int i = 0; i < prop.BuffAbilityList.Count; i++)
                {
                        // Buffs are added in list order. A template that lists the same ability
                        // twice gets two separate instances.
                        this.PackAddXmdsBuff(pack, prop.BuffAbilityList[i].ability);
                }
            }

            return pack;
        }

        /// <summary>
        /// Maps one ability to a new buff object. Every call creates a fresh instance, so packs
        /// never share buff objects.
        /// </summary>
        void PackAddXmdsBuff(XmdsBuffPack pack, XmdsBuffProperties.XmdsBuffAbility ability)
        {
            XmdsBuffBase asbase = null;
            switch (ability)
            {
                // BUFF_STATE maps to the base class itself rather than to a subclass.
                case XmdsBuffProperties.XmdsBuffAbility.BUFF_STATE:
                    asbase = new XmdsBuffBase();
                    break;

                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_Burn:
                    asbase = new XmdsBuff_Burn();
                    break;

                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_ChangeMoveSpeed:
                     asbase = new XmdsBuff_MoveSpeedChange();                    
                    break;

                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_Stun:
                    asbase = new XmdsBuff_Stun();
                    break;

                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_PropertyChanger:
                     asbase = new XmdsBuff_PropChange();                    
                    break;

                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_AddHP:
                    asbase = new XmdsBuff_AddHP();
                    break;

                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_Frozen:
                    asbase = new XmdsBuff_Frozen();
                    break;

                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_SpeedUpAndIngoreCtr:
                    asbase = new XmdsBuff_SpeedUpAndIngoreCtr();
                    break;

                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_Fridge:
                    asbase = new Xmds_Fridge();
                    break;

                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_Stealth:
                    asbase = new XmdsBuff_Stealth();
                    break;

                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_Bleed:
                    asbase = new XmdsBuff_Bleed();
                    break;

                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_IngoreCtrl:
                    asbase = new XmdsBuff_IngoreCtrl();
                    break;

                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_Sap:
                    asbase = new XmdsBuff_Sap();
                    break;

                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_AbsorbDamage:
                     asbase = new XmdsBuff_Shield_AbsorbDamage();            
                    break;

                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_ShadowState:
                    asbase = new XmdsBuff_ShadowState();
                    break;
                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_Brand:
                    asbase = new XmdsBuff_Brand();
                    break;
                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_Mocking:
                    asbase = new XmdsBuff_Mocking();
                    break;

                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_HandleHitOther:
                    asbase = new XmdsBuff_Event_OnHitOther();
                    break;

                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_HandleHitDamage:
                    asbase = new XmdsBuff_Event_OnHitDamage();
                    break;

                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_ActiveSkill:
                    asbase = new XmdsBuff_ActiveSkill();
                    break;

                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_ChangeSkillTotalTime:
                    asbase = new XmdsBuff_ChangeSkillTotalTime();
                    break;

                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_Silent:
                    asbase = new XmdsBuff_Silent();
                    break;

                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_Invincible:
                    asbase = new XmdsBuff_Invincible();
                    break;

                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_Nothingness:
                    asbase = new XmdsBuff_Nothingness();
                    break;

                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_LinkUnit:
                    asbase = new XmdsBuff_UnitLink();
                    break;
                
                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_Selectable:
                    asbase = new XmdsBuff_Selectable();
                    break;

                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_LimitingDamage:
                    asbase = new XmdsBuff_Shield_LimitingDamage();
                    break;                    

                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_Fear:
                    asbase = new XmdsBuff_Fear();
                    break;

                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_IronMaiden:
                    asbase = new XmdsBuff_Shield_IronMaiden();
                    break;

                // Every ability listed here needs a matching case. A value with no case reaches
                // default and throws.
                case XmdsBuffProperties.XmdsBuffAbility.BUFF_ABILITY_Mark:  //标记
                    asbase = new XmdsBuff_Mark();
                    break;

                default:
                    {
                        // The exception names the buff ID and the ability, and it ends
                        // GetXmdsBuffPack without returning the pack.
                        string abilityname = ability.ToString();
                        string errMessage = String.Format("GetXmdsBuffPack Error,BUFF ID = {0},Ability = {1}找不到匹配的BUFF.", pack.mBuffTemplate.ID, abilityname);
                        Exception ex = new Exception(errMessage);
                        throw ex;
                    }
            }
            if (asbase != null)
            {
                pack.AddXmdsBuff(asbase);
            }
        }

        /// <summary>
        /// 用于测试指定的Buff中是否有某一个Ability
        /// </summary>
        /// <param name="buffID"></param>
        /// <param name="ability"></param>
        /// <returns></returns>
        public bool XmdsBuffPackTest(int buffID, XmdsBuffProperties.XmdsBuffAbility ability)
        {
            // Stops at the first entry that matches. A missing template, properties of another
            // type or a null ability list all give false. Unlike GetXmdsBuffPack, the template
            // lookup here passes false as its second argument.
            bool rtn = false;
            BuffTemplate bft = XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills.XmdsBattleSkill.GetBuffTemplate(buffID, false);
            if (bft == null)
            {
                return rtn;
            }

            XmdsBuffProperties prop = null;
            prop = bft.Properties as XmdsBuffProperties;
            if (prop == null)
            {
                return rtn;
            }

            if (prop.BuffAbilityList != null)
            {
                for (int i = 0; i < prop.BuffAbilityList.Count; i++)
                {
                    // Only the ability field of each entry is compared.
                    if (ability == prop.BuffAbilityList[i].ability)
                    {
                        rtn = true;
                        break;
                    }
                }
            }

            return rtn;
        }

        /// <summary>
        /// 用于测试指定的Buff中是否拥有指定的几个Ability
        /// </summary>
        /// <param name="buffID"></param>
        /// <param name="abilityList"></param>
        /// <returns></returns>
        public bool XmdsBuffPackTest(int buffID, List<XmdsBuffProperties.XmdsBuffAbility> abilityList)
        {
            // Requires an exact, ordered match: the same count and the same ability at each index.
            // Example: a template with [Burn, Stun] gives true for [Burn, Stun], but false for
            // [Stun, Burn] or [Burn].
            bool rtn = false;
            BuffTemplate bft = XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills.XmdsBattleSkill.GetBuffTemplate(buffID, false);
            if (bft == null)
            {
                return rtn;
            }

            XmdsBuffProperties prop = null;
            prop = bft.Properties as XmdsBuffProperties;
            if (prop == null)
            {
                return rtn;
            }

            // An empty query against an empty ability list gives true, because the loop never
            // runs; a null ability list gives false.
            if ((prop.BuffAbilityList != null) && (abilityList.Count == prop.BuffAbilityList.Count))
            {
                bool temp = true;
                for (int i = 0; i < abilityList.Count; i++)
                {
                    // The first mismatch ends the loop, leaving temp false.
                    if (abilityList[i] != prop.BuffAbilityList[i].ability)
                    {
                        temp = false;
                        break;
                    }
                }
                rtn = temp;
            }

            return rtn;
        }
    }
}
