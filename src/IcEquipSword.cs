using UnityEngine;

/// <summary>
/// A flying sword of a sword role, shown around its owner; in a model view it belongs to the
/// view's copy of the owner.
/// </summary>
public class IcEquipSword : MonoBehaviour
{
    public IcRole owner = null;
    public bool inModelView = false;

    /// <summary>
    /// Shifts the sword from its place (e.g. up while the owner rides).
    /// </summary>
    public void ApplyOffset(Vector3 offset)
    {
        transform.localPosition += offset;
    }
}
