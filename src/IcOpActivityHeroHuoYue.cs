using UnityEngine;

/// <summary>
/// Hero activity (huo yue) page of the operations activity.
/// </summary>
public class IcOpActivityHeroHuoYue : MonoBehaviour
{
    public void UpdateInfo()
    {
        throw new System.NotImplementedException();
    }
}
