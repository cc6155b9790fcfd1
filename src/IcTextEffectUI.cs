using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Floating texts over the screens (attribute gains, combat power, bag full, ...) and the
/// small tips with a choice. Sits on the common UI layer (IcCommonUIManager.TextEffectUIManage).
/// </summary>
public class IcTextEffectUI : MonoBehaviour
{
    /// <summary>
    /// Shows each line as a floating text.
    /// </summary>
    public void SetEffect(List<string> lines, int iType = 0)
    {
        if (lines == null)
        {
            return;
        }
        for (int i = 0; i < lines.Count; i++)
        {
            if (!string.IsNullOrEmpty(lines[i]))
            {
                IcMessageQueue.PushMessage(lines[i]);
            }
        }
    }

    /// <summary>
    /// Plays a screen effect (e.g. 2 for a level-up).
    /// </summary>
    public void SetEffect(int iType)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Shows each combat power gain as a floating text.
    /// </summary>
    public void SetEffectZhanLi(List<string> lines, int iType)
    {
        SetEffect(lines, iType);
    }

    /// <summary>
    /// The bag is full: shows the message; strPanel and eTarget name the screen to come back to.
    /// </summary>
    public void SetItemOrJiangFull(string strMsg, string strPanel, EMaterialDefault eTarget)
    {
        if (!string.IsNullOrEmpty(strMsg))
        {
            IcMessageQueue.PushMessage(strMsg);
        }
    }

    /// <summary>
    /// A tip offering to pay for an operation (EUseOpType).
    /// </summary>
    public void SetSelectionTip(string strTip, int iOpType)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Opens the popup to buy more of a resource (3 for endurance).
    /// </summary>
    public void SetAddStuff(int iType)
    {
        throw new System.NotImplementedException();
    }

    public void UpdateAddStuff()
    {
        throw new System.NotImplementedException();
    }
}
