using UnityEngine;

/// <summary>
/// Scene component the game world keeps a reference to for binding motions to objects.
/// </summary>
public class IcMotionBinder : MonoBehaviour
{
}
