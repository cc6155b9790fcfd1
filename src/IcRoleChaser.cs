/*
 * Data holder for a role, a radius and a target position; rangeStep and idx start at -1.
 */
using UnityEngine;

public class IcRoleChaser
{
	public IcRole role;
	public float radius;
	public Vector3 targetPos;
	public int rangeStep = -1;
	public int idx = -1;
}
