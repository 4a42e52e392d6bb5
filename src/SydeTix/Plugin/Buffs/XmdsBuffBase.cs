/*
 * Provides the common base for the plugin's buffs. BuffBegin, BuffHit and BuffEnd are the UnitBuff
 * overrides the engine calls, and each first raises any handler attached from outside, then calls
 * an overridable OnBuff* hook. A buff is either time-based or counted. Counted buffs are spent
 * through BuffInvaildCheck, which sets the inherited mInvalid flag that BuffBegin clears again.
 * Hit handling can be routed to a skill script through SetOnHitCallBack, and the stored GameSkill
 * reaches that script inside a BattleParams. When the engine copies a buff, the handlers and skill
 * are moved to the copy rather than shared, and they are dropped when the buff ends or is
 * disposed.
 */
using System;
using System.Collections.Generic;

using SydeTix.Plugin.Skills;

using XmdsCommon.Plugin;
using CommonAI.Zone.Instance;

using CommonAI.Zone.Formula;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.DamageCalculator;

namespace SydeTix.Plugin.Buffs
{
    public class XmdsBuffBase : UnitBuff
    {
        #region 变量
        /// <summary>
        /// Named buff identifiers in separate numeric ranges. The values are not contiguous, and no
        /// member of this class reads them.
        /// </summary>
        public enum XmdsBuffList
        {
            // 	前缀	中间 后缀 每个技能ID预留1000个位置
            //1: 狂怒pre	狂怒base	注意物攻暴击吸血：meet + 100000抵消          
            KUANG_NU = 100050,
            //2: 潮风    潮风base
            CHAO_FENG = 100060,            

            //1：免控账号	免控PRE	免控base		
            MIAN_KONG = 101020,
            //2: 攻击力提升
            GONG_JI_UP = 101030,
            //3: 威慑	威慑pre	威慑base
            WEI_SHEN = 101050,
            //4: 降低物防
	        JIANG_DI_WU_FANG = 101051,
            //"100": 暴击概率提升
	        BAO_JI_UP = 101010,

            //2: 免伤 免伤一	免伤PRE	免伤ID			后缀后面为：1
            YING_YONG = 102030,
            MIAN_SHANG_1 = 102020,
            //3: 治疗效果下降	治疗效果下降	治疗效果下降	
            ZHI_LIAO_XIA_JIANG = 102060,
            //4: 攻击速度下降
            GONG_JI_XIA_JIANG = 102040,			
	        //5: 铁血	铁血pre			后缀后面为：1		
            TIE_XUE = 102050,

            //5：连击点
            LIAN_JI_DIAN = 200010,
            //6: 暗影之刃	暗影之刃pre
            AN_YIN_ZHI_REN = 200020,
            //7: 隐身	隐身pre	隐身disp
            YIN_SHEN = 200050,
            //8: 机炮	机炮pre	机炮disp
            JI_PAO = 200060,


            //2：毒伤
            DU_SHANG = 201010,
            //3: 隐身回血
            YIN_SHEN_HUI_XUE = 201050,
            //4: 连续攻击增加伤害
            JI_PAO_MIAN_SHANG = 201060,
			
			
			
			
			
            //2:  影袭状态
            YING_XI_ZHUANG_TAI = 202020,
            //3: 陈默
            CHEN_MO = 202030,
            //4: 叹唤
            TAN_HUAN = 202040,
            //叹唤：闷棍
            MEN_GUN = 202041,
            //5: 隐身	隐身pre
            YIN_SHEN2 = 202050,
            //6: 机炮	机炮pre1
            JI_PAO_MIAN_KONG = 202060,


            //3：	电溶
            DIAN_RAN = 300010,
            //4：	冰爽
            BING_SHUANG = 300030,
            //5： 爆炸术1开始01-09	定时炸弹
            DING_SHI_ZHA_DAN = 301020,
            //每个技能后缀后面增加1
          	
            MIAN_SHANG_2 = 301040,
            //13: 降低法防
            MO_KANG_DOWN = 301050,
            //14： 回复生命
            HUI_FU_SHENG_MING = 301060,
            //15：治疗小狗
	        ZHI_LIAO_XIAO_GUO = 301070,		


            //1： 冻结术
            DONG_JIE = 302030,
            //2： 冰冻术
            YUN_XUAN_LEI_BAO = 302040,
            //3： 熬夜
            AO_YI = 302060,
            //4：熬熬熬
            AO_SHU_GUANG_HUI = 302070,
            //5：冰封平障
	        HAN_BING_PING_ZHANG = 302090,


            //2： 分裂箭	分裂箭3	分裂箭Disp	后缀后面为：1
            FEN_LIE_JIAN = 400020,
            //3: 冲能	冲能pre
            CHONG_NENG = 400060,			


            //3: 治疗
            ZI_LIAO = 401060,
            //4: 中伤
            ZHONG_SHANG = 402010,
            //7: 闪避提升
            SHAN_BI_UP = 402040,
            

