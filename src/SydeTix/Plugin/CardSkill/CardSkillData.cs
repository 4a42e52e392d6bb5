using XmdsCommon.JSGModule.Interface;

namespace SydeTix.Plugin.CardSkill
{
    /// <summary>
    /// 触发卡牌技能的卡牌数据
    /// </summary>
    public class CardSkillData
    {
        //卡牌技能ID
        public int skillId;
        //卡牌类型
        public CardType type;
    }
}
