/*
 * Per-role perception snapshot; the -1 defaults mark times not yet recorded.
 */
using UnityEngine;

public class IcMemoryRecord
{
	public float fTimeLastSensed = -1f;

	public float fTimeLastVisible;

	public float fTimeBecameVisible = -1f;

	public Vector3 vLastSensedPosition;

	public bool bWithinFOV;
}