            //1:  暗砚术
            AN_YAN_SHU = 500020,
            //4: 护盾
            HU_DUN = 500050,
            //5： 暂时生命
            SHENG_GUANG_QIANG_HUA = 501010,
            //6： 金刚烧
            JIN_GU = 501020,
            //8: 神圣防护	神圣防护1	神圣防护Disp
	        SHEN_SHENG_FANG_HU = 501040,
            //9:  暗影形态
            AN_YIN_XING_TAI = 501050,
            //10： 净化
            ZHENG_JIU = 501060,
            //12： 从容
            CONG_RONG = 501080,


            //2:  鞭打
            BIAN_TA = 502010,
            //3： 减速
            JIAN_SU = 502030,
            //4： 神圣之力
            SHEN_SHENG_ZHI_LI = 502040,
            //7: 缠绕
            CHAN_HUI = 502070,

            //以下是怪物技能集
            SHOU_REN_ZHAN_HOU = 10060302,   //狗教官：撕咬
            CHAN_RAO = 10760402,    //狗教官：战后
            DSZD_MONSTER = 10330402,    //变色谷地：绿魔法师的守护
            KUANG_NU_MONSTER = 10340502,    //锄地
            MA_BI = 10480202,   //变色谷地：普欧魔护法
            DSZD_MONSTER2 = 10530503,   //变色谷地：魔族杯
            WU_SHU_ZU_ZHOU = 10540502,  //变色谷地：无恕的怒吼
            WEN_YI = 6061204,   //冰封谷：温疫
            XSSH_MONSTER = 6050602, //冰谷薛松神魱追趱
            SHI_HUA = 1508003,    //变色谷地：石化
            JG_CANSPELL = 9140503,  //晶莹峡-道场：药水地应产生的BUFFID spell_log.csv-9140503 机械蛇沼泽火山球(1-15)去掉

            //技能BUFF ID
            WU_DI = 1010,            //无敌BUFF
            HUI_XUE_DA_DUAN = 1020,  //回血打断BUFF
            LIU_XUE = 1050,          //流血BUFF
            MO_KANG_DOWN2 = 1060,    //魔防下降BUFF
            WU_FANG_DOWN = 1070,     //物防下降BUFF
            YUN_XUAN = 1080,         //晕眩BUFF
            FANG_YU_DOWN = 1090,     //物理防御力下降BUFF

            ATTACK_UP = 1100,        //攻击力上升BUFF
            DIAN_RAN_TONGYONG = 1110,//电溶BUFF
            CHI_XU_DAMAGE = 1120,    //持续伤害BUFF
            DU = 1130,               //毒BUFF
            HIT_DOWN = 1140,         //命中率降低BUFF

            BING_DONG = 1150,        //冰冻BUFF
            ZHUO_SHAO = 1160,        //灼烧BUFF
            WU_GONG_UP = 1210,       //物攻提升BUFF

            FEAR = 1220,             //恐惧BUFF
            IRON_MAIDEN = 1230,      //铁处女BUFF

            SPEED_DOWN = 1240,      //减速BUFF
        }
        /// <summary>
        /// Selects how BuffInvaildCheck spends the buff: Times counts BuffUseTime down on each
        /// check, while LifeTime never expires through that check.
        /// </summary>
        public enum XmdsBuffUseType
        {
            Times = 1,
            LifeTime = 2,
        }
        /// <summary>
        /// Signatures of the external begin and end handlers. BuffBegin and BuffEnd raise them
        /// before the matching overridable hook.
        /// </summary>
        public delegate void OnBuffBeginEvent(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state);
        public delegate void OnBuffEndEvent(XmdsVirtual hitter, InstanceUnit.BuffState state);

        /// <summary>
        /// Stored as an int rather than the enum, so compare it against cast XmdsBuffUseType
        /// values. It defaults to LifeTime with zero uses.
        /// </summary>
        public int BuffUseType = (int)XmdsBuffUseType.LifeTime;
        public int BuffUseTime = 0;

        /// <summary>
        /// Skill handed to the hit script through BattleParams.GameSkill. SetOnHitCallBack sets it
        /// together with the hit handler.
        /// </summary>
        private GameSkill mGameSkill = null;
        public event XmdsSkillBase.ScriptHandler OnXmdsBuffHitEvent;

        public event OnBuffEndEvent OnHandleBuffEndEvent;
        public event OnBuffBeginEvent OnHandleBuffBeginEvent;

        /// <summary>
        /// Defaults to true and is carried over to the copy in CopyTo. This class does not read it
        /// itself.
        /// </summary>
        private bool mShowBuffTips = true;//是否要提示客户端BUFF信息

