using UnityEngine;

/// <summary>
/// One online-time gift of the operations activity: its rewards and the time still to wait.
/// </summary>
public class IcOnlineGiftItem : MonoBehaviour
{
    private int m_iIndex = -1;

    public void UpdateData(int iIndex)
    {
        m_iIndex = iIndex;
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// The gift was received: the row is shown again in its new state.
    /// </summary>
    public void UpdateOnReceive()
    {
        UpdateData(m_iIndex);
    }
}
