// Stand-in of the WebViewObject component (the native web view plug-in for Unity).
// Written from the game's calls only. There is no browser here: the component keeps the page
// asked for, its margins and visibility, shows nothing and never calls back.
using System;
using UnityEngine;

/// <summary>A native web view laid over the game's screen.</summary>
public class WebViewObject : MonoBehaviour
{
    Action<string> m_callback;
    string m_url;
    bool m_visible;
    int m_left;
    int m_top;
    int m_right;
    int m_bottom;

    /// <summary>Sets the callback for messages from the page (none come).</summary>
    public void Init(Action<string> cb)
    {
        m_callback = cb;
    }

    public void LoadURL(string url)
    {
        m_url = url;
    }

    /// <summary>Distances in pixels from the screen's edges.</summary>
    public void SetMargins(int left, int top, int right, int bottom)
    {
        m_left = left;
        m_top = top;
        m_right = right;
        m_bottom = bottom;
    }

    public void SetVisibility(bool v)
    {
        m_visible = v;
    }

    /// <summary>The page's background would let the game show through; nothing is drawn here.</summary>
    public void MakeTransparentWebViewBackground()
    {
    }
}
