/*
 * Contract for card-triggered skills. The example host calls TriggerCardSkill with sameNums 2
 * after playing two attack cards.
 */
using CommonAI.Zone.Formula;
using XmdsCommonServer.Plugin;
using SydeTix.Plugin.CardSkill;

namespace XmdsCommon.JSGModule.Interface
{
    /// <summary>
    /// 卡牌技能：卡牌模块凑齐相同卡牌时触发
    /// </summary>
    public interface IJSGCardSkill
    {
        void TriggerCardSkill(XmdsVirtual player, XmdsVirtual hitter, AttackSource source, CardSkillData skillData, int sameNums);

        int GetEffectID(int skillLv, int sameNums);
    }
}
