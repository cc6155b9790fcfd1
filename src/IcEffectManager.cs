/*
 * Loads the effect table and the optional combo table, then makes scene effects from them and
 * tracks each by a long id. Every Add method goes through Create, which looks up the table row,
 * builds the object under the scene's effect root, attaches the right IcEffectBase kind and
 * registers it. The Add method then sets what that kind needs: a followed node, a decal target, a
 * size or a flight. Callers keep the returned id, with 0 meaning nothing was made, and pass it to
 * GetEffect, HideEffect, SetEffectScale or RemoveEffect. Entries whose objects are gone are
 * dropped when they are looked up.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes, finds, hides, scales and removes the effects shown in the scene. Each effect gets an
/// id; the effect table gives its prefab, node, scale and life time.
/// </summary>
public class IcEffectManager
{
    private const string EFFECT_PATH = "otherdata/attrres/effect";
    private const string COMBO_EFFECT_PATH = "otherdata/attrres/comboeffect";

    /// <summary>
    /// Table rows by effect id; a later row with the same id replaces an earlier one.
    /// </summary>
    private Dictionary<int, IcEffectParam> m_params = new Dictionary<int, IcEffectParam>();
    private Dictionary<long, IcEffectBase> m_effects = new Dictionary<long, IcEffectBase>();
    /// <summary>
    /// Sorted by hitCount, lowest first, once the combo table is read; ComboEffectThreshold and
    /// GetComboEffect depend on that order.
    /// </summary>
    private List<stComboHitEffect> m_comboEffects = new List<stComboHitEffect>();
    /// <summary>
    /// Next id to hand out; it starts at 1, so 0 can stand for no effect.
    /// </summary>
    private long m_nextId = 1;

    /// <summary>
    /// The fewest hits in a row that show a combo effect.
    /// </summary>
    public int ComboEffectThreshold
    {
        // With no combo rows the threshold is int.MaxValue, which no hit count reaches.
        get { return m_comboEffects.Count > 0 ? m_comboEffects[0].hitCount : int.MaxValue; }
    }

    /// <summary>
    /// Effect table rows: id, asset path, actor node, scale, life time in seconds. The combo
    /// table (hit count, effect id) is optional.
    /// </summary>
    public bool InitAll()
    {
        m_params.Clear();
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(EFFECT_PATH);
        if (csv == null || !csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int count = 0;
        if (!csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        for (int i = 0; i < count; ++i)
        {
            IcEffectParam param = new IcEffectParam();
            int node;
            // A row missing any of its five fields fails the whole load, and the rows read before
            // it stay in m_params.
            if (!csv.TextGetInt(out param.m_id, IcCSVFile.NEXTWORD)
                || !csv.TextGetString(out param.m_assetPath, IcCSVFile.NEXTWORD)
                || !csv.TextGetInt(out node, IcCSVFile.NEXTWORD)
                || !csv.TextGetFloat(out param.m_scale, IcCSVFile.NEXTWORD)
                || !csv.TextGetFloat(out param.m_lifeTime, IcCSVFile.NEXTWORD))
            {
                IcLog.LogWarning(string.Format("effect table row {0} error.", i));
                return false;
            }
            // The node column is read as an int and cast to eActorNode as it stands.
            param.m_node = (eActorNode)node;
            m_params[param.m_id] = param;
            csv.NextLine();
        }

        // A missing combo table or keyword is no error: the list stays empty and InitAll still
        // succeeds.
        m_comboEffects.Clear();
        IcCSVFile combo = CGameWorld.GetResources().GetCSVFile(COMBO_EFFECT_PATH);
        if (combo != null && combo.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            int comboCount = 0;
            if (combo.TextGetInt(out comboCount, IcCSVFile.NEXTLINE))
            {
                for (int i = 0; i < comboCount; ++i)
                {
                    int hits, effectId;
                    if (!combo.TextGetInt(out hits, IcCSVFile.NEXTWORD) || !combo.TextGetInt(out effectId, IcCSVFile.NEXTWORD))
                    {
                        return false;
                    }
                    m_comboEffects.Add(new stComboHitEffect(hits, effectId));
                    combo.NextLine();
                }
            }
            // Sorting lets the threshold read index 0 and lets GetComboEffect end on the highest
            // match; for example, rows 10, 5, 20 become 5, 10, 20.
            m_comboEffects.Sort((a, b) => a.hitCount.CompareTo(b.hitCount));
        }
        return true;
    }

    public IcEffectParam GetEffectParam(int effectId)
    {
        IcEffectParam param;
        return m_params.TryGetValue(effectId, out param) ? param : null;
    }

    /// <summary>
    /// The combo effect of the highest hit count reached.
    /// </summary>
    public bool GetComboEffect(int hit, out stComboHitEffect effect)
    {
        // Walks the whole sorted list and keeps the last row whose hitCount is at most hit. With
        // rows 5, 10 and 20, a hit of 12 returns the row for 10, and a hit of 3 returns false with
        // a default effect.
        effect = default(stComboHitEffect);
        bool found = false;
        foreach (stComboHitEffect combo in m_comboEffects)
        {
            if (combo.hitCount <= hit)
            {
                effect = combo;
                found = true;
            }
        }
        return found;
    }

    public IcEffectBase GetEffect(long id)
    {
        IcEffectBase effect;
        if (m_effects.TryGetValue(id, out effect))
        {
            // A Unity object destroyed elsewhere compares equal to null; its stale entry is
            // removed here so the dictionary does not keep it.
            if (effect != null)
            {
                return effect;
            }
            m_effects.Remove(id);
        }
        return null;
    }

    public void RemoveEffect(long id)
    {
        IcEffectBase effect;
        if (m_effects.TryGetValue(id, out effect))
        {
            // The entry is dropped even when its object is already gone; an unknown id does
            // nothing. Effects that finish by themselves come through here as well, through
            // IcEffectBase.Finish.
            m_effects.Remove(id);
            if (effect != null)
            {
                Object.Destroy(effect.gameObject);
            }
        }
    }

    public void HideEffect(long id, bool hide)
    {
        IcEffectBase effect = GetEffect(id);
        if (effect != null)
        {
            // Deactivating the object stops its Update, so a hidden effect neither flies nor
            // finishes until it is shown again.
            effect.gameObject.SetActive(!hide);
        }
    }

    public void SetEffectScale(long id, float scale)
    {
        // Sets a uniform scale that replaces the table scale set in Create rather than multiplying
        // it.
        SetEffectScale(id, new Vector3(scale, scale, scale));
    }

    public void SetEffectScale(long id, Vector3 scale)
    {
        IcEffectBase effect = GetEffect(id);
        if (effect != null)
        {
            effect.cachedTrans.localScale = scale;
        }
    }

    /// <summary>
    /// Makes the effect's object (its prefab, or an empty object when the prefab is missing)
    /// with the component T, at position. Returns null for an effect id the table lacks.
    /// </summary>
    private T Create<T>(int effectId, Vector3 position, Quaternion rotation, float duration) where T : IcEffectBase
    {
        IcEffectParam param = GetEffectParam(effectId);
        if (param == null)
        {
            IcLog.LogWarning(string.Format("effect {0} not found.", effectId));
            return null;
        }
        GameObject go = null;
        // An empty asset path, or a prefab that fails to load, gives a bare GameObject, so the
        // effect still exists and keeps its timing and flight.
        Object prefab = string.IsNullOrEmpty(param.m_assetPath) ? null : CGameWorld.GetResources().GetPrefab(param.m_assetPath);
        if (prefab != null)
        {
            go = Object.Instantiate(prefab) as GameObject;
        }
        if (go == null)
        {
            go = new GameObject();
        }
        go.name = string.Format("effect_{0}", effectId);
        // Without a scene manager or effect root, the object stays at the top level of the scene.
        if (CGameWorld.GetSceneManager() != null && CGameWorld.GetSceneManager().GetEffectRoot() != null)
        {
            go.transform.parent = CGameWorld.GetSceneManager().GetEffectRoot();
        }
        go.transform.position = position;
        go.transform.rotation = rotation;
        // The table scale is set before the Add method runs, so fan and lightning sizes, and a
        // decal's width and height, later overwrite it.
        go.transform.localScale = Vector3.one * param.m_scale;

        T effect = go.AddComponent<T>();
        effect.id = m_nextId++;
        effect.effectId = effectId;
        // A duration above 0 overrides the table life time. For example, 0 with a table life time
        // of 2 lasts 2 seconds, and a table value of 0 or less lasts until the effect is removed.
        effect.Begin(duration > 0f ? duration : param.m_lifeTime);
        // Ids only count up, so Add finds no existing key.
        m_effects.Add(effect.id, effect);
        return effect;
    }

    private static long IdOf(IcEffectBase effect)
    {
        // A failed creation becomes id 0.
        return effect != null ? effect.id : 0;
    }

    public long AddEffectPosition(int effectId, Vector3 position)
    {
        return AddEffectPosition(effectId, position, 0f, Quaternion.identity);
    }

    public long AddEffectPosition(int effectId, Vector3 position, float duration, Quaternion rotation, float aniSpeed = 1f)
    {
        return IdOf(Create<IcEffectBase>(effectId, position, rotation, duration));
    }

    /// <summary>
    /// An effect on node (owner's actor node) that follows it.
    /// </summary>
    public long AddEffectFollow(int effectId, GameObject node, IcRole owner, float duration,
        bool followRotation = true, bool once = false, float aniSpeed = 1f)
    {
        // Without a node, the effect starts at the owner's position, or at the origin, and then
        // stays there, because it has no node to follow.
        Vector3 position = node != null ? node.transform.position : (owner != null ? owner.GetPosition() : Vector3.zero);
        Quaternion rotation = node != null ? node.transform.rotation : Quaternion.identity;
        IcEffectFollow effect = Create<IcEffectFollow>(effectId, position, rotation, duration);
        if (effect != null)
        {
            effect.node = node;
            effect.followRotation = followRotation;
        }
        return IdOf(effect);
    }

    /// <summary>
    /// A flat mark under target.
    /// </summary>
    public long AddEffectDecal(int effectId, GameObject target, bool rotate, float duration)
    {
        Vector3 position = target != null ? target.transform.position : Vector3.zero;
        IcEffectDecal effect = Create<IcEffectDecal>(effectId, position, Quaternion.identity, duration);
        if (effect != null)
        {
            effect.target = target;
        }
        return IdOf(effect);
    }

    /// <summary>
    /// A flat area mark of width by height at position, for duration seconds.
    /// </summary>
    public long AddEffectDecal(int effectId, Vector3 position, bool rotate, float rotateSpeed, float width, float height, float duration)
    {
        IcEffectDecal effect = Create<IcEffectDecal>(effectId, position, Quaternion.identity, duration);
        if (effect != null)
        {
            effect.width = width;
            effect.height = height;
        }
        return IdOf(effect);
    }

    /// <summary>
    /// A fan-shaped area mark of range and angle (degrees) at position.
    /// </summary>
    public long AddEffectFan(int effectId, Vector3 position, float duration, Quaternion rotation, float range, float angle)
    {
        IcEffectBase effect = Create<IcEffectBase>(effectId, position, rotation, duration);
        if (effect != null)
        {
            // The fan size is set through scale: twice the range across and the range deep,
            // replacing the table scale. For example, range 3 gives a scale of (6, 1, 3).
            effect.cachedTrans.localScale = new Vector3(range * 2f, 1f, range);
        }
        return IdOf(effect);
    }

    /// <summary>
    /// A projectile from node to a point.
    /// </summary>
    public long AddEffectMissile(int effectId, GameObject node, Vector3 target, float speed, int difficulty)
    {
        if (node == null)
        {
            return 0;
        }
        IcEffectBase effect = Create<IcEffectBase>(effectId, node.transform.position, node.transform.rotation, 0f);
        if (effect != null)
        {
            // Duration 0 means the missile is removed on arrival, not by a timer; Create has
            // already applied the table life time, so it is overridden here.
            effect.duration = 0f;
            effect.FlyTo(target, speed);
        }
        return IdOf(effect);
    }

    /// <summary>
    /// A projectile from node that chases target.
    /// </summary>
    public long AddEffectTracer(int effectId, GameObject node, GameObject target, float speed)
    {
        if (node == null)
        {
            return 0;
        }
        IcEffectBase effect = Create<IcEffectBase>(effectId, node.transform.position, node.transform.rotation, 0f);
        if (effect != null)
        {
            effect.duration = 0f;
            // With no target, the effect flies to its own start point and arrives on its first
            // update.
            effect.FlyTo(target != null ? target.transform : null, speed);
        }
        return IdOf(effect);
    }

    /// <summary>
    /// A projectile from node straight along dir over range.
    /// </summary>
    public long AddEffectEmission(int effectId, GameObject node, float range, Vector3 dir, int extra, float angle, float speed, int type)
    {
        if (node == null)
        {
            return 0;
        }
        IcEffectBase effect = Create<IcEffectBase>(effectId, node.transform.position, node.transform.rotation, 0f);
        if (effect != null)
        {
            effect.duration = 0f;
            // FlyAlong measures range from the object's current position, which Create took from
            // node; a zero dir flies along world forward.
            effect.FlyAlong(dir, range, speed);
        }
        return IdOf(effect);
    }

    /// <summary>
    /// A lightning bolt from source to target, scaled to span them.
    /// </summary>
    public long AddEffectLightning(int effectId, GameObject source, GameObject target, float scale, int segments, float interval)
    {
        if (source == null || target == null)
        {
            return 0;
        }
        Vector3 from = source.transform.position;
        Vector3 offset = target.transform.position - from;
        // When source and target share a point there is no direction, so the identity rotation is
        // used and the z scale becomes 0.
        Quaternion rotation = offset.sqrMagnitude > 0f ? Quaternion.LookRotation(offset) : Quaternion.identity;
        IcEffectBase effect = Create<IcEffectBase>(effectId, from, rotation, 0f);
        if (effect != null)
        {
            // The bolt is stretched on z to the distance between the two; for example, 4 units
            // apart with scale 1 gives (1, 1, 4). It is set once and does not follow them if they
            // move.
            effect.cachedTrans.localScale = new Vector3(scale, scale, offset.magnitude);
        }
        return IdOf(effect);
    }
}
