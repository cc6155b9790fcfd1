using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The equipment models worn by one role, by mount part, with the effect shown on each; and the
/// flying swords of a sword role. Models are art and stay unloaded here: each worn part gets an
/// empty object under the actor (the mount part an IcRide, not loaded).
/// </summary>
public class IcEquipManager
{
    IcRole m_owner;
    IcActor m_actor;
    Dictionary<int, string> m_oEquipNames = new Dictionary<int, string>();
    Dictionary<int, int> m_oEffects = new Dictionary<int, int>();
    Dictionary<int, Component> m_oEquips = new Dictionary<int, Component>();
    string m_strSword;
    Vector3 m_swordOffset = Vector3.zero;
    long m_launchCount = 0;
    List<Vector3> m_lastTargets = new List<Vector3>();

    public void SetOwner(IcRole owner)
    {
        m_owner = owner;
    }

    public void Initialize(IcActor actor)
    {
        m_actor = actor;
    }

    /// <summary>
    /// Puts the model on a part, replacing what was there.
    /// </summary>
    public bool ChangeEquipment(int iTypeId, string strName, int iPart)
    {
        if (string.IsNullOrEmpty(strName))
        {
            return false;
        }
        RemoveEquipment(iPart);
        m_oEquipNames[iPart] = strName;
        GameObject obj = new GameObject(strName);
        if (m_actor != null)
        {
            obj.transform.SetParent(m_actor.transform, false);
        }
        if (iPart == (int)eMount.EMO_Vehicle)
        {
            IcRide ride = obj.AddComponent<IcRide>();
            ride.owner = m_owner;
            m_oEquips[iPart] = ride;
        }
        else
        {
            m_oEquips[iPart] = obj.transform;
        }
        return true;
    }

    public void RemoveEquipment(int iPart)
    {
        Component equip = null;
        if (m_oEquips.TryGetValue(iPart, out equip) && equip != null)
        {
            Object.Destroy(equip.gameObject);
        }
        m_oEquips.Remove(iPart);
        m_oEquipNames.Remove(iPart);
        m_oEffects.Remove(iPart);
    }

    public bool IsEquipLoaded(int iPart)
    {
        return m_oEquipNames.ContainsKey(iPart);
    }

    /// <summary>
    /// The model object worn on a part.
    /// </summary>
    public Component GetEquipment(int iPart)
    {
        Component equip = null;
        m_oEquips.TryGetValue(iPart, out equip);
        return equip;
    }

    public void SetEffect(int iPart, int iEffect)
    {
        m_oEffects[iPart] = iEffect;
    }

    public void RemoveEffect(int iPart, int iEffect)
    {
        int iNow = 0;
        if (m_oEffects.TryGetValue(iPart, out iNow) && iNow == iEffect)
        {
            m_oEffects.Remove(iPart);
        }
    }

    /// <summary>
    /// The weapon model's node of hand 0 or 1 (for weapon trails).
    /// </summary>
    public GameObject GetActorNode(int index)
    {
        return null;
    }

    // ------------------------------------------------------------------
    //  飞剑
    // ------------------------------------------------------------------
    public bool SetSword(string strName)
    {
        if (string.IsNullOrEmpty(strName))
        {
            return false;
        }
        m_strSword = strName;
        return true;
    }

    /// <summary>
    /// Swords flying round the role: the one set by SetSword, if any.
    /// </summary>
    public int GetSwordsCount()
    {
        return string.IsNullOrEmpty(m_strSword) ? 0 : 1;
    }

    /// <summary>
    /// Shifts the swords' resting place by offset (added up until ReverseSwordOffset).
    /// </summary>
    public void ApplySwordOffset(Vector3 offset)
    {
        m_swordOffset += offset;
    }

    public void ReverseSwordOffset()
    {
        m_swordOffset = Vector3.zero;
    }

    /// <summary>
    /// Sends the swords at the points: a new attack id. No sword model flies here, so the
    /// attack is over at once, on the points aimed at.
    /// </summary>
    public long LaunchAttack(IcEquipSwordController.AttackStyle style, Vector3[] targetPositions, float[] args)
    {
        m_launchCount++;
        m_lastTargets.Clear();
        if (targetPositions != null)
        {
            m_lastTargets.AddRange(targetPositions);
        }
        return m_launchCount;
    }

    /// <summary>
    /// Sends the swords at the targets (their positions now).
    /// </summary>
    public long LaunchAttack(IcEquipSwordController.AttackStyle style, Transform[] targets, float[] args)
    {
        List<Vector3> positions = new List<Vector3>();
        if (targets != null)
        {
            for (int i = 0; i < targets.Length; i++)
            {
                if (targets[i] != null)
                {
                    positions.Add(targets[i].position);
                }
            }
        }
        return LaunchAttack(style, positions.ToArray(), args);
    }

    /// <summary>
    /// The last attack's id, whether it is over, and the points it hits (added to position).
    /// </summary>
    public void GetSwordStatus(out long launchCount, out bool finish, List<Vector3> position)
    {
        launchCount = m_launchCount;
        finish = true;
        if (position != null)
        {
            position.AddRange(m_lastTargets);
        }
    }
}
