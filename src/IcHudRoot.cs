/*
 * Keeps one lasting root object, made on first request, that holds a list of head displays; each
 * display is added once, and OnLateUpdate removes destroyed displays and repositions the rest.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Parent of every role's head display (IcHud); after each frame it puts each one over its role.
/// </summary>
public class IcHudRoot : MonoBehaviour
{
    private static IcHudRoot s_instance = null;

    private List<IcHud> m_huds = new List<IcHud>();

    public static IcHudRoot GetInstance()
    {
        if (s_instance == null)
        {
            GameObject go = new GameObject("HudRoot");
            DontDestroyOnLoad(go);
            s_instance = go.AddComponent<IcHudRoot>();
        }
        return s_instance;
    }

    public void Register(IcHud hud)
    {
        if (hud != null && !m_huds.Contains(hud))
        {
            m_huds.Add(hud);
        }
    }

    public void OnLateUpdate()
    {
        // Walking backward lets RemoveAt drop a destroyed display without skipping the one after
        // it.
        for (int i = m_huds.Count - 1; i >= 0; --i)
        {
            IcHud hud = m_huds[i];
            // Unity's overloaded null check also catches destroyed displays.
            if (hud == null)
            {
                m_huds.RemoveAt(i);
                continue;
            }
            hud.UpdatePosition();
        }
    }
}
