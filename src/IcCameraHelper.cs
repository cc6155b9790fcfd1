/*
 * Unity MonoBehaviour whose constructor and every callback have empty bodies.
 */
using UnityEngine;

public class IcCameraHelper : MonoBehaviour
{
	public IcCameraHelper()
    {

    }

    void Start()
    {

    }

	void Update()
    {
    }

    void OnDrawGizmos()
    {
    }
}
