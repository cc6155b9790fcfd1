using UnityEngine;

/// <summary>
/// The challenge (single fight) screen inside the activity panel.
/// </summary>
public class IcChallengePanel : MonoBehaviour
{
    public void ClosePanel()
    {
        gameObject.SetActive(false);
    }
}
