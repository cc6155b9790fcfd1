using UnityEngine;

/// <summary>
/// Component of the CGameWorld object that runs coroutines for objects that are not components
/// themselves (roles, skills, IcCoroutine).
/// </summary>
public class IcCoroutineManager : MonoBehaviour
{
}
