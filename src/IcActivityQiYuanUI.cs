using UnityEngine;

/// <summary>
/// Hero fortune (qi yuan) screen of the activity panel.
/// </summary>
public class IcActivityQiYuanUI : MonoBehaviour
{
    /// <summary>
    /// The hero picked in the servant selection changed.
    /// </summary>
    public void UpdateSelectedRole()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// The server's draw result: the two values drawn.
    /// </summary>
    public void QiYuanReturn(int iFirst, int iSecond)
    {
        throw new System.NotImplementedException();
    }
}
