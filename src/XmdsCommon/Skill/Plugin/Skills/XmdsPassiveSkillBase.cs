/*
 * Gives passive skills a cooldown timer and skill-data lookup helpers. A subclass calls SetTimer
 * to create or resize the timer and RestartTimer to start a cooldown. OnUpdate then advances the
 * timer each tick through TimerUpdate, which clears IsCD when the timer reports expiry. The CD
 * getters report 0 until a timer exists.
 */
using System;
using CommonAI.Zone.Instance;
using CommonLang;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;
using XmdsCommonServer.XLS.Data;

namespace SydeTix.Plugin.Skills
{
    public class XmdsPassiveSkillBase : UnitPassiveSkill
    {
        #region 倒计时相关
        /// <summary>
        /// Stays null until the first SetTimer; every method here that touches it checks for null
        /// first.
        /// </summary>
        private TimeExpire<int> mTimer = null;
        private bool mIsCD = false;
        /// <summary>
        /// Subtracted from the requested length in SetTimer, so a new value takes effect only at
        /// the next SetTimer call.
        /// </summary>
        private int mDecreaseTotalTimeMS = 0;
        #endregion

        public override int SkillID
        {
            get { return -1; }
        }

        protected bool IsCD
        {
            get { return mIsCD; }
            set { mIsCD = value; }
        }

        public virtual int GetMainSkillID()
        {
            return -1;
        }

        protected override void OnUpdate(int intervalMS)
        {
            TimerUpdate(intervalMS);
            base.OnUpdate(intervalMS);
        }

        protected void InitData(XmdsSkillData data, out XmdsSkillValue v, XmdsSkillData.XmdsSkillDataKey key)
        {
            try
            {
                v = data.GetParamValue(key);
            }
            catch (Exception e)
            {
                // A failed lookup is rethrown with the skill ID and key added to the message.
                throw new Exception($"PassiveSkill【{this.SkillID}】InitSkillParam【{key}】 Error：{e.ToString()}");
            }
        }

        public override int GetCDPassTime()
        {
            if (mTimer != null)
            {
                return mTimer.PassTimeMS;
            }
            return 0;
        }

        public override int GetCDTotalTime()
        {
            if (mTimer != null)
            {
                return mTimer.TotalTimeMS;
            }
            return 0;
        }

        public override void SetCDPassTime(int timeMS)
        {
            if (mTimer != null)
            {
                mTimer.Update(timeMS);
            }
        }

        protected void SetTimer(int timeMS)
        {
            // Example: 5000 ms with a 1500 ms decrease gives 3500; with a 4500 ms decrease it
            // gives 500, which the floor raises to 1000.
            int finialTime = timeMS - GetDecreaseTotalTimeMS();
            finialTime = Math.Max(1000, finialTime);
            if (mTimer == null)
            {
                mTimer = new TimeExpire<int>(finialTime);
            }
            else
            {
                mTimer.Reset(finialTime);
            }
                
            
            
        }

        protected void RestartTimer()
        {
            // IsCD is set even without a timer, and TimerUpdate then leaves it true until SetTimer
            // creates one that expires.
            mIsCD = true;
            if (mTimer != null)
            {
                mTimer.Reset();
            }
                
        }

        protected void TimerUpdate(int intervalMS)
        {
            if (mTimer != null)
            {
                if (mIsCD)
                {
                    // The timer only advances while IsCD is true, so time outside a cooldown is
                    // not counted.
                    if (mTimer.Update(intervalMS))
                    {
                        mIsCD = false;
                    }
                }
            }
        }

        public virtual int GetTargetFormulaValue(int lv, int[] formula)
        {
            return XmdsBattleHelper.GetTargetFormulaValue(lv, formula, SkillID);
        }

        public virtual int GetTargetFormulaValue(int lv, XmdsSkillValue formula)
        {
            bool isError = false;
            // The error flag only adds a log line; the value GetValue returned is used either way.
            int result = formula.GetValue(lv, out isError);
            if (isError)
            {
                LogError(SkillID, lv);
            }
            return result;
        }

        public override void SetDecreaseTotalTimeMS(int timeMS)
        {
            mDecreaseTotalTimeMS = timeMS;
        }

        public override int GetDecreaseTotalTimeMS()
        {
            return mDecreaseTotalTimeMS;
        }

        private void LogError(int skill, int lv)
        {
            XmdsBattleHelper.LogError("XmdsPassiveSkillBase get Value Error:skill id = " + skill + " lv = " + lv);
        }
    }
}
