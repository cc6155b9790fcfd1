/*
 * Plays timed motions and state changes on a role as coroutines: fades, straight moves, an
 * open-ended climb, parabolic jumps, an up-and-down hop, delayed animator changes and turns. Every
 * motion acts on actionTrans, which picks the loaded ride's transform over this object's own.
 * Because it is read again each frame, a ride that finishes loading mid-motion takes over. The
 * starter methods place the transform at the start point before the coroutine's first frame.
 * Motions that finish call an optional OnActionEnd callback with the caller's param.
 */
using System.Collections;
using UnityEngine;

/* 人物系统 */
public class IcRoleAction : MonoBehaviour
{
	/// <summary>
	/// Callback run when a finite motion ends; it receives the param object given to the starter
	/// method.
	/// </summary>
	public delegate void OnActionEnd(object obj);
    public IcRole owner = null;
    private Transform mTrans;
    private Renderer[] renderers;

    // Use this for initialization
    void Awake()
    {
        mTrans = this.transform;
    }

    /// <summary>
    /// Read on every access, not cached, so it follows the ride as soon as it reports loaded.
    /// </summary>
    Transform actionTrans
    {
        get
        {
            if (owner != null)
            {
                var ride = owner.GetRide();
                if (ride != null && ride.loaded)
                    return ride.cachedTransform;
            }
            return mTrans;
        }
    }

    public void Fade(float begin, float end, float duration,
        OnActionEnd callback, object param)
	{
		StartCoroutine(DoFade(begin, end, duration, callback, param));
	}
	
	public void Translate(Vector3 begin, Vector3 end, float duration, 
		OnActionEnd callback, object param)
	{
		actionTrans.position = begin;
		StartCoroutine(DoTranslate(begin, end, duration, callback, param));
	}
    public void Translate(Vector3 begin, Vector3 dir)
    {
        actionTrans.position = begin;
        // DoClimb has no end condition: dir acts as a velocity in units per second until
        // actionTrans is gone or the coroutine is stopped from outside.
        StartCoroutine(DoClimb(begin, dir));
    }
	
	public void Jump(Vector3 begin, Vector3 end, float factor, float duration,
		OnActionEnd callback, object param)
	{
		actionTrans.position = begin;
		StartCoroutine(DoJump(begin, end, factor, duration, callback, param));
	}
	
	public void Updown(Vector3 begin, float height, float duration, 
		OnActionEnd callback, object param)
	{
		actionTrans.position = begin;
		StartCoroutine(DoUpdown(begin, height, duration, callback, param));
	}
	
	public void ChangeState(IcRole role, eAnimatorState eState)
	{
		StartCoroutine(DoChangeState(role, eState));
	}
	
	public void StopAnimation(IcRole role, float time)
	{
		StartCoroutine(DoStopAnimation(role, time));
	}
	
	public void RotateTowards(Vector3 targetDir, float time)
	{
		StartCoroutine(DoRotateTowards(targetDir, time));
	}
	
	private IEnumerator DoFade(float begin, float end, float duration,
	                        OnActionEnd callback, object param)
	{
		// Reading material gives each renderer its own material instance to tint, so shared
		// materials are left untouched.
		renderers = actionTrans.GetComponentsInChildren<Renderer>();
		if (renderers != null && renderers.Length > 0)
		{
			float t = 0;
			while (t < 1)
			{
				for (int i=0;i<renderers.Length;++i)
				{
					Color col = renderers[i].material.color;
					col.a = Mathf.Lerp(begin, end, t);
					renderers[i].material.color = col;
				}
				yield return null;
				// A zero duration makes the step infinite, so the fade ends after one frame.
				t += Time.deltaTime/duration;
			}
		}
		
		if (callback != null)
		{
			callback(param);
		}
	}
		
