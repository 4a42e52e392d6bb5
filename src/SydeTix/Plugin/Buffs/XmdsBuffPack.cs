/*
 * Gathers the buff behaviours that make up one buff template, lets callers look them up and adjust
 * them, then binds them all to the template and releases the pack. The required order is: fetch
 * the pack, read mBuffTemplate and adjust the buffs, then call BindTemplateAndDispose. After that
 * call the list is empty and mBuffTemplate is null.
 */
using System;
using System.Collections.Generic;
using CommonAI.Zone;
using XmdsCommon.Plugin;

namespace SydeTix.Plugin.Buffs
{
    /// <summary>
    /// BUFF集，每一个BUFF集抽象成一个SKILLBUFF
    /// 后续当需要加载新的BUFF时，生成一个新的XmdsBuffPack添加到BUFF集里
    /// 通过GetXmdsBuff获得BUFF集对应的BUFF，
    /// 再初始化成一个SKILLBUFF的MODEL
    /// </summary>
    public class XmdsBuffPack
    {
        public BuffTemplate mBuffTemplate = null;
        private List<XmdsBuffBase> mXmdsBuffList = null;

        private XmdsBuffPack()
        {
            mXmdsBuffList = new List<XmdsBuffBase>();
        }
        /// <summary>
        /// Creates a fresh pack on every call; no instance is reused.
        /// </summary>
        public static XmdsBuffPack AllocAutoRelease()
        {
            return new XmdsBuffPack();
        }
        private static XmdsBuffPack s_ListPool_OnCreate()
        {
            return new XmdsBuffPack();
        }
        /// <summary>
        /// Each buff overrides the shared template, in list order. The following Dispose then
        /// disposes the buffs and nulls mBuffTemplate, so keep a reference to the template before
        /// calling this.
        /// </summary>
        public void BindTemplateAndDispose()
        {
            for (int i = 0; i < mXmdsBuffList.Count; i++)
            {
                mXmdsBuffList[i].OverrideTemplate(ref mBuffTemplate);
            }
            Dispose();
        }
        public void AddXmdsBuff(XmdsBuffBase buff)
        {
            mXmdsBuffList.Add(buff);
        }
        /// <summary>
        /// Returns the first buff whose GetAbilityID equals the ability's integer value, or null
        /// when none matches.
        /// </summary>
        public XmdsBuffBase GetXmdsBuff(XmdsBuffProperties.XmdsBuffAbility ability)
        {
            XmdsBuffBase aBuff = null;
            int ability2Int = (int)ability;
            for (int i = 0;i<mXmdsBuffList.Count;i++)
            {
                if (mXmdsBuffList[i].GetAbilityID() == ability2Int)
                {
                    aBuff = mXmdsBuffList[i];
                    break;
                }
            }
            return aBuff;
        }
        public List<XmdsBuffBase> GetXmdsBuffList()
        {
            return mXmdsBuffList;
        }
        /// <summary>
        /// Returns null for an index outside the list instead of throwing.
        /// </summary>
        public XmdsBuffBase GetXmdsBuff(int index)
        {
            XmdsBuffBase aBuff = null;
            if (index >= 0 && index < mXmdsBuffList.Count)
            {
                aBuff = mXmdsBuffList[index];
            }
            return aBuff;
        }
        private void Dispose()
        {
            OnDispose();
        }
        private void OnDispose()
        {
            foreach (XmdsBuffBase it in mXmdsBuffList)
            {
                it.Dispose();
            }
            //释放BUFF效果
            mXmdsBuffList.Clear();
            mBuffTemplate = null;
        }
    }
}
