/*
 * Keeps the main camera at a fixed offset from the fight role. RefreshValues derives the viewing
 * direction and distance from the camera manager. Adjust snaps the camera onto that ray and
 * records its offset from the role, and LateUpdate then smooth-damps toward the role position plus
 * that offset every frame.
 */
using UnityEngine;

public class IcCameraFollow
{
    public IcRectBoundary boundary;
    /// <summary>
    /// Smooth time for Vector3.SmoothDamp in LateUpdate; smaller values follow more tightly.
    /// </summary>
    public float cameraSmoothing = 0.05f;

    //offset param
    public Vector3 rayDir = Vector3.one;                   //从怪物指向摄像机方向
    public float followDistance = 20f;
    public float targetHeight = 2f;


    //临时变量
    private Vector3 cameraVelocity = Vector3.zero;
    private Vector3 cameraOffset = Vector3.zero;
    private Camera mainCamera;
    private Transform mainCameraTransform;
    /// <summary>
    /// Zero until Adjust runs; LateUpdate and CalculateCamPosition add it to the role position.
    /// </summary>
    private Vector3 initOffsetToPlayer;

    public IcCameraFollow()
    {

    }

    public void Init()
    {
        RefreshValues();
    }

    //刷新摄像机参数
    public void RefreshValues()
    {
        IcCameraManager cm = CGameWorld.GetCameraManager();
        if (cm != null)
        {
            float relativeXAngle = cm.relativeXAngle;
            float relativeYAngle = cm.relativeYAngle;
            float relativeZAngle = cm.relativeZAngle;
            rayDir = Vector3.forward;
            // Turning forward by the manager's angles and negating the result gives the direction
            // from the target back toward the camera.
            rayDir = Quaternion.Euler(relativeXAngle, relativeYAngle, relativeZAngle) * rayDir * -1f;

            IcSceneManager sceneManager = CGameWorld.GetSceneManager();
            CBaseMap curMap = sceneManager != null ? sceneManager.GetCurrentMap() : null;
            if (curMap != null && curMap.IsMainCityMap())
            {
                this.followDistance = cm.cityFollowDistance;
            }
            else
            {
                this.followDistance = cm.followDistance;
            }
            this.targetHeight = cm.targetHeight;
        }
        else
        {
            // Fallback when no camera manager exists; distance and height keep their defaults.
            rayDir = new Vector3(-1, 1, -1);
        }
    }

    public void LateUpdate()
    {
        if (CGameWorld.FightRole() == null || !CGameWorld.FightRole().IsExist())
        {
            return;
        }
        if (mainCameraTransform == null)
        {
            mainCamera = CGameWorld.GetCameraManager().mainCamera;
            mainCameraTransform = mainCamera.transform;
        }
        if (mainCameraTransform != null)
        {
            Vector3 playerPosition = CGameWorld.FightRole().GetPosition();
            playerPosition = playerPosition + this.initOffsetToPlayer;

            mainCameraTransform.position = Vector3.SmoothDamp(mainCameraTransform.position, playerPosition, ref cameraVelocity, cameraSmoothing);
        }
    }

    /// <summary>
    /// 计算摄像机的位置.
    /// </summary>
    /// <param name="focusPos"></param>
    public Vector3 CalculateCamPosition(Vector3 focusPos)
    {
        if (mainCameraTransform == null)
        {
            mainCamera = CGameWorld.GetCameraManager().mainCamera;
            mainCameraTransform = mainCamera.transform;
        }
        if (mainCameraTransform == null)
        {
            return Vector3.zero;
        }
        return focusPos + this.initOffsetToPlayer;
    }

    /// <summary>
    /// 计算摄像机的位置.
    /// </summary>
    /// <param name="role"></param>
    public Vector3 CalculateCamPosition(IcRole role)
    {
        // A null role keeps the camera where it is.
        if (role == null)
        {
            return this.mainCameraTransform.position;
        }
        Vector3 focusPos = role.GetPosition();
        return CalculateCamPosition(focusPos);
    }

    /// <summary>
    /// 解析(重定位)摄像机位置.
    /// </summary>
    public void Adjust()
    {
        Adjust(followDistance, targetHeight);
    }

    /// <summary>
    /// 解析(重定位)摄像机位置.
    /// </summary>
    public void Adjust(float distance, float roleHeight)
    {
        if (CGameWorld.FightRole() == null || !CGameWorld.FightRole().IsExist())
        {
            return;
        }

        if (mainCamera == null)
        {
            mainCamera = CGameWorld.GetCameraManager().mainCamera;
            mainCameraTransform = mainCamera.transform;
        }
        if (mainCamera != null)
        {
            Vector3 playerPosition = CGameWorld.FightRole().GetPosition();
            Vector3 groundPos;
            if (CGameWorld.GetSceneManager().WorldToGroundPosition(playerPosition, out groundPos))
            {
                playerPosition = groundPos;
            }
            // With distance 20, roleHeight 2 and the fallback direction (-1,1,-1), Ray normalises
            // it to about (-0.577,0.577,-0.577), so the camera lands near (-11.5,12.5,-11.5) from
            // the ground point.
            Vector3 lookatTarget = playerPosition + Vector3.up * roleHeight * 0.5f;
            Ray ray = new Ray(lookatTarget, rayDir);
            Vector3 dest = ray.GetPoint(distance);
            mainCamera.transform.position = dest;
            mainCamera.transform.LookAt(lookatTarget);
            // The offset is measured from the ground-snapped position whenever
            // WorldToGroundPosition succeeds.
            this.initOffsetToPlayer = mainCameraTransform.position - playerPosition;
        }
    }
}
