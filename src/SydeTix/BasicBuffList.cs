/* 
 *
 *	BUFF组织
 *
 */

using System;
using System.Collections.Generic;
using System.Linq;

using CommonAI.Zone;
using CommonAI.Zone.Formula;
using CommonAI.Zone.Instance;

using XmdsCommon.Plugin;
using XmdsCommonServer;
using XmdsCommonServer.Plugin;
using XmdsCommonServer.Plugin.XmdsSkillTemplate.Skills;

namespace SydeTix
{
	namespace Plugin
	{
		namespace Buffs
		{
			/// <summary>
			/// 恐惧
			/// </summary>
			public class XmdsBuff_Fear : XmdsBuffBase
			{
				//获取技能编号
				public override int GetAbilityID()
				{
					// Every buff class here returns a different number from GetAbilityID, and 34
					// is this one's.
					return 34;
				}

				//Bind Buff Template
				protected override void OnBindTemplate(ref BuffTemplate buffTemplate)
				{
					//沉默
					buffTemplate.IsSilent = true;
				}

				//buff begin event handle.
				protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
				{
					// The chaos state is given state.LifeTimeMS, so it lasts exactly as long as
					// this buff.
					InstanceUnit unit = hitter.mUnit;

					//进入指定状态
					unit.changeState(new InstanceUnit.StateChaos(unit, state.LifeTimeMS), false);

					//log
					XmdsVirtual.FormatLog("BuffBegin : 单位【{0}】进入恐惧状态", hitter.mProp.ServerData.BaseInfo.name);
				}

				//buff end event handle.
				protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state)
				{
					//退出指定状态
					if (hitter.mUnit.CurrentState is InstanceUnit.StateChaos)
					{
						// The unit is returned to idle only if it is still in StateChaos, so a
						// state that has already replaced the chaos is not cut short when the buff
						// ends.
						hitter.mUnit.startIdle();
					}

					//log
					XmdsVirtual.FormatLog("BuffEnd : 单位【{0}】退出恐惧状态", hitter.mProp.ServerData.BaseInfo.name);
				}

				public override void CopyTo(UnitBuff other)
				{
					// The fear buff has no fields of its own, so copying only needs the base data.
					base.CopyTo(other);
				}
			}

			/// <summary>
			/// 冰属性减速冻结buff类
			/// </summary>
			public class XmdsBuff_Frozen : XmdsBuffBase
			{
				//获取技能编号
				public override int GetAbilityID()
				{
					// The frozen buff does all its work through the template's MakeStun flag and
					// needs no begin or end handler.
					return 2;
				}

				//Bind Buff Template
				protected override void OnBindTemplate(ref BuffTemplate buffTemplate)
				{
					//定身
					buffTemplate.MakeStun = true;
				}
			}

			/// <summary>
			/// 燃烧消耗内力buff
			/// </summary>
			public class XmdsBuff_Immolate_MP : XmdsBuffBase
			{
				//获取技能编号
				public override int GetAbilityID()
				{
					return 23;
				}

				protected override void OnBindTemplate(ref BuffTemplate buffTemplate)
				{
					//buff是否第一次立即进入三种判定
					buffTemplate.FirstTimeEnable = false;
					// FirstTimeEnable is set before the base template binding runs.
					base.OnBindTemplate(ref buffTemplate);
				}

				/// <summary>
				/// The amount of MP taken from the hit unit on each tick: 50 gives AddMP(-50), a
				/// negative value adds MP, and 0 skips the call.
				/// </summary>
				public int ChangeValue = 0;
				
				protected override int OnBuffHit(XmdsVirtual hitter, XmdsVirtual attacker, AttackSource source, ref XmdsVirtual.AtkResult result)
				{
					//扣除内力
					if (ChangeValue != 0)
					{
						hitter.mUnit.AddMP(-ChangeValue);
					}
					
					// Returns 0 so the tick itself produces no value; its only effect is the MP
					// change.
					return 0;
				}

				public override void CopyTo(UnitBuff other)
				{
					// The other buff must be an XmdsBuff_Immolate_MP, because obj is used without
					// a null check.
					XmdsBuff_Immolate_MP obj = other as XmdsBuff_Immolate_MP;
					obj.ChangeValue = ChangeValue;
					base.CopyTo(other);
				}
			}

