using System.Collections;
using UnityEngine;

/// <summary>
/// The stairs of the arena tower scene: the player and the next opponents stand on it, one step
/// per floor.
/// </summary>
public class CStairsCen : MonoBehaviour
{
    public delegate void OnMoveEnd();

    private static CStairsCen mInstance;

    public static CStairsCen Instance
    {
        get
        {
            return mInstance;
        }
    }

    /// <summary>
    /// Where floor 0 stands, and the offset from one floor to the next.
    /// </summary>
    [SerializeField]
    private Transform m_bottom = null;
    [SerializeField]
    private Vector3 m_stepOffset = new Vector3(0f, 1f, 2f);
    /// <summary>
    /// Time the player takes to walk up to the opponent.
    /// </summary>
    [SerializeField]
    private float m_moveTime = 1.0f;

    private IcRole m_mainRole = null;
    private float m_fMainCeng = 0f;

    void Awake()
    {
        mInstance = this;
    }

    void OnDestroy()
    {
        if (mInstance == this)
        {
            mInstance = null;
        }
    }

    private Vector3 GetCengPosition(float fCeng)
    {
        Vector3 bottom = (m_bottom != null) ? m_bottom.position : transform.position;
        return bottom + m_stepOffset * fCeng;
    }

    /// <summary>
    /// Puts the player at the foot of the stairs (no floor climbed yet).
    /// </summary>
    public void SetMainMonstor(IcRole pRole)
    {
        SetMainNpc(pRole, 0, false);
    }

    /// <summary>
    /// Puts the player on floor iCeng, half a floor higher while a challenge is held.
    /// </summary>
    public void SetMainNpc(IcRole pRole, int iCeng, bool bHalf)
    {
        m_mainRole = pRole;
        m_fMainCeng = bHalf ? iCeng + 0.5f : iCeng;
        if (pRole != null)
        {
            pRole.TelePort(GetCengPosition(m_fMainCeng));
        }
    }

    /// <summary>
    /// Puts an opponent on floor iCeng + 1, the floor it guards above the cleared floor iCeng.
    /// </summary>
    public void SetMonstorNpc(IcRole pRole, int iCeng)
    {
        if (pRole != null)
        {
            pRole.TelePort(GetCengPosition(iCeng + 1));
        }
    }

    /// <summary>
    /// Walks the player half a floor up toward the opponent, then calls onEnd.
    /// </summary>
    public void MoveToFight(OnMoveEnd onEnd)
    {
        StartCoroutine(MoveUp(onEnd));
    }

    private IEnumerator MoveUp(OnMoveEnd onEnd)
    {
        Vector3 from = GetCengPosition(m_fMainCeng);
        m_fMainCeng += 0.5f;
        Vector3 to = GetCengPosition(m_fMainCeng);
        float fTime = 0f;
        while (fTime < m_moveTime)
        {
            fTime += Time.deltaTime;
            if (m_mainRole != null)
            {
                m_mainRole.TelePort(Vector3.Lerp(from, to, Mathf.Clamp01(fTime / m_moveTime)));
            }
            yield return null;
        }
        if (onEnd != null)
        {
            onEnd();
        }
    }
}
