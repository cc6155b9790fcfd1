/*
 * Keeps the role's movement in step with the map server and manages its visuals, death, revival,
 * map membership and thrown projectiles. Movement is sent in two ways: StopServerMove records one
 * destination cell and raises a send-directly flag, while LoopServerWalk walks m_serverPath by a
 * speed-based stride. LoopServerWalk handles the flag first, and both paths send through
 * SendServerMoveTo, which records the last cell sent. On death, OnPreDead tears down the shadow,
 * HUD, effects and collision, then fires the death skill and any ready relive skill. Resurrect and
 * OnResurrectNew undo that state and restore full health.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public partial class IcRole : CBaseCreature {	
	/// <summary>
	/// Only the online fight role outside a client dungeon map reports stops. Clearing
	/// m_bServerMove abandons any path walk, and the flag makes the next LoopServerWalk send the
	/// converted cell at once.
	/// </summary>
	public void StopServerMove(Vector3 worldPos)
	{
		if ( !CGameWorld.IsGameOnline() || this != CGameWorld.FightRole() )
			return;
		
		if ( CGameWorld.GetMap() != null
				&& CGameWorld.GetMap().IsClientDungeonMap() ) {
			return;
		}
		
		m_bServerMove = false;
		
		CGameWorld.GetSceneManager().GetServerPosition( worldPos, out m_moveDestServerX,
				out m_moveDestServerY );
		
		m_bServerMoveSendDirectly = true;
	}
	
	/// <summary>
	/// Writes the message id followed by the X and Y cells as shorts. The last-sent cell is
	/// recorded only after a packet was built and sent, so a missing net or packet leaves it
	/// unchanged for the tolerance check in LoopServerWalk.
	/// </summary>
	private void SendServerMoveTo(short serverX, short serverY)
	{
		CNet app = CGameWorld.GetApp().MapNet;
		if ( app != null ) {
			CG_CmdPacket msg = app.BeginWrite();
			if ( msg != null ) {
				msg.WriteShort( 1003 );
				msg.WriteShort( serverX );
				msg.WriteShort( serverY );
				app.Send( msg );
				
				m_lastSendMoveDestServerX = serverX;
				m_lastSendMoveDestServerY = serverY;
				
				if ( CGameWorld.GetDebugGizmos().m_drawAssist ) {
					Vector3 worldPos = CGameWorld.GetSceneManager().GetPosition( serverX, serverY, eMapHeightType.raycast );
					CGameWorld.GetDebugGizmos().DrawSphere( eDebugGizmosType.sendRolePosition, GetId(), worldPos, 0.2f, Color.blue );
				}
			}
		}
	}
	
	/// <summary>
	/// Returns until the regulator reports ready, which paces how often packets go out. A pending
	/// direct stop wins over path walking and ends the call.
	/// </summary>
	private void LoopServerWalk()
	{
		bool bPlayerInputMove = ( IcJoystick.instance.direction != Vector2.zero );
		if ( m_serverWalkRegulator == null || !m_serverWalkRegulator.IsReady() ) {
			return;
		}
		
		// first handle directly move
		if ( m_bServerMoveSendDirectly ) {
			m_bServerMoveSendDirectly = false;
			
			// With a tolerance of 2, a stop near the last cell sent is not sent again; the flag is
			// cleared either way.
			if ( !CUtil.CheckRoundIn( m_lastSendMoveDestServerX, m_lastSendMoveDestServerY,
				m_moveDestServerX, m_moveDestServerY, 2 ) ) {
				SendServerMoveTo( (short)m_moveDestServerX, (short)m_moveDestServerY );
			}
			return;
		}

		// At least two points are needed, and an index already on the last point means the final
		// cell has been sent.
		if ( !m_bServerMove || m_serverPath == null || m_serverPath.Count < 2
			|| m_serverPathIdx >= m_serverPath.Count - 1 ) {
			return;
		}
		// if arrived
		int iPositionX = m_serverPositionX;
		int iPositionZ = m_serverPositionZ;
		int iCount = m_serverPath.Count;
		// Reaching the path's end point ends the walk without sending anything more.
		Vector2 pathDest = m_serverPath[iCount - 1];
		if ( CUtil.CheckRoundIn( iPositionX, iPositionZ, (int)pathDest.x, (int)pathDest.y, 0 ) ) {
			m_bServerMove = false; // path way finished
			return;
		}
		
		// calc step - range: [1, 10]
		int iMoveSpeed = GetValidAttr( (int)IPD.SPEED );
		int iStepXS = iMoveSpeed + m_serverWalkStepDiffAccum;
		int iStep = iStepXS / 100;
		m_serverWalkStepDiffAccum = iStepXS % 100;
		
		// The stride is clamped to 1..10 cells, but the carry keeps its unclamped remainder. Speed
		// 50 still moves one point per call.
		if ( iStep > 10 ) {
			iStep = 10;
		}
		if ( iStep < 1 ) {
			iStep = 1;
		}
		
		m_serverPathIdx += iStep;
		
		// Overshooting clamps to the last point and ends the walk. Count 5, index 3, step 2 gives
		// index 4, and that final point is still sent below.
		if ( m_serverPathIdx >= iCount ) {
			m_serverPathIdx = iCount - 1;

			m_bServerMove = false; // path way finished
		}
		pathDest = m_serverPath[m_serverPathIdx];
		SendServerMoveTo( (short)pathDest.x, (short)pathDest.y );
	}
	
	public bool ShouldRoll()
	{
		return m_bRoll;
	}
	
	public void SetRoll(bool bRoll)
	{
		m_bRoll = bRoll;
	}
	
	/// <summary>
	/// The tolerance is 0.8 units, compared as a squared horizontal distance (0.64) when Y is
	/// ignored and as a full 3D distance otherwise.
	/// </summary>
	public bool TargetReached(Vector3 target, bool ignoreY = true)
	{
		if(ignoreY)
		{
			if(IcMathUtil.SqrMagnitudeXZ(target, GetPosition()) > 0.8f*0.8f)
				return false;
		}
		else
		{
			if(Vector3.Distance(target,GetPosition()) > 0.8f)
				return false;
		}
		
		return true;
	}
	
	public void StopRushMove()
	{
		if(moveController != null)
		{
			moveController.StopLockRotationMove();
			// Reports the current position as the stop point so the server halts where the rush
			// ended.
			StopServerMove(GetPosition());
		}
	}
	
	public bool TargetReached() { return m_bTargetReached; }
	public void OnTargetReached() { m_bTargetReached = true; }
	
	void PlaySound( AudioClip clip )
	{
		if ( m_gameObject == null )
			return;
		
		// Only adds and plays a source when the object has none yet.
		if ( !m_gameObject.audio ) {
			m_gameObject.AddComponent<AudioSource>();
			m_gameObject.audio.clip = clip;
			m_gameObject.audio.Play();
		}
	}
	
	// 获得actor节点
	public GameObject GetNode( eActorNode eNode )
	{
		// Falls back to the role's root object when there is no actor or the actor lacks the node.
		// The result is null only if m_gameObject is null too.
		GameObject go = null;
		
		if( m_actor )
			go = m_actor.GetNode(eNode);		
		
		if(go==null)
			go = m_gameObject;
		return go;
	}
	
	public Vector3 GetNodePosition( eActorNode eNode )
	{
		GameObject go = GetNode( eNode );
		if ( go != null ) {
			return go.transform.position;
		}
		
		return GetPosition();
	}
	
	public Transform GetNodeTransform( eActorNode eNode )
	{
		// Missing nodes fall back to the actor's center node, not to the root. Without an actor
		// the result is null.
		Transform trans = null;
		
		if ( m_actor != null ) {
			trans = m_actor.GetNodeTrans( eNode );
			if ( trans == null && eNode != eActorNode.center ) {
				trans = m_actor.GetNodeTrans( eActorNode.center );
			}
		}
		return trans;
	}
	
	public float GetHeight()
	{
		// A CharacterController height takes precedence over a CapsuleCollider height, with 2.0
		// used when neither is found.
		float height = 2.0f;
		
		if ( m_gameObject != null ) {
			CharacterController controller = m_gameObject.GetComponentInChildren<CharacterController>();
			if ( controller != null ) {
				height = controller.height;
			} else {
				CapsuleCollider collider = m_gameObject.GetComponentInChildren<CapsuleCollider>();
				if ( collider != null ) {
					height = collider.height;
				}
			}
		}
		
		return height;		
	}
	
	private void AddBlobShadow()
	{
	}
	
	public IcDamageText AddDamageText( eDamageType type, int damage )
	{
		if ( !IsAlive() )
			return null;
		// Needs the "Damage" spawn pool to exist; texts are spawned from it under the scene's
		// damage root.
		if ( !PoolManager.Pools.ContainsKey( "Damage" ) )
			return null;

		GameObject dmgNode = CGameWorld.GetResources().GetPrefab( "effects/common/damagePrefab" ) as GameObject;
		
		if ( dmgNode != null && m_gameObject != null ) {
			Transform trans = PoolManager.Pools[ "Damage" ].Spawn( dmgNode.transform );
			Transform root	= CGameWorld.GetSceneManager().GetDamageRoot();
			if ( trans != null && root != null ) {
				CUtil.AddChild( root, trans, false );
				
				IcDamageText dmgText = trans.GetComponent< IcDamageText >();
				if ( dmgText != null ) {
					dmgText.target = GetNode( eActorNode.center );
					dmgText.pivot = UIWidget.Pivot.Bottom;
					
					GameObject damageNode = GetNode( eActorNode.damage ); // find damage node
					// A dedicated damage node contributes only its height above the role's
					// position. Without one, the text floats at 0.6 of the role height.
					if ( damageNode != m_gameObject ) {
						Vector3 offset = damageNode.transform.position - GetPosition();
						offset.x = 0f;
						offset.z = 0f;
						dmgText.targetOffset = offset;
					} else {
						dmgText.targetOffset = GetRoleHeight() * Vector3.up * 0.6f;
					}
					
					// The shared builder is reset and reused. An enum value of 2 with damage 150
					// produces "2_0_0_150".
					dmgStrBuilder.Length = 0;
					dmgStrBuilder.Append( (int)type ).Append( "_0_0_" ).Append( damage );
					
					dmgText.content = dmgStrBuilder.ToString();
				}
				return dmgText;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Keeps the role's live damage texts so that hits arriving in quick succession don't overlap.
	/// </summary>
	public IcUIText AddDamageUIText( eDamageType type, int damage )
	{
		if ( m_damageTexts == null ) {
			m_damageTexts = new LinkedList<IcUIText>();
		}
		
		IcUIText text = NewDamageUIText( type, damage );
		if ( text != null ) {
			// remove old one
			float now = Time.time;
			// The gap since the previous text decides whether older texts are pushed aside.
			float passed = now - m_prevDamageTime;
			LinkedListNode<IcUIText> node = m_damageTexts.First;
			
			while ( node != null ) {
				
				IcUIText damageText = node.Value;
				// The next node is saved before any removal, so unlinking the current node doesn't
				// end the walk.
				LinkedListNode<IcUIText> next = node.Next;
				
				if ( damageText != null && damageText.gameObject.activeSelf ) {
					// Within 0.05 s of the last hit, each active older text shifts 5 right and 22
					// up, so a burst forms a staggered stack. Inactive or null entries are dropped
					// from the list.
					if ( passed < 0.05f ) {
						Vector3 offset = damageText.labelOffset;
						offset.y += 22f;
						offset.x += 5f;
						damageText.labelOffset = offset;
					}
				} else {
					m_damageTexts.Remove( node );
				}
				
				node = next;
			}
			
			m_damageTexts.AddLast( text );
			m_prevDamageTime = now;
		}
		
		return text;
	}
	
	private IcUIText NewDamageUIText( eDamageType type, int damage )
	{
		if ( !IsAlive() ) {
			return null;
		}
		
		int effectId = (int)type;
		// The damage type indexes dmgEffect, so an out-of-range type produces no text.
		if ( effectId < 0 || effectId >= dmgEffect.Length ) {
			return null;
		}
		
		if ( damage < 0 ) {
			damage = -damage;
		}
		
		Transform bloodNode = GetNodeTransform( eActorNode.blood );
		Vector3 damagePos = Vector3.zero;
		// Uses the blood node unless it is missing or is the actor's own transform; in that case
		// the text goes one role height above the position.
		if ( bloodNode != null && bloodNode != actorTransform ) {
			damagePos = bloodNode.position;
		} else {
			damagePos = GetPosition() + GetRoleHeight() * Vector3.up;
		}
		
		DamageEffect damageEffect = dmgEffect[effectId];
		
		string dmgStr = string.Empty;
		
		if ( string.IsNullOrEmpty( damageEffect._format ) ) {
			dmgStr = damage.ToString();
		} else {
			// Damage 0 shows the format string itself. 150 with format "-{0}" shows "-150", and
			// with no format it shows "150".
			dmgStr = damage > 0 ? string.Format( damageEffect._format, damage ) : damageEffect._format;
		}
		IcUIText text = IcCommonUIManager.Instance.AddUIText( dmgStr, damagePos, damageEffect._effect, Coordinate.World );
		if ( text != null ) {
			text.SetColor( damageEffect._colorUp, damageEffect._colorDown );
			text.SetLabelEffect( damageEffect._labelEffect );
		}
		return text;
	}
	
	public void AddEasyShadow()
	{
		if ( !IcSystemConfig.shadowSystem.easyShadowEnabled ) {
			return;
		}
		
		// The m_shadow check stops a second decal from being created. The role's show data must
		// also request a shadow.
		if ( m_gameObject != null && m_shadow==null
			&& GetRoleShowData()!=null && GetRoleShowData().bShowShadow ) {

			Transform root = CGameWorld.GetSceneManager().GetShadowRoot();
			IcEffectManager effectManager = CGameWorld.GetEffectManager();
			
			if ( effectManager != null && root != null ) {
				m_shadowEffectId = effectManager.AddEffectDecal( 48, root.gameObject,
						false, 0f );
			
				// The decal follows m_gameObject, is refreshed every 0.04 s, and lasts until
				// RemoveEasyShadow.
				m_shadow = CGameWorld.GetEffectManager().GetEffect( m_shadowEffectId ) as IcEffectDecal;
				if ( m_shadow != null ) {
					m_shadow.transform.parent = root;
					m_shadow.name = GetLogName();
					m_shadow.target = m_gameObject;
					m_shadow.duration = float.MaxValue;
					m_shadow.width = 1.6f;
					m_shadow.height = 1.6f;
					m_shadow.refreshInterval = 0.04f;
					m_shadow.offset = new Vector3( 0f, 0.2f, 0f );
				}
			}
		}
	}
	
	/// <summary>
	/// Despite the name, this creates the trail once and then keeps returning the same instance;
	/// DisableWeaponTrail destroys it. It tracks equipment actor node 0.
	/// </summary>
	public IcWeaponTrail ToggleWeaponTrail()
	{
		if ( m_weaponTrail == null ) {
			GameObject trackNode = m_equipManager != null ? m_equipManager.GetActorNode(0) : null;
			if ( trackNode != null ) {
				Transform root	= CGameWorld.GetSceneManager().GetEffectRoot();
				UnityEngine.Object prefab = CGameWorld.GetResources().WeaponTrailPrefab;
				if ( prefab != null && m_gameObject != null ) {
					GameObject go = UnityEngine.Object.Instantiate( prefab ) as GameObject;
					if ( go != null ) {
						go.name = GetLogName() + "(weaponTrail)";
						
						CUtil.AddChild( root, go.transform, false );
						
						m_weaponTrail = go.GetComponent<IcWeaponTrail>();
						if ( m_weaponTrail != null ) {
							m_weaponTrail.target = trackNode.transform;
						}
					}
				}
			}
		}
		return m_weaponTrail;
	}
	
	public void DisableWeaponTrail()
	{
		if ( m_weaponTrail != null ) {
			CUtil.Destroy( m_weaponTrail.gameObject );
			m_weaponTrail = null;
		}
	}
	
	/// <summary>
	/// Works like ToggleWeaponTrail with the same prefab, but tracks equipment actor node 1.
	/// </summary>
	public IcWeaponTrail ToggleShieldTrail()
	{
		if ( m_shieldTrail == null ) {
			GameObject trackNode = m_equipManager!=null ? m_equipManager.GetActorNode(1) : null;
			if ( trackNode != null ) {
				Transform root	= CGameWorld.GetSceneManager().GetEffectRoot();
				UnityEngine.Object prefab = CGameWorld.GetResources().WeaponTrailPrefab;
				if ( prefab != null && m_gameObject != null ) {
					GameObject go = UnityEngine.Object.Instantiate( prefab ) as GameObject;
					if ( go != null ) {
						go.name = GetLogName() + "(shieldTrail)";
						
						CUtil.AddChild( root, go.transform, false );
						
						m_shieldTrail = go.GetComponent<IcWeaponTrail>();
						if ( m_shieldTrail != null ) {
							m_shieldTrail.target = trackNode.transform;
						}
					}
				}
			}
		}
		return m_shieldTrail;		
	}
	
	public void DisableShieldTrail()
	{
		if ( m_shieldTrail != null ) {
			CUtil.Destroy( m_shieldTrail.gameObject );
			m_shieldTrail = null;
		}
	}
	
	public void RemoveEasyShadow()
	{
		if ( m_shadow != null ) {
			// Removes the decal from the effect manager as well as destroying it, and resets the
			// id to 0 so nothing stale is referenced.
			CGameWorld.GetEffectManager().RemoveEffect( m_shadowEffectId );
			CUtil.Destroy( m_shadow.gameObject );
			m_shadow = null;
			m_shadowEffectId = 0;
		}
	}
	
	protected void ChangeEasyShadowTarget( GameObject node )
	{
		if ( m_shadow != null ) {
			m_shadow.target = node;
		}
	}

	/// <summary>
	/// The shadow, HUD, movement, outline, effects and looping skills are cleared, and the
	/// controller is disabled, before the death skill runs. Only a relive skill that is off
	/// cooldown is used.
	/// </summary>
	public virtual void OnPreDead()
	{
		RemoveEasyShadow();
		ShowHud( false );
		StopMove();
		
		if ( IsOutLine() ) {
			SetOutline( false, Color.red );
		}
		
		RemoveAllEffect();
		
		if ( m_pSkillpack != null ) {
			m_pSkillpack.ClearLoopSkill();
		}
		
		if ( m_characterController != null ) {
			m_characterController.enabled = false;
		}
		
		UseDeadSkill();
		
		CBaseSkill reliveSkill = SearchReliveSkill( true );
		if ( reliveSkill != null ) {
			// Skill attribute 17 holds the relive effect id; the effect is scaled by the role's
			// original model scale.
			int reliveEffect = reliveSkill.GetAttr( 17 );
			if ( reliveEffect > 0 ) {
				long effectId = CGameWorld.GetEffectManager().AddEffectPosition( reliveEffect, GetPosition() );
				CGameWorld.GetEffectManager().SetEffectScale( effectId, m_origiModelScale );
			}
			
			float interval = reliveSkill.GetIntervalTime();
			reliveSkill.SetHost( this );
			List<IcRole> targets = reliveSkill.CalcTargets();
			UseSkillImmediate( reliveSkill, targets, interval );
		}
	}
	
	public virtual void OnDead()
	{
		// The kill is reported for this role's type id with a count of 1.
		CGameWorld.GetTaskManager().CheckTaskKill( GetTypeId(), 1 );
		
		// Only roles with a damage counter show the resurrection panel and clear the current
		// servant.
		if ( m_damageCounter != null ) {
			IcCommonUIManager.Instance.ShowResurrePanel();
			CGameWorld.GetAutoSystem().SetCurrentServant( null, false );
		}
	}
	
	private void OnDamage()
	{
		if ( m_damageCounter != null ) {
			m_damageCounter.Increase(1);
			// 玩家收到服务器攻击时停止移动
			StopMove();
		}
	}
	
	#region 复活相关函数
	public virtual void OnResurrect( int type )
	{
	}

	/// <summary>
	/// Resets the same state as Resurrect except m_bDelete, which is left as it is.
	/// </summary>
	public void OnResurrectNew()
	{
		m_bAlreadyDead = false;
		m_bDeadAni = false;
		m_bHitStateDead = false;
		m_endseeForceDeleteTime = float.MaxValue;
		m_hitStateDeadForceDeleteTime = float.MaxValue;
		m_bServerDead = false;
		m_killedBy = null;
		ResetStateMachine( false );
		
		AddEasyShadow();

		ShowHud( true );
		AdjustHudHeight(true);
		
		if ( m_characterController != null ) {
			m_characterController.enabled = true;
		}
		
		// Attribute 14 is set to the full max HP, and temporary attribute 27 is cleared.
		SetAttr( 14, GetValidAttr((int)IPD.MAX_HP) ); // 复活传入血量100%
		SetTmpAttr( 27, 0 );
		
		// Invalidates all five new-script slots.
		for( int i=0; i<5; ++i )
		{
			m_bNewScriptValid[i] = false;
		}
	}
	
	public virtual void Resurrect()
	{
		m_bAlreadyDead = false;
		m_bDeadAni = false;
		m_bHitStateDead = false;
		m_endseeForceDeleteTime = float.MaxValue;
		m_hitStateDeadForceDeleteTime = float.MaxValue;
		m_bServerDead = false;
		m_bDelete = false;
		m_killedBy = null;
		ResetStateMachine( false );
		
		AddEasyShadow();

		ShowHud( true );
		AdjustHudHeight(true);

		if ( m_characterController != null ) {
			m_characterController.enabled = true;
		}
		
		SetAttr( 14, GetValidAttr((int)IPD.MAX_HP) ); // 复活传入血量100%
		SetTmpAttr( 27, 0 );
		
		for( int i=0; i<5; ++i )
		{
			m_bNewScriptValid[i] = false;
		}
	}
	#endregion

	protected void AdjustPosition()
	{
		if ( null == m_gameObject ) {
			return;
		}
		
		Vector3 groundPos = Vector3.zero;
		// Roles with a non-normal born type are snapped to the ground under their initial position
		// whenever that projection succeeds.
		if ( GetBornType() != (int)eBloodBorn.BLOOD_BORN_NORMAL && CGameWorld.GetSceneManager().WorldToGroundPosition( m_initPosition, out groundPos ) ) {
			m_initPosition = groundPos;
		}

		moveTransform.position = m_initPosition;
		// An initial position within one unit of the origin is logged as an error but still
		// applied.
		if ( (m_initPosition - Vector3.zero).sqrMagnitude < 1f ) {
			IcLog.LogError( string.Format( "role {0} initPosition = {1}, in adjustPosition 2.",
					GetLogName(), m_initPosition ) );
		}
	}
	
	CBaseSkill SearchReliveSkill( bool notCoolDown )
	{
		if ( m_pSkillpack == null ) {
			return null;
		}
		
		// Scans the three passive skill slots and returns the first match. Empty slots (id below
		// 1), unlearned skills and skills without the relive even are skipped. A slot whose skill
		// can't be found ends the search with null.
		for ( int i = 0; i < 3; ++i ) {
			//not ready
			if ( GetPassiveSkill(i) < 1 ) {
				continue;
			}
			
			CBaseSkill skill = m_pSkillpack.FindSkill( GetPassiveSkill(i) );
			
			if ( skill == null ) {
				return null;
			}
			
			if ( skill.m_iLevel < 1 ) {
				continue;
			}
			
			//not relive
			if ( !skill.IsOtherEven( (int)OtherEven.EVEN_HLZT ) ) {
				continue;
			}
			
			float remainTime, cooldownTime;
			// With notCoolDown set, a skill still cooling down is passed over.
			if ( notCoolDown && skill.GetCoolDownState( out remainTime, out cooldownTime ) ) {
				// 处于cd中的技能，不允许
				continue;
			}
			
			return skill;
		}
		
		return null;
	}
	
	public bool CanReliveViaSkill()
	{
		CBaseSkill skill = SearchReliveSkill( true );
		return skill != null;
	}

	void UseDeadSkill()
	{
		if ( m_pDeadSkill != null ) {
			m_pDeadSkill.SetHost( this );
			List<IcRole> targets = m_pDeadSkill.CalcTargets();
			UseSkillImmediate( m_pDeadSkill, targets, 0f );
		}
	}
	
	// 直接设置绝对位置
	public void TelePort( Vector3 groundPos )
	{
		if ( m_gameObject != null ) {
			// The s_dropProtect offset is added to the ground position before placing the role.
			groundPos += s_dropProtect;
			moveTransform.position = groundPos;
		}
	}	
	
	public void ChangeToMap( int mapId, Vector3 initPosition )
	{
		if ( this == CGameWorld.FightRole() ) {
			// The initial position is stored before the scene changes, so AdjustPosition can later
			// place the role there.
			m_initPosition = initPosition;
			CGameWorld.GetSceneManager().ChangeToMap( mapId, false, false );
		}
	}
	
	public void ChangeRoleGoName()
	{}

	#region 地图层相关
	public CBaseMap GetMap()
	{
		return m_NowMap;
	}
	
	public void SetMap( CBaseMap map )
	{
		// The id is reset first, so a null map leaves it at 0.
		m_iMapId = 0; // for judge whether this role not in any map now 
		m_NowMap = map;
		if ( m_NowMap != null ) {
			m_iMapId = m_NowMap.m_iId;
		}
	}
	
	public int GetMapId()
	{
		return m_iMapId;
	}
	
	public void LeaveMap( CBaseMap map )
	{
		// Only leaving a client dungeon map clears looping skills, cooldowns, combo and script
		// slots.
		if ( map == null || !map.IsClientDungeonMap() ) {
			return;
		}
		
		if ( m_pSkillpack != null ) {
			m_pSkillpack.ClearLoopSkill();
		}
		ClearSkillCoolDown();
		
		SetTmpAttr( (int)IPD.COMBO, 0 );
		
		for( int i = 0; i < 5; ++i ) {
			m_bNewScriptValid[ i ] = false;
		}
	}
	#endregion
	
	

	void OnDestroy()
	{
		RemoveEasyShadow();
	}
	
	public Vector3 GetPosition()
	{
		// Reads the move transform when it exists and otherwise returns the cached mPosition.
		// SetPosition writes both so this fallback stays current.
		Transform trans = moveTransform;
		if ( trans != null ) {
			return trans.position;
		}
		
		return mPosition;
	}
	
	public void SetPosition( Vector3 pos )
	{
		Transform trans = moveTransform;
		if ( trans != null ) {
			trans.position=pos;
		}
		
		mPosition = pos;
	}
	
	public Vector3 GetLocalPosition()
	{
		Transform trans = moveTransform;
		if ( trans != null ) {
			return trans.localPosition;
		}
		
		return Vector3.zero;
	}

	public Vector3 GetForward()
	{
		// These accessors check m_gameObject but read m_cachedTrans, and return zero or identity
		// when there is no object.
		return ( null!=m_gameObject ) ? m_cachedTrans.forward:Vector3.zero;
	}
	
	public Vector3 GetRight()
	{
		return ( null!=m_gameObject ) ? m_cachedTrans.right:Vector3.zero;
	}
	
	public Quaternion GetRotation()
	{
		return ( null!=m_gameObject ) ? m_cachedTrans.rotation:Quaternion.identity;
	}
	
	// the scale in init may be larger than 1
	public float GetOrigiModelScale()
	{
		return m_origiModelScale;
	}
	
	public bool IsInsideSightFOVRange( Vector3 pos, float radius = 0f )
	{
		float sight = 0f;
		Vector3 dir = pos - GetPosition();
		// Only the horizontal direction counts. The forward attribute 19 applies when the dot
		// product with the facing reaches GetFov; otherwise the temporary attribute 19 applies.
		dir.y = 0f;
		
		if ( Vector3.Dot( GetForward(), dir.normalized ) >= GetFov() ) {
			sight = GetAttr( 19 );
		} else {
			sight = GetTmpAttr( 19 );
		}
		
		// The radius widens the range before the squared comparison. Sight 10 with radius 1
		// accepts points less than 11 units away.
		sight += radius;
		return dir.sqrMagnitude < sight * sight;
	}
	
	public float GetBRadius()
	{
		return m_fBRadius;
	}
	
	public Bounds GetBounds()
	{
		if ( m_characterController != null ) {
			return m_characterController.bounds;
		}
		
		// Without a controller, a 2×2×2 box centred on the position stands in as the bounds.
		return new Bounds( GetPosition(), new Vector3( 2f, 2f, 2f ) );
	}
	
	public CharacterController GetCharacterController()
	{
		return m_characterController;
	}
	
	public override bool HandleMessage( IcTelegram msg )
	{
		if ( m_pStateMachine != null ) {
			return m_pStateMachine.HandleMessage( msg );
		}
		
		return false;
	}
	
	#region 转身飞行相关
	/// <summary>
	/// Spawns a projectile at the actor node with a follow effect. A maxHeight below float.Epsilon
	/// gives straight IcMotion travel to pt; anything higher gives an IcMotionSpline arc of that
	/// height. The motion destroys itself on arrival.
	/// </summary>
	public IcMotion ThrowAt( eActorNode actorNode, Vector3 pt, int flyEffect,
		float maxHeight, float rotateSpeed, float time, int targetEffect )
	{
		IcMotion motion = null;
		GameObject node = GetNode( actorNode );

		if ( node != null ) {
			Transform nodeTrans = node.transform;
			 
			// 创造投掷物. obj
			GameObject throwObject = new GameObject( "throw object" );
			throwObject.transform.position = nodeTrans.position;
			
			// 添加投掷物特效
			long flyEffectId = CGameWorld.GetEffectManager().AddEffectFollow( flyEffect, throwObject, null, 0f, true, false, 1f );
			
			if ( maxHeight < float.Epsilon ) {
				// straight motion
				motion = throwObject.AddComponent<IcMotion>();
				motion.time = time;
				motion.destination = pt;
				motion.autoDestory = true;
				motion.targetEffect = targetEffect;
				motion.flyEffectId = flyEffectId;
			} else {
				// throw motion
				IcMotionSpline motionSpline = throwObject.AddComponent<IcMotionSpline>();
				motionSpline.maxHeight = maxHeight;
				
				motion = motionSpline;
				motion.time = time;
				motion.destination = pt;
				motion.autoDestory = true;
				motion.targetEffect = targetEffect;
				motion.flyEffectId = flyEffectId;
				
				if ( Mathf.Abs( rotateSpeed ) > 0f ) {
					IcRotation rot = throwObject.AddComponent<IcRotation>();
					rot.rotateSpeed = rotateSpeed;
					rot.space = Space.Self;
					rot.point = Vector3.zero;
					
					// The spin axis is the horizontal throw direction turned 90° about Y; a throw
					// along +Z spins about +X.
					Vector3 dir = pt - nodeTrans.position;
					dir.y = 0f;
					dir.Normalize();
					
					rot.axis = Quaternion.Euler( 0f, 90f, 0f ) * dir;
				}
			}
		}
		
		return motion;
	}

	/// <summary>
	/// Like the point overload, but the motion follows a Transform. A null target returns null
	/// before any object is created.
	/// </summary>
	public IcMotion ThrowAt( eActorNode actorNode, Transform target, int flyEffect,
		float maxHeight, float rotateSpeed, float time, int targetEffect )
	{
		if ( target == null ) {
			return null;
		}
		
		IcMotion motion = null;
		GameObject node = GetNode( actorNode );

		if ( node != null ) {
			Transform nodeTrans = node.transform;
			
			// 创造投掷物. obj
			GameObject throwObject = new GameObject( "throw object" );
			throwObject.transform.position = nodeTrans.position;
			
			// 添加投掷物特效
			long flyEffectId = CGameWorld.GetEffectManager().AddEffectFollow( flyEffect, throwObject, null, 0f, true, false, 1f );
			
			if ( maxHeight < float.Epsilon ) {
				// straight motion
				motion = throwObject.AddComponent<IcMotion>();
				motion.time = time;
				motion.target = target;
				motion.autoDestory = true;
				motion.targetEffect = targetEffect;
				motion.flyEffectId = flyEffectId;
			} else {
				IcMotionSpline motionSpline = throwObject.AddComponent<IcMotionSpline>();
				motionSpline.maxHeight = maxHeight;
				
				motion = motionSpline;
				motion.time = time;
				motion.target = target;
				motion.autoDestory = true;
				motion.targetEffect = targetEffect;
				motion.flyEffectId = flyEffectId;
				
				if ( Mathf.Abs( rotateSpeed ) > 0f ) {
					IcRotation rot = throwObject.AddComponent<IcRotation>();
					rot.rotateSpeed = rotateSpeed;
					rot.space = Space.Self;
					rot.point = Vector3.zero;
					
					Vector3 dir = target.position - nodeTrans.position;
					dir.y = 0f;
					dir.Normalize();
					
					rot.axis = Quaternion.Euler( 0f, 90f, 0f ) * dir;
				}
			}
		}
		
		return motion;
	}
	#endregion
	
	#region uses skill调用
	/// <summary>
	/// Runs only while the SKILL_NO_SKILL state is set and an MP-cost buff exists. The cost is base
	/// + multy × (level − 1), so base 20, multy 5 and level 3 cost 30.
	/// </summary>
	void DamageOnUseSkill()
	{
		if ( !IsStateAttr( (int)OtherStateEnum.SKILL_NO_SKILL ) ) {
			return;
		}
		
		CBaseSkill skill = FindBufByOtherEven( (int)OtherEven.EVEN_JNSH_MP );
		if ( skill == null ) {
			return;
		}

		int mpCost1 = skill.GetAttr( (int)SkillAttr.SKILL_CON_MP );
		int mpCost2 = skill.GetAttr( (int)SkillAttr.SKILL_MULTY );		
		int mpCost = mpCost1 + mpCost2 * (skill.m_iLevel - 1);
		
		int eventType = (int)eHpEventType.main;
		int mp = GetAttr( (int)IPD.MP );
		// When MP covers the cost, none of it goes to HP and the event is ft. When MP runs out,
		// the shortfall goes to HP: MP 10 against cost 30 leaves −20, so 20 HP is charged.
		// Starting at MP 0 or below charges the whole cost to HP.
		if ( mp > 0 ) {
			mp -= mpCost;
			if ( mp < 1 ) {
				// forward attack
				CBaseSkill attackSkill = FindBufByTypeId( (int)BufID.BUFFER_ID_ATTACK_FORWARD );
				if ( attackSkill != null ) {
					int forwardDamage = GetTmpAttr( (int)IPD.FORWARD_DAMAGE );
					int disformDelay = attackSkill.GetAttr( (int)SkillAttr.SKILL_LASTTIME ); // 变形时间
					if ( disformDelay > 0 ) {
						CGameWorld.GetEffectManager().AddEffectPosition( disformDelay, GetPosition() );
					}
					// 前端造成伤害
					eEffectObject oldObj = attackSkill.GetEffectObject();
					eSkillEffectType oldEffectType = attackSkill.GetEffectType();
					
					// The buff's effect object and type are switched to center damage only while
					// targets are calculated, then restored, so the buff's own definition is not
					// changed.
					attackSkill.GetSkillInfo().m_eEffectObject = eEffectObject.EFFECT_CENTER;
					attackSkill.GetSkillInfo().m_eSkillEffectType = eSkillEffectType.Damage;
					List<IcRole> targets = attackSkill.CalcTargets();
					attackSkill.GetSkillInfo().m_eEffectObject = oldObj;
					attackSkill.GetSkillInfo().m_eSkillEffectType = oldEffectType;
					
					if ( targets != null && targets.Count > 0 ) {
						int val = attackSkill.GetValidAttr( (int)SkillAttr.SKILL_EFFECTVALUE );
						// The skill value is scaled by the forward damage in thousandths; 500 ×
						// 2000 / 1000 gives 1000.
						int damage = (int)( val * forwardDamage / 1000f );
						int dmgEffect = attackSkill.GetAttr( (int)SkillAttr.SKILL_HITANI );
						for ( int i = 0; i < targets.Count; ++i ) {
							IcRole target = targets[i];
							
							if ( target != null ) {
								if ( dmgEffect > 0 ) {
									CGameWorld.GetEffectManager().AddEffectFollow( dmgEffect, target.GetNode( eActorNode.blood ), target, 0f, true, true, 1f );
								}
								target.AddHpEvent( eHpEventType.fangshang, 1, -damage, 0f, this, attackSkill );
							}							
						}
					}
					
					// The forward-attack buff is consumed after one discharge.
					DeleteBuf( attackSkill.m_oId );

				}				
				mpCost = -mp;
				// change to hp cost
				if ( GetAttr( (int)IPD.HP ) <= mpCost ) {
					eventType = (int)eHpEventType.overkill;
				}
			} else {
				mpCost = 0;
				eventType = (int)eHpEventType.ft;
			}			
			SetAttr( (int)IPD.MP, mp );
		}
		
		AddHpEvent( eHpEventType.main, eventType, -mpCost, 0f,
				skill.GetCaster(), skill );		
	}
	#endregion

}
