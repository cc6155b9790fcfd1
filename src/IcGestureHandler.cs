using UnityEngine;

/// <summary>
/// Turns touches on the scene into gestures for the fighting role: a tap on a role or on the
/// ground. Taps are cast from the scene camera against its layer mask, which a scene with its
/// own camera may replace for a while.
/// </summary>
public class IcGestureHandler : MonoBehaviour
{
    private Camera m_rayCamera = null;
    private int m_rayMask = Physics.DefaultRaycastLayers;

    /// <summary>
    /// Casts taps from camera against layerMask until RestoreRayCaster.
    /// </summary>
    public void ConfigRayCaster(Camera camera, int layerMask)
    {
        m_rayCamera = camera;
        m_rayMask = layerMask;
    }

    public void RestoreRayCaster()
    {
        m_rayCamera = null;
        m_rayMask = Physics.DefaultRaycastLayers;
    }

    private Camera RayCamera
    {
        get
        {
            if (m_rayCamera != null)
            {
                return m_rayCamera;
            }
            IcCameraManager cameraManager = CGameWorld.GetCameraManager();
            return cameraManager != null ? cameraManager.mainCamera : null;
        }
    }

    void Update()
    {
        if (!Input.GetMouseButtonDown(0))
        {
            return;
        }
        IcRole role = CGameWorld.FightRole();
        Camera camera = RayCamera;
        if (role == null || camera == null)
        {
            return;
        }
        GestureParam param = new GestureParam();
        param.m_type = GestureType.Tap_Role;
        RaycastHit hit;
        Ray ray = camera.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit, float.PositiveInfinity, m_rayMask))
        {
            param.m_vector3 = hit.point;
            IcEntity entity = hit.collider != null ? hit.collider.GetComponentInParent<IcEntity>() : null;
            if (entity != null)
            {
                param.m_entity = entity.GetOwner();
            }
        }
        else
        {
            Vector3 groundPos;
            if (CGameWorld.GetSceneManager() == null || !CGameWorld.GetSceneManager().ScreenToGroundPosition(Input.mousePosition, out groundPos))
            {
                return;
            }
            param.m_vector3 = groundPos;
        }
        role.OnGesture(param);
    }
}
