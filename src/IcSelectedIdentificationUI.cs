using UnityEngine;

/// <summary>
/// Highlight frame put over an activity button, sized to the button. The kind (2 for an
/// activity running, 3 for one about to open) picks the frame's sprite "selected_" + kind.
/// </summary>
public class IcSelectedIdentificationUI : MonoBehaviour
{
    public void SetEffect(int iWidth, int iHeight, int iType)
    {
        UISprite sprite = GetComponentInChildren<UISprite>();
        Transform trans = sprite != null ? sprite.cachedTransform : transform;
        trans.localScale = new Vector3(iWidth, iHeight, 1f);
        if (sprite != null)
        {
            sprite.spriteName = string.Format("selected_{0}", iType);
        }
    }
}
