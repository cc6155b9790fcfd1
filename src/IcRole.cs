/*
 * Gives a creature its scene presence: the root object, animator, movement, follow effects, audio
 * slots and display, along with thin accessors over them. The m_gameObject property keeps the
 * cached transform in step with the root. moveTransform switches to the ride's transform once a
 * ride has loaded. Follow effects live in a linked list that can be searched by type id or effect
 * id, and every removal is also passed to the effect manager. Animation calls go to the role's
 * animator first and are then mirrored onto any ride. CreateRole builds the root and starts asset
 * loading, DestroyRole tears everything down again, and Disable and Enable wrap hiding around that
 * teardown.
 */
#define ProfileGame

using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public partial class IcRole : CBaseCreature
{
    #region Member Variables

    /// <summary>
    /// Written only by the m_gameObject setter, so it always follows the current root.
    /// actorTransform returns it, and moveTransform falls back to it while no ride is loaded.
    /// </summary>
    protected Transform m_cachedTrans = null;
    /// <summary>
    /// All writes to the root go through this setter so the cached transform cannot go stale.
    /// Assigning null, as DestroyRole does, also clears m_cachedTrans.
    /// </summary>
    protected GameObject m_gameObject
    {
        get { return this.gameObject; }
        set
        {
            // Because the field is a GameObject, this uses Unity's overloaded equality. Assigning
            // the same object again does nothing.
            if (this.gameObject != value)
            {
                this.gameObject = value;
                // A null root leaves a null cached transform, so actorTransform returns null after
                // teardown instead of a destroyed transform.
                this.m_cachedTrans = (this.gameObject != null ? this.gameObject.transform : null);
            }
        }
    }
    private GameObject gameObject = null;   //角色根节点
    protected IcAnimator m_animator = null;
    protected IcMoveController moveController = null;
    /// <summary>
    /// Waypoints used while the server drives movement. SetServerPath replaces the list and resets
    /// the index and accumulator below together.
    /// </summary>
    public List<Vector2> m_serverPath = null;
    /// <summary>
    /// Index of the next waypoint in m_serverPath. It restarts at 0 whenever a new path is set.
    /// </summary>
    private int m_serverPathIdx = 0;
    /// <summary>
    /// Running total of walking deviation. It is reset to 0 with each new server path so errors
    /// from an old path do not carry over.
    /// </summary>
    private int m_serverWalkStepDiffAccum = 0;    //累计走动误差

    /// <summary>
    /// 寻路组件; 可以不处理空
    /// </summary>
    protected IcNavmeshAgent navmeshAgent = null;
    protected NavMeshObstacle navmeshObstacle = null;

    /// <summary>
    /// Grid graph returned by GetPathFinder. It is returned as stored and may be null.
    /// </summary>
    protected IcGridGraph m_pathFinder = null;

    public IcActor m_actor = null;
    public IcEquipManager m_equipManager = null;
    public IcRoleAction m_roleAction = null;
    public IcRoleEffect m_roleEffect = null;
    protected SkinnedMeshRenderer m_skinnedMeshRenderer = null;
    protected IcEffectDecal m_shadow = null;
    protected long m_shadowEffectId = 0;
    protected IcRoleFight m_fight = null;
    protected IcWeaponTrail m_weaponTrail = null;
    protected IcWeaponTrail m_shieldTrail = null;
    /// <summary>
    /// Created lazily by the first successful AddEffect and stays null until then. Every lookup and
    /// removal below checks for null before walking it.
    /// </summary>
    protected LinkedList<FollowEffect> m_followEffects = null;
    protected List<long> m_vipEffects = null;
    protected IcHitCounter m_hitCounter = null;

    #region flags

    protected bool m_bDelete = false;

    #endregion

    /// <summary>
    /// 角色头顶
    /// </summary>
    public IcRoleHud m_hud = null;

    /// <summary>
    /// Filled lazily by isVisible with the first SkinnedMeshRenderer under the root. It is cached
    /// after the first lookup that finds one.
    /// </summary>
    private SkinnedMeshRenderer mRenderer = null;

    protected IcRoleStateMachine m_pStateMachine;         //有限状态机 角色状态分析
    protected float m_fBRadius;                           //包围半径

    protected CharacterController m_characterController;  //角色控制器
    protected IcRole_SensoryMemory m_pSensoryMem;         //感应器
    protected IcRole_TargetingSystem m_pTargSys;          //目标选择器
    private IcRole m_targetRole;                          //角色的目标角色
    public bool m_bFindChaseTarget = false;
    protected IcRegulator m_pGoalArbitrationRegulator;    //状态机调节器
    protected IcRegulator m_pVisionUpdateRegulator;
    protected IcRegulator m_serverWalkRegulator;
    protected IcRegulator m_skillScriptRegulator;
    /// <summary>
    /// 音频音效
    /// </summary>
    private IcAudioSource[] m_audioSource;

    /// <summary>
    /// 显示状态记录
    /// </summary>
    public int[] m_showTypeOld;
    /// <summary>
    /// 显示状态
    /// </summary>
    public int[] m_showType;
    /// <summary>
    /// 显示特效状态记录
    /// </summary>
    public int[] m_showEffectOld;
    /// <summary>
    /// 显示特效状态
    /// </summary>
    public int[] m_showEffect;

    /// <summary>
    /// 显示特效状态记录
    /// 给场景物件特效使用
    /// </summary>
    public int[] m_showEffectOldNote;

    /// <summary>
    /// 角色显示控制模块 负责替换装备、更改显示大小、插入特效等
    /// </summary>
    private IcRoleShow m_roleShow = null;

    /// <summary>
    /// Set false by Disable and true by Enable. Neither method reads it.
    /// </summary>
    protected bool m_bEnable = true;
    private IcRegulator m_recoverHpRegulator = null;

    public delegate void OnLoaded(IcRole role);
    /// <summary>
    /// Subscribers receive the role instance once its model has loaded.
    /// </summary>
    public event OnLoaded OnRoleLoaded;

    /// <summary>
    /// 模型是否已加载完成
    /// </summary>
    protected bool m_bRoleLoaded = false;

    /// <summary>
    /// Set back to Vector3.zero by DestroyRole.
    /// </summary>
    protected Vector3 m_initialSize = Vector3.zero;
    public float m_modelScale = 1;         //gameObject.transform.localScale
    /// <summary>
    /// DestroyRole resets this to 1.
    /// </summary>
    public float m_modelScaleShow;         //显示大小
    protected float m_origiModelScale = 1;

    /// <summary>
    /// 摄像机Transform的引用，用于运算Joystick方向
    /// </summary>
    private Transform cameraTrans;

    /// <summary>
    /// 缓存 Joystick 方向，避免反复 new
    /// </summary>
    private Vector3 m_joystickDir;

    /// <summary>
    /// Joystick消失时，需要通知由Joystick驱动的状态机退出
    /// 因此需要缓存Joystick的有效性
    /// </summary>
    private bool lastKeyControl = false;
    private bool lastStickControl = false;

    /// <summary>
    /// 摇杆状态：0 未按， 1 按住， 2 未按但惯性移动中
    /// </summary>
    public int m_joystickState = 0;

    /// <summary>
    /// 标记是否使用 targetingSys 的自动攻击目标\当前攻击目标
    /// 例如：手动寻路、 检测到手动操作摇杆或者其他键盘时，停止使用自动攻击目标
    /// </summary>
    private bool m_notUsingTargetingSystem = false;

    private List<CBaseSkill> m_skillIdList = null;                              //当前战斗技能列表

    /// <summary>
    /// Created eagerly, unlike most list fields here, so code using it never needs a null check.
    /// </summary>
    private List<int> m_unOpenSkills = new List<int>();                         //未开启的按键技能

    /// <summary>
    /// 自动寻路是否到目标
    /// </summary>
    private bool m_bTargetReached = false;

    #region server move

    /// <summary>
    /// 服务器控制跑动中
    /// </summary>
    public bool m_bServerMove = false;

    /// <summary>
    /// 服务器控制跑动目标点
    /// </summary>
    private int m_moveDestServerX = 0;
    /// <summary>
    /// Together with m_moveDestServerX, the grid destination of the current server-driven run.
    /// </summary>
    private int m_moveDestServerY = 0;

    /// <summary>
    /// 服务器控制跑动是否直接发送跑动数据
    /// </summary>
    private bool m_bServerMoveSendDirectly = false;

    /// <summary>
    /// 服务器控制跑动上次发送坐标
    /// </summary>
    private int m_lastSendMoveDestServerX = 0;
    /// <summary>
    /// Paired with m_lastSendMoveDestServerX to remember the last destination sent.
    /// </summary>
    private int m_lastSendMoveDestServerY = 0;

    #endregion

    /// <summary>
    /// Reused for damage text so each hit does not allocate a new builder.
    /// </summary>
    private System.Text.StringBuilder dmgStrBuilder = new System.Text.StringBuilder();
    /// <summary>
    /// Damage labels currently shown. DestroyRole clears the list but does not set it to null.
    /// </summary>
    private LinkedList<IcUIText> m_damageTexts = null;
    private float m_prevDamageTime = 0f;
    private bool m_bRoll = false;

    protected CBaseMap m_NowMap; //角色当前的地图

    //确保moveTransform的position不会突变的缓存
    //主要给骑乘使用，当骑乘加载完成之后，position就发生了突变 ，然后相机抖动，挂在骑乘上的特效如在移动
    //将其缓存之后，每次取position可以由该缓存值替换一次，从而避免相机震动和特效含动
    private Vector3 mPosition;

    private float m_fOldUseSkillTime;
    private IcCoroutine m_useExtSkillHandler;
    private long m_iSkillAttackAreaEffect;
    private IcCoroutine m_changeStateHandler;
    protected CBaseSkill[] activeSkill;
    protected int m_cureActiveSKill;
    private CBaseSkill m_nextComboSkill;
    public bool IsLoadRide;
    private IcCoroutine m_enterMapHandler;
    private IcDamageCounter m_damageCounter;
    public Dictionary<int, stGuanInfo> m_guanKaStar;
    private stMapNodeTrace m_pChapterBox;
    private bool m_isNoDeleteRole;
    public bool m_bDeadAni;
    public bool m_bHitStateDead;
    public float m_endseeForceDeleteTime;
    public float m_hitStateDeadForceDeleteTime;
    protected float m_beatenCD;
    protected float m_fallCD;
    protected long m_StateAttrShow;
    public int m_iChangeType;
    protected string m_newTopInfo;
    protected float m_iLiveTime;
    public IcRole m_pSuoDingAttack;
    public bool[] m_bNewScriptValid;
    public float m_nextGanRanTime;
    protected float m_skillCoolDown;
    #endregion

    /// <summary>
    /// The table is positional: the trailing comments name the damage constant each index serves,
    /// so inserting or reordering an entry changes the look of every later type. Language.Get is
    /// called only once, when the static field first initializes. The first three entries have no
    /// format text.
    /// </summary>
    public static DamageEffect[] dmgEffect = new DamageEffect[]
        {
            new DamageEffect(null, UITextEffect.LinearUp, Color.white, Color.white, UILabel.Effect.None),   //DMG_EFFECT_NORMAL,  //普通
            new DamageEffect(null, UITextEffect.LinearUp, Color.white, Color.white, UILabel.Effect.Outline), //DMG_EFFECT_CRITICAL, //暴击
            new DamageEffect(null, UITextEffect.LinearUp, Color.red, Color.red, UILabel.Effect.Outline),     //DMG_EFFECT_HIT,     //怪物攻击玩家
            new DamageEffect(Language.Get("FormatDmgFire"), UITextEffect.LinearUp, IcColorDB.GetColor(255,47,0,255), IcColorDB.GetColor(182,133,27,255), UILabel.Effect.None), //DMG_EFFECT_YanFire,     //火焰
            new DamageEffect(Language.Get("FormatDmgIce"), UITextEffect.LinearUp, IcColorDB.GetColor(0,255,255,255), IcColorDB.GetColor(27,105,182,255), UILabel.Effect.None), //DMG_EFFECT_HanIce,     //冰冻
            new DamageEffect(Language.Get("FormatDmgPoison"), UITextEffect.LinearUp, Color.green, IcColorDB.GetColor(135,182,27,255), UILabel.Effect.None), //DMG_EFFECT_DuPoison,  //毒
            new DamageEffect(Language.Get("FormatDmgElectric"), UITextEffect.LinearUp, Color.white, IcColorDB.GetColor(167,182,27,255), UILabel.Effect.None), //DMG_EFFECT_TunelThunder,  //雷
            new DamageEffect(Language.Get("FormatDmgReflect"), UITextEffect.LinearUp, IcColorDB.purple, IcColorDB.purple, UILabel.Effect.Outline), //DMG_EFFECT_debuff

            new DamageEffect(Language.Get("FormatDmgReflect"), UITextEffect.LinearUp, Color.white, Color.white, UILabel.Effect.None), //DMG_EFFECT_state,
            new DamageEffect(Language.Get("FormatDmgContinus"), UITextEffect.LinearUp, Color.white, Color.white, UILabel.Effect.None), //DMG_EFFECT_CONTINUS, //连击
            new DamageEffect(Language.Get("FormatDmgCriticalStrike"), UITextEffect.Amplification2, Color.red, Color.yellow, UILabel.Effect.Outline), //DMG_EFFECT_BRUST_CRITICAL, //暴爆
            new DamageEffect(Language.Get("FormatDmgParry"), UITextEffect.LinearUp, IcColorDB.GetColor(255,111,0,255), Color.white, UILabel.Effect.None), //DMG_EFFECT_PARRY,             //招架
            new DamageEffect(Language.Get("FormatDmgMiss"), UITextEffect.LinearUp, IcColorDB.GetColor(255,111,0,255), Color.white, UILabel.Effect.None), //DMG_EFFECT_MISS,        //未中
            new DamageEffect(Language.Get("FormatXiShou"), UITextEffect.LinearUp, Color.white, Color.white, UILabel.Effect.None), //DMG_EFFECT_XiShou,    //吸收
            new DamageEffect(Language.Get("FormatDmgAddHp"), UITextEffect.LinearUp, Color.green, Color.green, UILabel.Effect.None),   //DMG_EFFECT_ADD_HP, //加血
            new DamageEffect(Language.Get("FormatDmgFightAddHp"), UITextEffect.LinearUp, Color.green, Color.green, UILabel.Effect.None),   //DMG_EFFECT_ADD_FIGHT_HP, //加战斗力

            new DamageEffect(Language.Get("FormatDmgPhysicsImmune"), UITextEffect.LinearUp, Color.white, Color.white, UILabel.Effect.None), //DMG_EFFECT_PHYSICS_IMMUNE,  //物理免疫
            new DamageEffect(Language.Get("FormatDmgMagicImmune"), UITextEffect.LinearUp, Color.white, Color.white, UILabel.Effect.None), //DMG_EFFECT_MAGIC_IMMUNE,  //魔法免疫
            new DamageEffect(Language.Get("FormatDmgImmune"), UITextEffect.LinearUp, Color.white, Color.white, UILabel.Effect.None), //全免
        };

    #region Properties
    /// <summary>
    /// Shared by every role because it is static.
    /// </summary>
    public static Vector3 s_dropProtect = new Vector3(0, 0, 0);

    #region Public Methodss

    /// <summary>
    /// Returns false when there is no animator, so callers never see a transition before loading.
    /// </summary>
    public bool IsAnimInTransition(int layerIndex)
    {
        return m_animator != null && m_animator.IsInTransition(layerIndex);
    }

    /// <summary>
    /// Without an animator it returns false and a default AnimatorStateInfo. Callers must check the
    /// return value before trusting info.
    /// </summary>
    public bool GetCurrentAnimatorStateInfo(out AnimatorStateInfo info)
    {
        if (m_animator != null)
        {
            info = m_animator.GetCurrentAnimatorStateInfo();
            return true;
        } 
        info = new AnimatorStateInfo();
        return false;
    }

    public IcGridGraph GetPathFinder()
    {
        return this.m_pathFinder;
    }

    /// <summary>
    /// The path is accepted only when all of these hold: the server is driving movement, the game
    /// is online, this role is the fight role, the map is not a client dungeon, and the path is not
    /// null. Otherwise the current path stays unchanged.
    /// </summary>
    public void SetServerPath(List<Vector2> path)
    {
        if (m_bServerMove == false)
            return;
        if ( CGameWorld.IsGameOnline() == false || this != CGameWorld.FightRole() )
            return;
        if (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsClientDungeonMap())
            return;
        if (path == null)
            return;

        // The list is kept by reference, so later changes the caller makes to it are seen here.
        this.m_serverPath = path;
        this.m_serverPathIdx = 0;
        this.m_serverWalkStepDiffAccum = 0;

        // A new path clears direct sending, so movement data goes back to following the waypoints.
        this.m_bServerMoveSendDirectly = false;
    }
    
    public SkinnedMeshRenderer GetBodyMeshRenderer()
    {
        return m_skinnedMeshRenderer;
    }

    public GameObject GetGameObject()
    {
        return m_gameObject;
    }

    /// <summary>
    /// Checks for a ride on every read. Before the ride reports loaded it returns the role root's
    /// cached transform, so positions and parenting attach to the root until the ride is ready.
    /// </summary>
    public Transform moveTransform
    {
        get
        {
            //骑乘是否加载完成
            IcRide ride = GetRide();
            if (ride != null && ride.loaded)
            {
                return ride.cachedTransform;
            }else{
                return m_cachedTrans;
            }
        }
    }

    public Transform actorTransform
    {
        get { return this.m_cachedTrans; }
    }

    public LinkedList<FollowEffect> GetFollowEffects()
    {
        return this.m_followEffects;
    }

    /// <summary>
    /// Walks the list from the front and returns the first entry with a matching type id. On a
    /// miss, or when the list was never created, it returns false with FollowEffect.Default.
    /// </summary>
    public bool GetEffectByTypeId(int typeId, out FollowEffect effect)
    {
        if (m_followEffects != null)
        {
            LinkedListNode<FollowEffect> node = m_followEffects.First;
            while (node != null)
            {
                FollowEffect followEffect = node.Value;
                if (followEffect.typeId == typeId)
                {
                    effect = followEffect;
                    return true;
                }
                node = node.Next;
            }
        }
        effect = FollowEffect.Default;
        return false;
    }

    /// <summary>
    /// Collects every entry with the type id. The list is allocated only on the first match, and
    /// the method returns null rather than an empty array when nothing matches, so callers must
    /// null-check.
    /// </summary>
    public FollowEffect[] GetEffectsByTypeId(int typeId)
    {
        List<FollowEffect> effectsList = null;
        if (m_followEffects != null)
        {
            LinkedListNode<FollowEffect> node = m_followEffects.First;
            while (node != null)
            {
                FollowEffect followEffect = node.Value;
                if (followEffect.typeId == typeId)
                {
                    if (effectsList == null)
                    {
                        effectsList = new List<FollowEffect>();
                    }
                    effectsList.Add(followEffect);
                }
                node = node.Next;
            }
        }

        if (effectsList != null)
        {
            return effectsList.ToArray();
        }
        return null;
    }

    /// <summary>
    /// Same front-to-back scan as GetEffectByTypeId, but it matches the unique effect id instead of
    /// the type.
    /// </summary>
    public bool GetEffect(long effectId, out FollowEffect effect)
    {
        if (m_followEffects != null)
        {
            LinkedListNode<FollowEffect> node = m_followEffects.First;
            while (node != null)
            {
                FollowEffect followEffect = node.Value;
                if (followEffect.effectId == effectId)
                {
                    effect = followEffect;
                    return true;
                }
                node = node.Next;
            }
        }
        effect = FollowEffect.Default;
        return false;
    }

    /// <summary>
    /// Records an effect only if the effect manager knows its id. When singleton is true, a second
    /// effect of the same type is skipped. Otherwise duplicates of a type are allowed and appended
    /// at the end.
    /// </summary>
    public void AddEffect(int typeId, long effectId, bool singleton = false)
    {
        var effectObject = CGameWorld.GetEffectManager().GetEffect(effectId);
        if (effectObject == null)
        {
            return;
        }
        if (m_followEffects == null)
        {
            // A list created here is empty, so the singleton check is only needed in the else
            // branch.
            m_followEffects = new LinkedList<FollowEffect>();
        }
        else
        {
            FollowEffect followEffect;
            if (singleton && GetEffectByTypeId(typeId, out followEffect))
            {
                return;
            }
        }
        FollowEffect newEffect = new FollowEffect(typeId, effectId);
        m_followEffects.AddLast(newEffect);
    }

    /// <summary>
    /// Removes the entry from the list and tells the effect manager to remove the effect, so both
    /// stay in step. An unknown id does nothing.
    /// </summary>
    public void RemoveEffect(long effectId)
    {
        FollowEffect effect;
        if (GetEffect(effectId, out effect))
        {
            // LinkedList.Remove(T) deletes the first node whose value equals the entry found
            // above.
            m_followEffects.Remove(effect);
            CGameWorld.GetEffectManager().RemoveEffect(effect.effectId);
        }
    }

    /// <summary>
    /// Only the first entry of the type is removed. Use RemoveAllEffectsByTypeId to clear every
    /// entry of that type.
    /// </summary>
    public void RemoveEffectByTypeId(int typeId)
    {
        FollowEffect effect;
        if (GetEffectByTypeId(typeId, out effect))
        {
            m_followEffects.Remove(effect);
            CGameWorld.GetEffectManager().RemoveEffect(effect.effectId);
        }
    }

    public void RemoveAllEffectsByTypeId(int typeId)
    {
        // Matches are copied into an array first so that removing nodes never happens while the
        // list is being walked.
        FollowEffect[] effects = GetEffectsByTypeId(typeId);
        if (effects == null)
        {
            return;
        }
        var i = 0;
        var count = effects.Length;
        FollowEffect effectItem;
        while (i < count)
        {
            effectItem = effects[i];
            m_followEffects.Remove(effectItem);
            CGameWorld.GetEffectManager().RemoveEffect(effectItem.effectId);
            ++i;
        }
    }

    /// <summary>
    /// Each effect is released through the manager while walking the list, and the list is cleared
    /// once at the end. The list object itself is kept for reuse.
    /// </summary>
    public void RemoveAllEffect()
    {
        if (m_followEffects != null && m_followEffects.Count > 0)
        {
            var node = m_followEffects.First;
            while (node != null)
            {
                CGameWorld.GetEffectManager().RemoveEffect(node.Value.effectId);
                node = node.Next;
            }
            m_followEffects.Clear();
        }
    }

    /// <summary>
    /// Forwards to the effect manager by id whether or not the effect is in this role's list.
    /// </summary>
    public void HideEffect(long effectId, bool hide)
    {
        CGameWorld.GetEffectManager().HideEffect(effectId, hide);
    }

    /// <summary>
    /// Only toggles visibility. The list and the effects stay in place.
    /// </summary>
    public void HideAllEffect(bool hide)
    {
        if (m_followEffects != null && m_followEffects.Count > 0)
        {
            var node = m_followEffects.First;
            while (node != null)
            {
                CGameWorld.GetEffectManager().HideEffect(node.Value.effectId, hide);
                node = node.Next;
            }
        }
    }

    public bool IsFightServant { get; set; }

    /// <summary>
    /// Creates the counter at most once. Calling it again keeps the existing counter and its state.
    /// </summary>
    public void InitHitCounter()
    {
        if (m_hitCounter == null)
        {
            m_hitCounter = new IcHitCounter();
        }
    }

    /// <summary>
    /// Does nothing until InitHitCounter has run.
    /// </summary>
    public void UpdateHitCounter()
    {
        if (m_hitCounter != null)
        {
            m_hitCounter.Update();
        }
    }

    /// <summary>
    /// Reports whether Unity currently sees the body's skinned mesh renderer. It returns false when
    /// the role does not exist or no such renderer is found; a failed lookup is tried again on the
    /// next read.
    /// </summary>
    public bool isVisible
    {
        get
        {
            if (!IsExist())
            {
                return false;
            }
            if (mRenderer == null)
                mRenderer = m_gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
            return mRenderer != null ? mRenderer.isVisible : false;
        }
    }

    public bool isHided { get; private set; }

    /// <summary>
    /// Returns early if the state is unchanged. isHided is recorded even when the role does not
    /// exist, so the HUD and shadow are still toggled in that case.
    /// </summary>
    public void Hide(bool hide)
    {
        if (isHided == hide)
        {
            return;
        }
        isHided = hide;
        if (IsExist())
        {
            IcRide ride = GetRide();
            // When a ride exists its object is used instead of the root, whether or not the ride
            // has loaded.
            GameObject gameObject = ride != null ? ride.gameObject : this.gameObject;
            if (gameObject != null)
            {
                // GetComponentsInChildren without includeInactive skips renderers on inactive
                // children, so those renderers are not toggled here.
                Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
                if (renderers != null && renderers.Length > 0)
                {
                    for (int i = 0; i < renderers.Length; ++i)
                    {
                        renderers[i].enabled = !hide;
                    }
                }
            }
            HideAllEffect(hide);
        }
        ShowHud(!hide);
        ShowShadow(!hide);
    }

    /// <summary>
    /// Reads return eIndictor.None and writes are ignored while there is no HUD.
    /// </summary>
    public eIndictor indictor
    {
        get { return m_hud != null ? m_hud.indictor : eIndictor.None; }
        set { if ( m_hud != null ) m_hud.indictor = value; }
    }
    /// <summary>
    /// Moves both the role hierarchy and the HUD root to the layer, skipping particles. Either part
    /// is skipped if it is missing.
    /// </summary>
    public void SetLayer(int iLayer)
    {
        if (null != m_gameObject)
        {
            CUtil.SetLayerRecursivelyExceptParticles(m_gameObject, iLayer);
        }
        if (m_hud != null && null != m_hud.hud && null != m_hud.hud.root)
        {
            CUtil.SetLayerRecursivelyExceptParticles(m_hud.hud.root, iLayer);
        }
    }

    //佣兵设置hud朝向
    public void SetHudRotation(Vector3 vec)
    {
        if (m_hud != null && null != m_hud.hud && null != m_hud.hud.root)
        {
            // The Euler angles turn the world forward axis. For example, vec (0, 90, 0) points the
            // HUD along +X.
            m_hud.hud.root.transform.forward = Quaternion.Euler(vec) * Vector3.forward;
        }
    }

    public IcRoleStateMachine GetStateMachine()
    {
        return m_pStateMachine;
    }

    public IcRole_SensoryMemory GetSensoryMem()
    {
        return m_pSensoryMem;
    }

    public IcRole_TargetingSystem GetTargetSys()
    {
        return m_pTargSys;
    }

    /// <summary>
    /// Returns the move controller's aiPath, or null when there is no move controller.
    /// </summary>
    public IcAIPath GetPathPlanner()
    {
        IcAIPath pathPlanner = null;
        if (moveController != null)
        {
            pathPlanner = moveController.aiPath;
        }
        return pathPlanner;
    }

    /// <summary>
    /// Requires the root to exist, because GetComponent is called on it without a check. It
    /// disables the simple controller and the path planner but does not destroy them.
    /// </summary>
    public void SetOnlyShow()
    {
        //关掉摇杆控制
        IcSimpleController controller = m_gameObject.GetComponent<IcSimpleController>();
        if (null != controller)
        {
            controller.enabled = false;
        }

        //关掉寻路
        IcAIPath pathPlanner = GetPathPlanner();
        if (null != pathPlanner)
        {
            pathPlanner.enabled = false;
        }
    }

    public void SetTargetRole(IcRole target)
    {
        m_targetRole = target;
    }

    public IcRole GetTargetRole()
    {
        return m_targetRole;
    }

    /// <summary>
    /// Returns null when the fight component is missing. SetSkillTarget and GetFightAISkill follow
    /// the same rule.
    /// </summary>
    public IcRole GetFightAITarget()
    {
        return m_fight != null ? m_fight.GetTarget() : null;
    }

    public CBaseSkill GetFightAISkill()
    {
        return m_fight != null ? m_fight.GetSkill() : null;
    }

    public void SetSkillTarget(CBaseSkill skill, IcRole target)
    {
        if(m_fight != null)
        {
            m_fight.SetSkillTarget(skill, target);
        }
    }

    /// <summary>
    /// Only three slots exist, indices 0 to 2. Any other value, or an array that has not been
    /// created yet, returns null.
    /// </summary>
    public IcAudioSource GetAudioSource(eRoleAudio type)
    {
        if (m_audioSource == null)
        {
            return null;
        }
        if (type < 0 || (int)type >= 3)
        {
            return null;
        }
        return m_audioSource[(int)type];
    }

    /// <summary>
    /// VarifyAudio provides the source for the slot. The source is stopped before the clip is
    /// loaded, so a missing clip still leaves the slot silent, logs an error and returns the
    /// source.
    /// </summary>
    public IcAudioSource PlayAudio(string fileName, float volume, bool loop, eRoleAudio type)
    {
        IcAudioSource source = VarifyAudio(type);
        if (source == null)
        {
            return null;
        }
        source.Stop();
        // A file name such as "hit" becomes "syncLoad/audio/sound/hit".
        string path = string.Format("{0}{1}", "syncLoad/audio/sound/", fileName);
        AudioClip clip = CGameWorld.GetResources().GetAudioClip(path);
        if (clip == null)
        {
            IcLog.LogError("Audio asset not found, path =" + path, null);
        }
        else
        {
            source.audio.clip = clip;
            source.volume = volume;
            source.loop = loop;
            source.Play();
        }
        return source;
    }

    /// <summary>
    /// Goes through the shared audio system, not the role's three slots, so several sounds can
    /// overlap at the emitter.
    /// </summary>
    public IcAudioSource PlayMultiAudio(string fileName, Transform emitter, float volume = 1f, bool loop = false)
    {
        IcAudioSource source = IcAudioSystem.Instance.PlayEffect(fileName, emitter, volume, loop);
        return source;
    }

    /// <summary>
    /// Without an animator it reports await.
    /// </summary>
    public eAnimatorState GetAnimatorState()
    {
        eAnimatorState state = eAnimatorState.await;
        if (this.m_animator != null)
        {
            state = this.m_animator.GetState();
        }
        return state;
    }

    /// <summary>
    /// The ride is mirrored only when the role's own animator exists, so a ride never changes state
    /// on its own here. The later animation methods use the same guard.
    /// </summary>
    public void ChangeAnimatorState(eAnimatorState state)
    {
        if (this.m_animator != null)
        {
            this.m_animator.SetState(state);

            IcRide ride = GetRide();
            if (ride != null)
            {
                ride.ChangeAnimatorState(state);
            }
        }
    }

    /// <summary>
    /// layer and normalizedTime are passed unchanged to both the role's animator and the ride's.
    /// </summary>
    public void PlayAnimatorState(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
    {
        if (this.m_animator != null)
        {
            this.m_animator.PlayAnimatorState(stateName, layer, normalizedTime);
            
            IcRide ride = GetRide();
            if (ride != null)
            {
                ride.PlayAnimatorState(stateName, layer, normalizedTime);
            }
        }
    }

    public void PlayAnimatorState(eAnimatorState state, int layer = -1, float normalizedTime = float.NegativeInfinity)
    {
        if (this.m_animator != null)
        {
            this.m_animator.PlayAnimatorState(state, layer, normalizedTime);
            
            IcRide ride = GetRide();
            if (ride != null)
            {
                ride.PlayAnimatorState(state, layer, normalizedTime);
            }
        }
    }

    /// <summary>
    /// Returns false without an animator, so an unloaded role is never reported as stopped.
    /// </summary>
    public bool IsAnimationStop()
    {
        if (this.m_animator != null)
        {
            return this.m_animator.IsAnimationStop();
        }
        return false;
    }

    public void StopAnimation()
    {
        if (this.m_animator != null)
        {
            this.m_animator.StopAnimation();
            
            IcRide ride = GetRide();
            if (ride != null)
            {
                ride.StopAnimation();
            }
        }
    }

    public void ResumeAnimation()
    {
        if (this.m_animator != null)
        {
            this.m_animator.ResumeAnimation();
            
            IcRide ride = GetRide();
            if (ride != null)
            {
                ride.ResumeAnimation();
            }
        }
    }

    public void SetAnimationSpeed(float speed)
    {
        if (this.m_animator != null)
        {
            this.m_animator.SetAnimationSpeed(speed);
            
            IcRide ride = GetRide();
            if (ride != null)
            {
                ride.SetAnimationSpeed(speed);
            }
        }
    }

    public void SetAnimatorParam_dead(bool bDead)
    {
        if (this.m_animator != null)
        {
            this.m_animator.SetParam_dead(bDead);
            
            IcRide ride = GetRide();
            if (ride != null)
            {
                ride.SetAnimatorParam_dead(bDead);
            }
        }
    }

    #endregion

    #region OverrideMethods

    /// <summary>
    /// 创建角色对象
    /// </summary>
    public void CreateRole()
    {
        //创建根节点
        m_gameObject = new GameObject(GetLogName());
        IcLoader loader = m_gameObject.AddComponent<IcLoader>();
        loader.loadAsync = !IsFightServant;

        loader.SetAssetPath(GetRelativeResourcePath());
        loader.SetLoadedCallback(EntityLoaded);

        Transform roleRootTrans = CGameWorld.GetSceneManager().GetRoleRoot();
        if (roleRootTrans != null)
        {
            CUtil.AddChild(roleRootTrans, this.moveTransform, true);
        }
    }

    /// <summary>
    /// Coroutines and handlers are stopped before anything is destroyed, so none can run against
    /// released objects. After that, effects, the root and the ride are destroyed, then references
    /// are cleared and display, audio and dynamic-block state are reset.
    /// </summary>
    public void DestroyRole()
    {
        if (m_pSkillpack != null )
        {
            m_pSkillpack.ClearPathSkill();
        }
        if (m_roleAction != null)
        {
            m_roleAction.StopAllCoroutines();
        }
        if (m_roleEffect != null)
        {
            m_roleEffect.StopAllCoroutines();
        }
        if (m_changeStateHandler != null)
        {
            m_changeStateHandler.Stop();
        }
        if (m_enterMapHandler != null)
        {
            m_enterMapHandler.Stop();
        }
        RemoveAllEffect();

        m_bRoleLoaded = false;

        CGameWorld.GetDebugGizmos().ClearByRole(m_iId);

        CUtil.Destroy(m_gameObject);

        //销毁骑乘
        IcRide ride = GetRide();
        if (ride != null)
        {
            CUtil.Destroy(ride.gameObject);
        }

        RemoveEasyShadow();
        DisableWeaponTrail();
        DisableShieldTrail();

        // Going through the property also clears m_cachedTrans.
        m_gameObject = null;
        m_animator = null;
        moveController = null;
        m_actor = null;
        m_equipManager = null;
        m_hud = null;
        m_fight = null;
        m_initialSize = Vector3.zero;
        if (m_damageTexts != null)
        {
            m_damageTexts.Clear();
        }
        m_prevDamageTime = 0f;
        m_StateAttrShow = 0L;
        m_modelScaleShow = 1f;

        // 充值角色对象显示数据
        SetRoleShowToDefault();

        //清理声音
        DestoryAudio();

        //销毁骨骼蒙皮
        DestroyShow();

        ClearDynamicBlock();
    }

    /// <summary>
    /// Reuses the existing show module if there is one. Otherwise it creates the module, sets its
    /// owner, then builds it, with profiler markers around each step.
    /// </summary>
    public void CreateShow(bool bFightRole = false)
    {
        if (m_roleShow != null)
        {
            m_roleShow.CreateShow(bFightRole);
        }
        else
        {
            IcProfiler.StartProfile("new IcRoleShow");
            m_roleShow = new IcRoleShow();
            IcProfiler.EndProfile("new IcRoleShow");
            m_roleShow.SetOwner(this);
            IcProfiler.StartProfile("m_roleShow.CreateShow");
            m_roleShow.CreateShow(bFightRole);
            IcProfiler.EndProfile("m_roleShow.CreateShow");
        }               
    }

    /// <summary>
    /// Clones the root's first child, which is the current model, for display elsewhere. The clone
    /// gets the animator's original controller and is enabled. For IsJianXian roles, each sword is
    /// bound to this role and flagged as in model view, and is raised by 1.5 units when a loaded
    /// ride is present.
    /// </summary>
    public Transform CopyExistRoleShow()
    {
        Transform result = null;

        if (IsExist() )
        {
            Transform orgShowTrans = m_cachedTrans.GetChild(0);

            if (orgShowTrans != null)
            {
                result = UnityEngine.Object.Instantiate(orgShowTrans) as Transform;

                if (result != null && m_animator != null)
                {
                    Animator newAnim = result.GetComponent<Animator>();

                    if (newAnim != null)
                    {
                        newAnim.runtimeAnimatorController = m_animator.GetOriginalAnimController();
                        newAnim.enabled = true;
                    }

                    if (IsJianXian() )
                    {
                        IcEquipSword[] newSwords = result.GetComponentsInChildren<IcEquipSword>();
                        for (int i = 0; i < newSwords.Length; ++i)
                        {
                            newSwords[i].owner = this;
                            newSwords[i].inModelView = true;                            
                        }

                        IcRide ride = GetRide();
                        if (ride != null && ride.loaded)
                        {
                            for (int i = 0; i < newSwords.Length; ++i)
                            {
                                newSwords[i].ApplyOffset(Vector3.up * 1.5f);
                               
                            }
                        }
                    }                    
                }
            }

            
        }

        return result;        
    }
    
    public Transform GetShow()
    {
        if (m_roleShow != null)
        {
            return m_roleShow.GetShow();
        }

        return null;
    }

    /// <summary>
    /// Destroys the show's content and drops the module, so the next CreateShow builds a new one.
    /// </summary>
    public void DestroyShow()
    {
        if (m_roleShow != null)
        {
            m_roleShow.DestroyShow();

            m_roleShow = null;
        }
    }

    /// <summary>
    /// Empty here. Subclasses override it, and DestroyRole calls it last.
    /// </summary>
    public virtual void ClearDynamicBlock() { }

    /// <summary>
    /// The role is hidden before DestroyRole runs, so isHided is already true afterwards.
    /// </summary>
    public void Disable()
    {
        m_bEnable = false;
        Hide(true);
        DestroyRole();
    }

    /// <summary>
    /// Only clears the flag and unhides. It does not rebuild what Disable destroyed, so CreateRole
    /// is needed for a model to return.
    /// </summary>
    public void Enable()
    {
        m_bEnable = true;
        Hide(false);
    }

    #endregion
    #endregion
}
