using UnityEngine;

/// <summary>
/// The rectangle the follow camera keeps to on the ground plane.
/// </summary>
public class IcRectBoundary : MonoBehaviour
{
}