			/// <summary>
			/// 免控Buff类
			/// </summary>
			public class XmdsBuff_IngoreCtrl : XmdsBuffBase
			{
				public enum Xmds_IngoreCtrlBuffType
				{
					/// <summary>
					/// Gives IgnoreControlAbility the same numeric value as
					/// XmdsBuffUseType.LifeTime.
					/// </summary>
					IgnoreControlAbility = XmdsBuffUseType.LifeTime,
				}

				/// <summary>
				/// The handle returned when the try-add-buff hook is registered; OnBuffEnd needs it
				/// to remove that same hook.
				/// </summary>
				private int uuid = 0;
				
				//获取技能编号
				public override int GetAbilityID()
				{
					return 21;
				}

				protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
				{
					//gskill
					GameSkill gs = new GameSkill();
					gs.SkillID = 0;					//TryAddBuffEvent和所属技能无关

					//贺知使用者尝试添加buff事件中去
					uuid = hitter.RegistTryAddBuffEvent(OnTryAddBuffEvent, gs);

					XmdsVirtual.FormatLog("BuffBegin : 单位【{0}】进入免控状态.", hitter.mProp.ServerData.BaseInfo.name);
				}

				protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state)
				{
					// Removing the hook here stops the unit from rejecting control buffs once the
					// immunity has ended.
					hitter.UnRegistTryAddBuffEvent(uuid);

					XmdsVirtual.FormatLog("BuffEnd : 单位【{0}】脱离免控状态", hitter.mProp.ServerData.BaseInfo.name);
				}

				//当尝试对bind buff 的单位附加新的buff的时候触发这个事件
				//注：这个事件应该只service端可用
				private bool OnTryAddBuffEvent(ref BuffTemplate buff, XmdsVirtual attacker, XmdsVirtual hitter)
				{
					// True lets the incoming buff through and false rejects it; it stays true if
					// this buff is invalid or the incoming buff has no XmdsBuffProperties or
					// ability list.
					bool _ret = true;

					if (!IsInvaild())
					{
						XmdsBuffProperties buffProp = buff.Properties as XmdsBuffProperties;
						if (null != buffProp && null != buffProp.BuffAbilityList)
						{
							List<XmdsBuffProperties.XmdsBuffAbilityNode> al = buffProp.BuffAbilityList;
							for (int i = 0; i < al.Count; ++i)
							{
								//Buff影响属性
								XmdsBuffProperties.XmdsBuffAbility ability = al[i].ability;

								// The first control ability found rejects the whole incoming buff,
								// however many other abilities it has.
								if (XmdsBattleHelper.BuffIsControlAbility(ability))
								{
									_ret = false;

									//发送免控提示
									hitter.SendBattleHintNumberB2C(0, XmdsVirtual.UnitHitEventState.IngoreCtrl);

									//invaild check
									if (BuffInvaildCheck())
									{
										// When BuffInvaildCheck returns true, this immunity
										// removes its own bound buff from the unit after blocking
										// this control buff.
										hitter.mUnit.removeBuff(BindBuffID, "code");
									}

									// Stopping at the first match sends one hint per blocked buff
									// and runs the invalid check at most once.
									break;
								}
							}
						}
					}

					return _ret;
				}
			}

			/// <summary>
			/// 无敌Buff
			/// </summary>
			public class XmdsBuff_Invincible : XmdsBuffBase
			{
				//获取技能编号
				public override int GetAbilityID()
				{
					return 16;
				}
				
				protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
				{
					XmdsVirtual.FormatLog("单位 {0} 无敌开始", hitter.mInfo.Name);
					// A plain boolean rather than a count, so whichever invincible buff ends first
					// sets it back to false.
					hitter.IsInvincible = true;
				}

				protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state)
				{
					XmdsVirtual.FormatLog("单位 {0} 无敌解除", hitter.mInfo.Name);
					hitter.IsInvincible = false;
				}
			}
			
			/// <summary>
			/// 限制伤害护盾
			/// 原理:1、当吸收伤害超过该值时，则伤害设置为该值，且护盾值 = 护盾值 - 该值
			///      2、护盾值primaryvalue 残余,直到使用完毕，则护盾解除
			/// </summary>
			public class XmdsBuff_Shield_LimitingDamage : XmdsBuffBase
			{
				/// <summary>
				/// The shield points left; at begin they set both MaxSP and CurrentSP, and each
				/// absorbed hit lowers them.
				/// </summary>
				public int AbsorbDamageSum = 0;
				public bool AbsorbOverFlowDamage = true;

				private int mHandleUUID = 0;
				/// <summary>
				/// Kept at 1 or more by the LimitingDamage setter, so every hit that passes the
				/// check takes at least 1 from the pool.
				/// </summary>
				private int mLimitingDamage = 1;

				public int LimitingDamage
				{
					get { return mLimitingDamage; }
					set { mLimitingDamage = Math.Max(1, value); }
				}

				//获取技能编号
				public override int GetAbilityID()
				{
					return 33;
				}

				//buff begin
				protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
				{
					//技能临时
					GameSkill gs = new GameSkill();
					gs.SkillID = 0;

					//在受到伤害事件位置添加处理方式
					mHandleUUID = hitter.RegistOnHitDamage(OnHandleHitDmage, gs);

					//为单位增加护盾
					hitter.mUnit.MaxSP = AbsorbDamageSum;
					// MaxSP and CurrentSP both take the full pool, so the shield bar starts full.
					hitter.mUnit.CurrentSP = AbsorbDamageSum;

					XmdsVirtual.FormatLog("BuffBegin : 单位【{0}】增加限制伤害护盾.", hitter.mProp.ServerData.BaseInfo.name);
				}

				protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state)
				{
					//取消
					hitter.UnRegistOnHitDamage(mHandleUUID);

					//取消护盾
					hitter.mUnit.CurrentSP = 0;

					XmdsVirtual.FormatLog("BuffBegin : 单位【{0}】失去限制伤害护盾.", hitter.mProp.ServerData.BaseInfo.name);
				}

				/// <summary>
				/// For damage 500, LimitingDamage 200 and a pool of 300, _damage becomes 200, the
				/// hint shows 200 and the pool drops to 100; a second 500 hit makes it -100, which
				/// is clamped to 0, and the buff is removed.
				/// </summary>
				private float OnHandleHitDmage(float damage, XmdsVirtual hitted,
												XmdsVirtual attacker, AttackSource source,
												GameSkill sk,
												ref XmdsVirtual.AtkResult result)
				{
					//伤害
					int _damage = (int)damage;

					// Damage of zero or less, or an empty pool, leaves the shield untouched.
					if (damage > 0 && AbsorbDamageSum > 0)
					{
						//计算被吸收的伤害
						_damage = Math.Min(_damage, LimitingDamage);

						//BOSS头顶抖动字
						hitted.SendBattleHintNumberB2C(_damage, XmdsVirtual.UnitHitEventState.BeAttackReduceHP);

						//剩余护盾
						AbsorbDamageSum -= _damage;
						// Clamping keeps the pool and CurrentSP from going negative when a hit is
						// larger than what is left.
						AbsorbDamageSum = Math.Max(0, AbsorbDamageSum);

						//护盾
						hitted.mUnit.CurrentSP = AbsorbDamageSum;

						//invaild check
						if (AbsorbDamageSum <= 0)
						{
							//解除护盾
							hitted.mUnit.removeBuff(BindBuffID, "code");
						}
					}

					// Returns 0 in every case, including when no absorption took place.
					return 0;
				}

				public override void CopyTo(UnitBuff other)
				{
					XmdsBuff_Shield_LimitingDamage obj = other as XmdsBuff_Shield_LimitingDamage;
					obj.AbsorbDamageSum = AbsorbDamageSum;
					obj.AbsorbOverFlowDamage = AbsorbOverFlowDamage;
					// This goes through the property, so the copy's limit is clamped to at least 1
					// again.
					obj.LimitingDamage = LimitingDamage;

					base.CopyTo(other);
				}
			}

			/// <summary>
			/// 标记所属Buff
			/// </summary>
			public class XmdsBuff_Mark : XmdsBuffBase
			{
				//标记Buff类别ID(SKILLID而不是BUFFID)
				public int MarkID = 0;

				//获取技能编号
				public override int GetAbilityID()
				{
					return 13;
				}

				//buff begin
				protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
				{
					// OverlayLevel + 1 is logged as the layer number.
					XmdsVirtual.FormatLog("buffbegin: 单位【{0}【标记BUFF】【{1}】层 标记ID =【{2}】", hitter.mInfo.Name, state.OverlayLevel + 1, MarkID);
					// Unlike most buffs in this file, the mark buff also passes begin and end on
					// to the base class.
					base.OnBuffBegin(hitter, attacker, state);
				}

				protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state)
				{
					XmdsVirtual.FormatLog("buffend: 单位【{0}】【标记BUFF】标记ID =【{1}】", hitter.mInfo.Name, MarkID);
					base.OnBuffEnd(hitter, state);
				}
				
				public override void CopyTo(UnitBuff other)
				{
					XmdsBuff_Mark obj = other as XmdsBuff_Mark;
					obj.MarkID = MarkID;

					base.CopyTo(other);
				}
			}

			/// <summary>
			/// 增减内力buff类
			/// </summary>
			public class XmdsBuff_MPChange : XmdsBuffBase
			{
				/// <summary>
				/// Signed MP amount added on each hit; negative values drain MP.
				/// </summary>
				public int ChangeValue = 0;
				/// <summary>
				/// Chooses whose MP changes: the attacker when true, otherwise the unit carrying
				/// the buff.
				/// </summary>
				public bool ForSender = false;
				
				//获取技能编号
				public override int GetAbilityID()
				{
					return 12;
				}

				protected override int OnBuffHit(XmdsVirtual hitter,
					XmdsVirtual attacker, 
					AttackSource source, 
					ref XmdsVirtual.AtkResult result)
				{
					// With ChangeValue -20 and ForSender true, the attacker loses 20 MP on each
					// tick and the hit unit is untouched.
					if (ForSender)
					{
						attacker.mUnit.AddMP(ChangeValue);
					}
					else
					{
						hitter.mUnit.AddMP(ChangeValue);
					}
					
					// Like the MP drain, the tick itself produces no value; only the MP changes.
					return 0;
				}

				public override void CopyTo(UnitBuff other)
				{
					XmdsBuff_MPChange obj = other as XmdsBuff_MPChange;
					obj.ChangeValue = ChangeValue;
					obj.ForSender = ForSender;
					base.CopyTo(other);
				}
			}

			/// <summary>
			/// 增减生命buff类
			/// </summary>
			public class XmdsBuff_Bleed : XmdsBuffBase
			{
				/// <summary>
				/// Returned as the hit value on each tick; 0 falls through to the base class's hit
				/// result.
				/// </summary>
				public int ChangeValue = 0;

				//获取技能编号
				public override int GetAbilityID()
				{
					return 10;
				}

				protected override void OnBindTemplate(ref BuffTemplate buffTemplate)
				{
					//buff是否第一次立即进入三种判定
					buffTemplate.FirstTimeEnable = false;
					base.OnBindTemplate(ref buffTemplate);
				}

				//hit func
				protected override int OnBuffHit(XmdsVirtual hitter, XmdsVirtual attacker, AttackSource source, ref XmdsVirtual.AtkResult result)
				{
					if (ChangeValue != 0)
					{
						return ChangeValue;
					}
					else
					{
						// With ChangeValue at 0 the result comes entirely from the base
						// implementation.
						return base.OnBuffHit(hitter, attacker, source, ref result);
					}
				}

				public override void CopyTo(UnitBuff other)
				{
					XmdsBuff_Bleed obj = other as XmdsBuff_Bleed;
					obj.ChangeValue = ChangeValue;
					base.CopyTo(other);
				}
			}

			/// <summary>
			/// 能量消耗变化buff类(范围对应技能)
			/// </summary>
			public class XmdsBuff_EnergyCost : XmdsBuffBase
			{
				/// <summary>
				/// int.MaxValue milliseconds, about 24.8 days.
				/// </summary>
				public const int DefaultTime = 0x7fffffff;					//buff默认时间

				/// <summary>
				/// 能量变更值 当IsPrecent 为 false 时为常量
				/// </summary>
				public float BuffChangeValue = 0.0f;

				/// <summary>
				/// 百分比还是常量
				/// </summary>
				public bool IsPercent = true;

				private int mHandUUID = 0;
				
				/// <summary>
				/// 对特定技能生效ID如果为0则对全部技能生效
				/// </summary>
				public int TargetSkillID = 0;										//影响指定技能Buff

				//获取技能编号
				public override int GetAbilityID()
				{
					return 8;
				}

				protected override void OnBindTemplate(ref BuffTemplate buffTemplate)
				{
					// The lifetime is replaced by DefaultTime only when BuffUseType equals 1;
					// otherwise the template keeps its own lifetime.
					if (BuffUseType == 1)
					{
						//buff使用时间
						buffTemplate.LifeTimeMS = DefaultTime;
					}
				}

				//开始
				protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
				{
					//gskill
					GameSkill gs = new GameSkill();
					gs.SkillID = 0;		//TryAddBuffEvent和所属技能无关

					//尝试使用技能进行阻断
					mHandUUID = hitter.RegistLaunchSkillOver(OnLaunchSkillOver, gs, true);
				}

				//结束
				protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state)
				{
					// This removes the handler registered at begin, so skill costs stop being
					// adjusted after the buff ends.
					hitter.UnRegistLaunchSkillOver(mHandUUID);
				}

				//Launch Skill End
				//	参数 costEnergy 本次使用技能总共需要内力
				//	参数 attacker 使用技能单位
				//	参数 state 
				//	返回
				//		返回修正后的总消耗内力（为能量喷射类技能提供修正接口）
				private int OnLaunchSkillOver(int costEnergy, XmdsVirtual attacker, InstanceUnit.SkillState state)
				{
					//无效结束Buff检测
					if (!IsInvaild())
					{
						//指定特定技能时，非指定技能直接返回总消耗
						if (TargetSkillID > 0 && TargetSkillID != state.Data.TemplateID)
						{
							//非指定技能直接返回总消耗
							return costEnergy;
						}

						//判断是否为百分比
						if (IsPercent)
						{
							// In percent mode BuffChangeValue is a fraction: a cost of 100 with
							// -0.2 becomes (int)(100 × 0.8) = 80, and with 0.5 it becomes 150.
							costEnergy = (int)(costEnergy * (1.0f + BuffChangeValue));
						}
						else
						{
							// In constant mode the value is added and then truncated: 100 plus
							// -30.5 gives (int)69.5 = 69.
							costEnergy = (int)(costEnergy + BuffChangeValue);	//非百分比
						}
						
						//monres是负数时
						if (BuffChangeValue < 0 && costEnergy < 0)
						{
							// Only a negative change clamps: 20 plus -30 gives -10, which becomes
							// 0, so a cost reduction never turns into a gain.
							costEnergy = 0;
						}

						//无效结束Buff检测
						if (BuffInvaildCheck())
						{
							// The buff is removed after the cost has been adjusted, so the launch
							// that triggers removal still gets the changed cost.
							attacker.mUnit.removeBuff(BindBuffID, "code");
						}
					}

					// An invalid buff returns the original cost unchanged.
					return costEnergy;
				}

				public override void CopyTo(UnitBuff other)
				{
					XmdsBuff_EnergyCost obj = other as XmdsBuff_EnergyCost;
					obj.BuffChangeValue = BuffChangeValue;
					obj.IsPercent = IsPercent;
					obj.TargetSkillID = TargetSkillID;
					base.CopyTo(other);
				}
			}

			/// <summary>
			/// 嘲讽buff
			/// </summary>
			public class XmdsBuff_Mocking : XmdsBuffBase
			{
				/// <summary>
				/// The unit this buff forces as the attack target; null leaves targeting to the
				/// normal choice.
				/// </summary>
				public XmdsVirtual BuffTarget = null;

				private int mHandleUUID = 0;
				
				//获取技能编号
				public override int GetAbilityID()
				{
					return 6;
				}

				//Bind Buff Template
				protected override void OnBindTemplate(ref BuffTemplate buffTemplate)
				{
				}

				protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
				{
					//技能临时
					GameSkill gs = new GameSkill();
					// Unlike the other hooks in this file, this temporary skill carries this
					// buff's own ability number (6) as SkillID.
					gs.SkillID = GetAbilityID();
					gs.SkillLevel = 0;

					//指定攻击目标
					mHandleUUID = hitter.RegistGetAtkTarget(OnGetAtkTarget, gs);
				}

				protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state)
				{
					// BuffTarget is cleared before the hook is removed, so any call that arrives
					// in between falls back to the normal target.
					BuffTarget = null;

					hitter.UnRegistGetAtkTarget(mHandleUUID);
				}

				private XmdsVirtual OnGetAtkTarget(XmdsVirtual target, GameSkill gs)
				{
					// A null or inactive BuffTarget returns the target that was passed in, so the
					// forced target stops applying once that unit is no longer active.
					if (null != BuffTarget)
					{
						//单位存活
						if (BuffTarget.mUnit.IsActive)
						{
							//返回嘲讽目标
							return BuffTarget;
						}
					}
					
					return target;
				}

				public override void CopyTo(UnitBuff other)
				{
					XmdsBuff_Mocking obj = other as XmdsBuff_Mocking;
					obj.BuffTarget = BuffTarget;
					// Copying moves the reference instead of sharing it: the copy gets the target
					// and this instance is left with null.
					BuffTarget = null;

					base.CopyTo(other);
				}

				protected override void OnDispose()
				{
					// BuffTarget is cleared on dispose so this buff no longer references the
					// target unit.
					BuffTarget = null;
					base.OnDispose();
				}
			}


			/// <summary>
			/// 移动速度变更
			/// </summary>
			public class XmdsBuff_MoveSpeedChange : XmdsBuffBase
			{
				/// <summary>
				/// Applied as a Percent operation on MoveSpeed; the sign decides between speeding
				/// up and slowing down.
				/// </summary>
				public int ChangePercent = 0;
				
				/// <summary>
				/// The id of the property change added at begin; OnBuffEnd removes the change by
				/// this id.
				/// </summary>
				private int mOpID = 0;

				//获取技能编号
				public override int GetAbilityID()
				{
					return 9;
				}
				
				protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
				{
					//创建属性变更
					XmdsVirtual.PropChangeOperation op = hitter.CreatePropChangeOpertation();
					op.Type = XmdsVirtual.UnitAttributeType.MoveSpeed;		//属性参数类型
					op.Value = ChangePercent;								//属性参数
					op.OpType = XmdsVirtual.PropChangeOperation.OperateType.Percent;//属性操作方式

					//添加属性操作
					mOpID = hitter.AddPropChangeOperation(op);

					XmdsVirtual.FormatLog("BuffBegin : 单位【{0}】,移动速度变更{1}", hitter.mProp.ServerData.BaseInfo.name, ChangePercent);
				}

				protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state)
				{
					//移除属性变更
					hitter.RemovePropChangeOperation(mOpID);

					XmdsVirtual.FormatLog("BuffEnd : 单位【{0}】,移动速度变更{1}", hitter.mProp.ServerData.BaseInfo.name, ChangePercent);
				}

				public override void CopyTo(UnitBuff other)
				{
					XmdsBuff_MoveSpeedChange obj = other as XmdsBuff_MoveSpeedChange;
					obj.ChangePercent = ChangePercent;
					base.CopyTo(other);
				}
			}

			/// <summary>
			/// 虚无Buff
			/// </summary>
			public class XmdsBuff_Nothingness : XmdsBuffBase
			{
				public enum NothingnessType : byte
				{
					None = 0,
					NothingnessIgnoreSkill,
					NothingnessIgnoreBuff,
					NothingnessIgnoreAll,
				}
				
				/// <summary>
				/// With None, ChangeUnitStatus changes no flag, but the template's IsInvisible
				/// still applies.
				/// </summary>
				public NothingnessType ChangeType = NothingnessType.None;
				
				//获取技能编号
				public override int GetAbilityID()
				{
					return 31;
				}

				//Bind Buff Template
				protected override void OnBindTemplate(ref BuffTemplate buffTemplate)
				{
					//虚无
					buffTemplate.IsInvisible = true;
				}
				
				protected override void OnBuffBegin(XmdsVirtual hitter, XmdsVirtual attacker, InstanceUnit.BuffState state)
				{
					XmdsVirtual.FormatLog("单位 {0} 虚无开始", hitter.mInfo.Name);
					ChangeUnitStatus(hitter, true);
				}

				protected override void OnBuffEnd(XmdsVirtual hitter, InstanceUnit.BuffState state)
				{
					XmdsVirtual.FormatLog("单位 {0} 虚无解除", hitter.mInfo.Name);
					ChangeUnitStatus(hitter, false);
				}

				/// <summary>
				/// Only the flag chosen by ChangeType is touched, and begin and end pass true and
				/// false for the same flag.
				/// </summary>
				private void ChangeUnitStatus(XmdsVirtual hitter, bool flag)
				{
					switch (ChangeType)
					{
						case NothingnessType.NothingnessIgnoreAll:		hitter.NothingnessIgnoreAll		= flag;		break;
						case NothingnessType.NothingnessIgnoreBuff:		hitter.NothingnessIgnoreBuff	= flag;		break;
						case NothingnessType.NothingnessIgnoreSkill:	hitter.NothingnessIgnoreSkill	= flag;		break;
					}
				}

				public override void CopyTo(UnitBuff other)
				{
					XmdsBuff_Nothingness obj = other as XmdsBuff_Nothingness;
					obj.ChangeType = ChangeType;
					// ChangeType is copied so the copy toggles the same nothingness flag.
					base.CopyTo(other);
				}
			}
		}
	}
}