	private IEnumerator DoTranslate(Vector3 begin, Vector3 end, float duration, 
	                                OnActionEnd callback, object param)
	{		
		float t = 0;
				
		while (t < 1)
		{
			Vector3 position = Vector3.Lerp(begin, end, t);
			actionTrans.position = position;
					
			yield return null;
			t += Time.deltaTime / duration;
		}
		
		// Each frame lerps before advancing t, so the last drawn position falls short of end; this
		// line snaps it there.
		actionTrans.position = end;
		
		if (callback != null)
		{
			callback(param);
		}
	}
    private IEnumerator DoClimb( Vector3 begin, Vector3 dir )
    {
        if (actionTrans == null)
            yield break;

        actionTrans.position = begin;

        while(true)
        {            
            if (actionTrans == null)
                yield break;
            float deltaT = Time.deltaTime;
            Vector3 pos = actionTrans.position + dir * deltaT;
            actionTrans.position = pos;

            yield return null;
        }
    }
	private IEnumerator DoJump(Vector3 begin, Vector3 end, float factor, 
		float duration, OnActionEnd callback, object param)
	{
        actionTrans.position = begin;

        // The parabola component does the moving; it is set not to remove itself, so this
        // coroutine destroys it after duration.
        IcMotionParabola motion = actionTrans.gameObject.AddComponent<IcMotionParabola>();
		motion.a = factor;
		motion.autoDestory = false;
		motion.destination = end;
		motion.constraint = eMotionConstraint.ConstraintTime;
		motion.time = duration;
				
		yield return new WaitForSeconds(duration);
		
		CUtil.Destroy(motion);
			
		if (callback != null)
		{
			callback(param);
		}
	}	

    IEnumerator DoUpdown(Vector3 begin, float height, float duration, OnActionEnd callback, object param)
    {
        actionTrans.position = begin;

        // Zero height or duration only sets the start position and calls the callback.
        if (height < float.Epsilon || duration < float.Epsilon)
        {
            if (callback != null)
                callback(param);
            yield break;
        }

        // The hop spends half the duration going up and half coming down. With v = 2h/t and a =
        // -v/t, the peak equals height at acTime = t and the offset returns to zero at 2t. For
        // example, height 2 and duration 1 give t 0.5, v 8 and a -16, so h(0.5) = 0.5*(8-4) = 2.
        float t = 0.5f * duration;
        float v = 2 * height / t;
        float a = (v / t) * -1;

        // Gravity stays off while the hop drives the height directly, and is turned back on when
        // it ends.
        owner.useGravity = false;		

        float acTime = 0;
        while (acTime < duration)
		{
        	yield return null;
        	acTime += Time.deltaTime;
        	float h = acTime * (v + 0.5f * a * acTime);            
            Vector3 position = begin + Vector3.up * h;
            if (actionTrans != null)
                actionTrans.position = position;
		}		
		
		owner.useGravity = true;
		
		// The last frame can overshoot slightly below begin, so the position is reset to it.
		if (actionTrans != null)
			actionTrans.position = begin;
			
		if (callback != null)
		{
			callback(param);
		}
	}
	
	private IEnumerator DoChangeState(IcRole role, eAnimatorState eState)
	{
		if (role == null)	
			yield break;		
		
		// The state change is held back by one frame.
		yield return null;
		
		role.ChangeState(eState);
	}
	
	private IEnumerator DoStopAnimation(IcRole role, float time)
	{
		if (role == null)	
			yield break;		
						
		yield return null;
		
		// A time of zero or less does nothing; otherwise the animation pauses for time seconds and
		// then resumes.
		if (time > 0)
		{
			role.StopAnimation();
			yield return new  WaitForSeconds(time);
			role.ResumeAnimation();
		}
	}

    IEnumerator DoRotateTowards(Vector3 targetDir, float time)
    {		
        targetDir.Normalize();
        Quaternion toTarget = Quaternion.LookRotation(targetDir);

        if( time > float.Epsilon )
		{    	
            float acTime = 0;
            Quaternion rot = actionTrans.rotation;
            while (acTime < time)
            {
                yield return null;
                acTime += Time.deltaTime;
                // Slerp starts from the already rotated value, so the turn eases out. On the final
                // frame the fraction reaches 1, and Slerp clamps it, landing on the target.
                rot = Quaternion.Slerp(rot, toTarget, acTime / time);
                actionTrans.rotation = rot;
            }
		}
		
		// Also covers a time near zero, which turns at once.
		actionTrans.rotation = toTarget;
	}
}
