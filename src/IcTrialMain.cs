using UnityEngine;

/// <summary>
/// The trial tower screen of the activity panel; the live one is reachable through instance.
/// </summary>
public class IcTrialMain : MonoBehaviour
{
    public static IcTrialMain instance = null;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Redraws the remaining tries of the tower (after a reset when bReset).
    /// </summary>
    public void UpdateRemainChance(bool bReset)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Plays the quick-trial effect for the given number of floors cleared.
    /// </summary>
    public void SetQuickShiLianEffect(int low)
    {
        throw new System.NotImplementedException();
    }
}
