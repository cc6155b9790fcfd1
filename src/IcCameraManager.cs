using UnityEngine;

/// <summary>
/// The game's cameras: the main (scene) camera, kept at an angle and distance from the fighting
/// role (IcCameraFollow) and shaken by hits, and the interface camera. A component of the
/// CGameWorld object.
/// </summary>
public class IcCameraManager : MonoBehaviour
{
    public Camera mainCamera = null;
    public Camera uiCamera = null;

    /// <summary>
    /// Angles (degrees) of the camera's view direction.
    /// </summary>
    public float relativeXAngle = 45f;
    public float relativeYAngle = 45f;
    public float relativeZAngle = 0f;
    public float followDistance = 20f;
    public float cityFollowDistance = 16f;
    public float targetHeight = 2f;

    private IcCameraFollow m_follow = null;
    private Vector3 m_shakeAmount = Vector3.zero;
    private float m_shakeTime = 0f;
    private float m_shakeEnd = 0f;
    private Vector3 m_shakeOffset = Vector3.zero;
    private int m_lastUpdateFrame = -1;

    public bool Init()
    {
        if (mainCamera == null)
        {
            mainCamera = Camera.main;
        }
        if (uiCamera == null)
        {
            uiCamera = UICamera.mainCamera;
        }
        m_follow = new IcCameraFollow();
        m_follow.Init();
        return true;
    }

    /// <summary>
    /// Puts the camera at its place for the fighting role (after entering a map).
    /// </summary>
    public void AdjustCamera()
    {
        if (m_follow == null)
        {
            m_follow = new IcCameraFollow();
        }
        m_follow.RefreshValues();
        m_follow.Adjust();
    }

    public void SetCameraRotation(float xAngle, float yAngle, float zAngle)
    {
        relativeXAngle = xAngle;
        relativeYAngle = yAngle;
        relativeZAngle = zAngle;
        AdjustCamera();
    }

    /// <summary>
    /// The main camera's view direction.
    /// </summary>
    public Vector3 Forward()
    {
        if (mainCamera != null)
        {
            return mainCamera.transform.forward;
        }
        return Quaternion.Euler(relativeXAngle, relativeYAngle, relativeZAngle) * Vector3.forward;
    }

    public void ShakeCamera()
    {
        ShakeCamera(Vector3.up * 0.3f, 0.2f);
    }

    /// <summary>
    /// Shakes the camera along amount, dying down over time seconds.
    /// </summary>
    public void ShakeCamera(Vector3 amount, float time)
    {
        m_shakeAmount = amount;
        m_shakeTime = Mathf.Max(0.01f, time);
        m_shakeEnd = Time.time + m_shakeTime;
    }

    /// <summary>
    /// Called by the game world each frame; once a frame even when also called by the engine.
    /// </summary>
    public void Update()
    {
        if (m_lastUpdateFrame == Time.frameCount)
        {
            return;
        }
        m_lastUpdateFrame = Time.frameCount;
        if (m_follow == null)
        {
            m_follow = new IcCameraFollow();
            m_follow.Init();
        }
    }

    public void OnLateUpdate()
    {
        if (mainCamera == null)
        {
            return;
        }
        Transform camTrans = mainCamera.transform;
        camTrans.position -= m_shakeOffset;
        m_shakeOffset = Vector3.zero;
        if (m_follow != null)
        {
            m_follow.LateUpdate();
        }
        float remain = m_shakeEnd - Time.time;
        if (remain > 0f)
        {
            float strength = remain / m_shakeTime;
            float wave = Mathf.Sin(Time.time * 60f);
            m_shakeOffset = m_shakeAmount * (strength * wave);
            camTrans.position += m_shakeOffset;
        }
    }
}