        public bool ShowBuffTips
        {
            get { return mShowBuffTips; }
            set { mShowBuffTips = value; }
        }
        #endregion 变量
        #region 继承
        /// <summary>
        /// The base reports ability 0, so XmdsBuffPack.GetXmdsBuff(ability) matches an instance of
        /// this exact class only when the ability's integer value is 0.
        /// </summary>
        public override int GetAbilityID()
        {
            return 0;
        }
        /// <summary>
        /// 按次数触发的技能检测
        /// </summary>
        protected bool BuffInvaildCheck()
        {
            // Once invalid, the buff stays invalid, and further checks neither decrement nor
            // change anything until BuffBegin resets the flag.
            if (mInvalid)
                return mInvalid;
            bool aRes = false;
            if (BuffUseType == (int)XmdsBuffUseType.LifeTime)
            {
                aRes = false;
            }
            else
            {
                // Each call on a counted buff spends one use before testing. With BuffUseTime 3,
                // the first two calls leave 2 and 1 and return false, and the third leaves 0 and
                // returns true. A count of 0 or less expires on the first call.
                BuffUseTime--;
                if (BuffUseTime > 0)
                {
                    aRes = false;
                }
                else
                {
                    aRes = true;
                }
            }
            if (aRes == true)
            {
                mInvalid = true;
            }
            return mInvalid;
        }
        /// <summary>
        /// xmds buff开始
        /// </summary>
        public override void BuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
        {
            // Reset so that a buff spent earlier can run again. This is the only place in the
            // class where the flag is cleared.
            mInvalid = false;
            if (OnHandleBuffBeginEvent != null)
                OnHandleBuffBeginEvent(hitter, attacker, state);
            OnBuffBegin(hitter, attacker, state);
        }

        /// <summary>
        /// 释放后的BUFF结束
        /// </summary>
        public override void BuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state)
        {
            // Order matters: the external end handler and both OnBuffEnd overloads run first, the
            // second with replace false, because Dispose below clears every handler.
            if (OnHandleBuffEndEvent != null)
                OnHandleBuffEndEvent(hitter, state);
            OnBuffEnd(hitter, state);
            OnBuffEnd(hitter, state, false);
            state.Tag = null;
            Dispose();
        }
        /// <summary>
        /// 释放后的BUFF中被打
        /// </summary>
        public override int BuffHit(XmdsVirtual hitter, XmdsVirtual attacker,
            AttackSource source, ref XmdsVirtual.AtkResult result)
        {
            return OnBuffHit(hitter, attacker, source, ref result);
        }
        #endregion 继承

        #region 自定义
        protected virtual void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
        {
        }
        protected virtual void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state)
        {
        }
        protected virtual void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state, bool replace)
        {
        }
        /// <summary>
        /// Returns the script's FinalSkillDamage, or 0 when no hit handler is attached.
        /// </summary>
        protected virtual int OnBuffHit(XmdsVirtual hitter, XmdsVirtual attacker,
                AttackSource source, ref XmdsVirtual.AtkResult result)
        {
            if (OnXmdsBuffHitEvent != null)
            {
                // The return expression is evaluated before the finally block, so FinalSkillDamage
                // is read before Dispose releases the params. The params are released even if the
                // handler throws.
                BattleParams param = BattleParams.AllocAutoRelease();
                try
                {
                    param.Attacker = attacker;
                    param.Hitter = hitter;
                    param.Source = source;
                    param.GameSkill = mGameSkill;
                    OnXmdsBuffHitEvent(param);
                    return param.FinalSkillDamage;
                }
                finally
                {
                    param.Dispose();
                }
            }
            return 0;
        }
        public GameSkill GetGameSkill()
        {
            return mGameSkill;
        }
        /// <summary>
        /// The assignment replaces every handler already attached to OnXmdsBuffHitEvent instead of
        /// adding one more.
        /// </summary>
        public void SetOnHitCallBack(GameSkill gs, XmdsSkillBase.ScriptHandler callBack)
        {
            mGameSkill = gs;
            OnXmdsBuffHitEvent = callBack;
        }
        /// <summary>
        /// Drops all three handler lists so a disposed buff keeps no references to its subscribers,
        /// then lets UnitBuff run its own cleanup.
        /// </summary>
        protected override void OnDispose()
        {
            OnHandleBuffBeginEvent = null;
            OnHandleBuffEndEvent = null;
            OnXmdsBuffHitEvent = null;
            base.OnDispose();
        }
        /// <summary>
        /// Moves ownership rather than copying it: the skill and all three handler lists go to
        /// other and are cleared here, so only the copy raises them afterwards. The use type,
        /// remaining use count and tips flag are duplicated to the copy and kept here.
        /// </summary>
        public override void CopyTo(UnitBuff other)
        {
            XmdsBuffBase xmdsBase = other as XmdsBuffBase;
            xmdsBase.mGameSkill = mGameSkill;
            xmdsBase.OnHandleBuffBeginEvent = OnHandleBuffBeginEvent;
            xmdsBase.OnHandleBuffEndEvent = OnHandleBuffEndEvent;
            xmdsBase.OnXmdsBuffHitEvent = OnXmdsBuffHitEvent;
            xmdsBase.BuffUseType = BuffUseType;
            xmdsBase.BuffUseTime = BuffUseTime;
            xmdsBase.ShowBuffTips = ShowBuffTips;
            OnHandleBuffBeginEvent = null;
            OnHandleBuffEndEvent = null;
            OnXmdsBuffHitEvent = null;
            mGameSkill = null;
            base.CopyTo(other);
        }
        #endregion 自定义
    }
}
