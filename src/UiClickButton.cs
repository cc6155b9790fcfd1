/*
 * Wraps a clickable object and its label so that callers can register an index-tagged click
 * callback. The listener relays each click on m_BtnObj as m_iBtnIndex, and OnDestroy detaches it
 * again.
 */
using UnityEngine;

[AddComponentMenu("UiExtra/Click Button")]
public class UiClickButton : MonoBehaviour
{
    public delegate void OnClickBtn(int i);
    [SerializeField]
    private GameObject m_BtnObj;
    [SerializeField]
    private UILabel m_BtnLbl;
    private UIEventListener mListener;
    private OnClickBtn m_OnClickBtnCall;
    /// <summary>
    /// Stays -1 until AddOnClick receives a non-null callback; the last such call sets the index
    /// every callback receives.
    /// </summary>
    private int m_iBtnIndex = -1;
    protected Transform mTrans;

    void OnDestroy()
    {
        if (mListener != null)
            mListener.onClick -= OnUiClickBtn;
        if (m_OnClickBtnCall != null)
            m_OnClickBtnCall = null;
    }

    /// <summary>
    /// 添加点击回调
    /// </summary>
    /// <param name="pOnClick">点击回调函数</param>
    public void AddOnClick(OnClickBtn pOnClick, int iIndex = -1)
    {
        // Each call subscribes OnUiClickBtn again to the listener of m_BtnObj.
        mListener = UIEventListener.Get(m_BtnObj, -1);
        mListener.onClick += OnUiClickBtn;
        if (pOnClick != null)
        {
            m_iBtnIndex = iIndex;
            m_OnClickBtnCall += pOnClick;
        }
    }

    private void OnUiClickBtn(GameObject go)
    {
        if (m_OnClickBtnCall != null)
            m_OnClickBtnCall(m_iBtnIndex);
    }

    /// <summary>
    /// 设置标签
    /// </summary>
    /// <param name="strLbl"></param>
    public void SetBtnLbl(string strLbl)
    {
        if (null == m_BtnLbl)
            return;

        m_BtnLbl.text = strLbl;
    }

    public string GetBtnLbl()
    {
        // Returns an empty string when no label is assigned.
        if (null == m_BtnLbl)
            return string.Empty;

        return m_BtnLbl.text;
    }

    /// <summary>
    /// Gets the cached transform.
    /// </summary>

    public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }
}
