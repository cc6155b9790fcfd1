using UnityEngine;

/// <summary>
/// Spins its object about an axis through point, rotateSpeed degrees per second.
/// </summary>
public class IcRotation : MonoBehaviour
{
    public float rotateSpeed = 0f;
    public Vector3 axis = Vector3.up;
    public Vector3 point = Vector3.zero;
    public Space space = Space.Self;

    void Update()
    {
        float angle = rotateSpeed * Time.deltaTime;
        if (space == Space.Self)
        {
            transform.Rotate(axis, angle, Space.Self);
        }
        else
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            transform.position = point + turn * (transform.position - point);
            transform.rotation = turn * transform.rotation;
        }
    }
}
