/*
 * Moves the owner each frame at a set velocity and keeps it on the ground. Move stores the
 * velocity, and Update applies it by translation or through a CharacterController. AdjustHeight
 * then casts a ray down from rayHeight above the role onto layerMask and eases the height towards
 * the hit point. When the owner has a ride, the ride's transform and controller are moved instead
 * of this object's.
 */
using UnityEngine;

public class IcSimpleController : MonoBehaviour
{
    public IcRole owner;
    public float radius = 0.5f;
    public float height = 2f;
    public float stepOffset = 0.7f;
    /// <summary>
    /// Physics layer mask for the ground ray.
    /// </summary>
    public int layerMask = CUtil.GroundLayer;
    public float smoothDamp = 0.05f;
    /// <summary>
    /// 是否开启重力影响
    /// </summary>
    private bool mGravity = true;
    private CharacterController mCharacterController;
    private Vector3 mCurrentVelocity = Vector3.zero;
    /// <summary>
    /// Chooses CharacterController.Move over a plain world-space translate; the public Move always
    /// clears it.
    /// </summary>
    private bool mUseCharCtrl;
    private Transform mTrans;
    private Vector3 mSpeed;
    /// <summary>
    /// Ray start offset above the role; ground higher than this above the role is not found.
    /// </summary>
    public Vector3 rayHeight = new Vector3(0f, 50f, 0f);
    /// <summary>
    /// Last ground hit point, used as the target height; only its y is compared against the role's
    /// height.
    /// </summary>
    private Vector3 mLastPosition = Vector3.zero;

    public Transform cachedTransform
    {
        get
        {
            if (owner != null)
            {
                IcRide ride = owner.GetRide();
                // The ride replaces this transform only once it reports loaded.
                if (ride != null && ride.loaded)
                {
                    return ride.cachedTransform;
                }
            }
            return mTrans;
        }
    }

    public bool gravity
    {
        get
        {
            return mGravity;
        }
        set
        {
            mGravity = value;
        }
    }

    public Vector3 velocity
    {
        get
        {
            return mSpeed;
        }
    }

    public CharacterController characterController
    {
        get
        {
            if (owner != null)
            {
                IcRide ride = owner.GetRide();
                if (ride != null && ride.charaterController != null)
                {
                    return ride.charaterController;
                }
            }
            if (mCharacterController == null)
            {
                mCharacterController = GetComponent<CharacterController>();
            }
            return mCharacterController;
        }
    }

    void Start()
    {
        mTrans = transform;
        AdjustHeight(true);
    }

    void Update()
    {
        if (mUseCharCtrl)
        {
            if (characterController != null)
            {
                characterController.Move(mSpeed * Time.deltaTime);
            }
        }
        else if (mSpeed != Vector3.zero)
        {
            // Zero velocity skips the translate, but the height is still adjusted every frame.
            cachedTransform.Translate(mSpeed * Time.deltaTime, Space.World);
        }
        AdjustHeight(false);
    }

    private void Move(Vector3 dir, bool useCharCtrl)
    {
        mUseCharCtrl = useCharCtrl;
        mSpeed = dir;
    }

    public void Move(Vector3 dir)
    {
        Move(dir, false);
    }

    void AdjustHeight(bool force)
    {
        if (!gravity)
        {
            return;
        }
        if (owner == null)
            return;
        if (!owner.isVisible)
            return;
        Vector3 position = cachedTransform.position;
        // The ray is cast only when the role moved on X or Z, or on the forced call from Start;
        // purely vertical motion reuses the cached hit.
        if (position.x != mLastPosition.x || position.z != mLastPosition.z || force)
        {
            RaycastHit hitInfo;
            if (Physics.Raycast(position + rayHeight, Vector3.down, out hitInfo, float.PositiveInfinity, layerMask))
            {
                mLastPosition = hitInfo.point;
            }
        }
        if (position.y != mLastPosition.y)
        {
            // Eases the height towards the ground point over about smoothDamp seconds; on a first
            // frame with no hit it eases towards height zero.
            position.y = Mathf.SmoothDamp(position.y, mLastPosition.y, ref mCurrentVelocity.y, smoothDamp);
            cachedTransform.position = position;
        }
    }
}
