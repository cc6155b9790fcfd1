/*
 * Swaps role materials for tint, highlight, rim outline and transparency effects, and animates
 * scale and heading. RmDict maps each touched renderer to its original shared material while the
 * renderer holds a private copy. CheckRenderer adds entries on first use, and Restore destroys the
 * copies and puts the originals back. Shaders are looked up once into static fields shared by
 * every instance. Each effect runs as a coroutine whose handle is kept, so a new call of the same
 * kind can cancel the old one. SetOutline stops every coroutine on this component. Renderers
 * tagged Effect are never changed, and targets follow effectTrans, which prefers a loaded ride's
 * transform.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class IcRoleEffect : MonoBehaviour
{	
	
	/// <summary>
	/// Set by SetOutline; it decides whether tint, highlight and transparency use their outline
	/// shader variants, and it makes Restore reapply the outline.
	/// </summary>
	public bool isOutline{get; private set;}
    /// <summary>
    /// Keys are renderers that this component has given a private material copy; values are the
    /// materials to put back.
    /// </summary>
    private Dictionary<Renderer, Material> RmDict = new Dictionary<Renderer, Material>();
	private static Shader highlight;
	private static Shader transparent;
	private static Shader vertexColor;
	private static Shader highLightOutline;
	private static Shader outline;
	private static Shader transparentOutline;
	private static Shader vertexColorOutline;
    private Transform m_transform;
    private Color mColor = Color.white;
    /// <summary>
    /// True while a tint coroutine is applying or holding its colour; SetHighLight does nothing
    /// while it is set.
    /// </summary>
    private bool mColored = false;
    private Coroutine mHLRoutine = null;
    private Coroutine mColorRoutine = null;
    private Coroutine mTransRoutine = null;
    private Coroutine mScaleRoutine = null;
    private Coroutine mTurnRoutine = null;

    /// <summary>
    /// Clearing the handle lets callers restart a routine without stopping one that has already
    /// ended.
    /// </summary>
    private void StopRoutine(ref Coroutine routine)
    {
        if (routine != null)
        {
            StopCoroutine(routine);
            routine = null;
        }
    }

    public IcRole owner = null;

    /// <summary>
    /// Read on each access, so a ride that loads later becomes the target from then on.
    /// </summary>
    Transform effectTrans
    {
        get
        {
            if (owner != null)
            {
                var ride = owner.GetRide();
                if (ride != null && ride.loaded)
                    return ride.cachedTransform;
            }
            return m_transform;
        }
    }

	void Awake()
	{
        m_transform = gameObject.transform;
		if (highlight==null)
		{
			highlight = Shader.Find("Reflective/Diffuse");
		}
		if (transparent==null)
		{
			transparent = Shader.Find("Custom/Mobile/Transparent/VertexLit");
		}
		if (vertexColor==null)
		{
			// Several slots share a shader: the vertex colour and transparent outline slots reuse
			// the transparent one, and both outline slots use the same rim-light shader.
			vertexColor = transparent;
		}
		if (vertexColorOutline==null)
		{
			vertexColorOutline = Shader.Find("Custom/RimLight");
		}
		if (transparentOutline==null)
		{
			transparentOutline = transparent;
		}
		if (highLightOutline==null)
		{			
            highLightOutline = Shader.Find("Custom/Reflective/Diffuse-Rim");
		}
		if (outline==null)
		{
			outline	= Shader.Find("Custom/RimLight");
		}
	}
	
	void OnDestroy()
	{
        // Frees the private copies made for cached renderers when the component is destroyed.
        foreach (var kvp in RmDict)
        {
            var renderer = kvp.Key;
            CUtil.Destroy(renderer.material);
        }		
	}

    /// <summary>
    /// Returns true only when the renderer was already cached. A first-time insert still returns
    /// false, which the dynamic loops use to skip a new renderer until the next frame.
    /// </summary>
    private bool CheckRenderer(Renderer ren, bool insert)
    {
        Material oldMat = null;
        if (RmDict.TryGetValue(ren, out oldMat))
            return true;

        if (insert)
        {
            RmDict.Add(ren, ren.sharedMaterial);
            Material mat = new Material(ren.sharedMaterial);
            ren.material = mat;
        }
        return false;
    }

	/// <summary>
	/// 检查是否需要处理该renderer.
	/// </summary>
	/// <returns><c>true</c> if need process; otherwise, <c>false</c>.</returns>
	/// <param name="ren">Ren.</param>
    private bool NeedProcess(Renderer ren)
	{
		if (ren == null)
			return false;
		
        // Renderers tagged Effect keep their own materials and are never cached.
        if (ren.gameObject.tag == "Effect")
			return false;
		
		return true;		
	}

    private void UpdateRendererCache()
    {
        // Rebuilds the cache from the materials the renderers hold now. After a permanent tint,
        // the tinted copies therefore become the originals that later Restore calls go back to.
        RmDict.Clear();
        Renderer[] rens = effectTrans.GetComponentsInChildren<Renderer>();
        if (rens != null && rens.Length > 0)
        {
            int iLength = rens.Length;
            for (int i = 0; i < iLength; i++)
            {
                Renderer ren = rens[i];
                if (NeedProcess(ren) == false)
                    continue;
                RmDict.Add(ren, ren.sharedMaterial);
                ren.material = new Material(ren.sharedMaterial);
            }
        }
    }

	public void Restore(bool removeOutline = false)
	{
        Renderer[] Rens = effectTrans.GetComponentsInChildren<Renderer>();
        for (int i = 0, iLength = Rens.Length; i < iLength; i++)
        {
            Renderer ren = Rens[i];
            if (NeedProcess(ren) == false)
                continue;
            // Only cached renderers are touched; each private copy is destroyed before the
            // original shared material goes back.
            if (CheckRenderer(ren, false))
            {
                CUtil.Destroy(ren.material);
                ren.sharedMaterial = RmDict[ren];
            }
        }

		if (!removeOutline)
		{
			// An active outline is reapplied in red after restoring.
			if (isOutline)
			{
				SetOutline (true, Color.red);
			}
		}
        else
        {
            // Passing true also forgets every cached renderer, so the next effect starts a fresh
            // cache.
            RmDict.Clear();
        }
	}
	
	public void SetColor(Color color, float time)
    {
        // Cancels a highlight and an earlier tint; both are stopped through their stored
        // coroutine handles.
        StopRoutine(ref mHLRoutine);
		StopRoutine(ref mColorRoutine);
		mColorRoutine = StartCoroutine(ColorCoroutine(color, time));
	}
	
	private IEnumerator ColorCoroutine(Color color, float time)
    {
        // Only skinned mesh renderers are tinted; with none, the flag is never set and nothing
        // happens.
        SkinnedMeshRenderer[] renderers = effectTrans.GetComponentsInChildren<SkinnedMeshRenderer>();
		if (renderers != null && renderers.Length > 0 )
		{
			mColored = true;
			mColor = color;
			int count = renderers.Length;
			for (int i=0;i<count;++i)
			{				
                Renderer r = renderers[i];
                if (NeedProcess(r) == false)
                    continue;
                CheckRenderer(r, true);
                Material mat = r.material;
                // The tint uses the vertex colour shader, or its outline variant while an outline
                // is on.
                mat.shader = isOutline ? vertexColorOutline : vertexColor;
                mat.color = color;
                r.material = mat;
			}

            // A positive time restores after that many seconds; zero or less keeps the tint by
            // making it the cached baseline.
            if (time > 0)
            {
                yield return new WaitForSeconds(time);
                Restore();
            }
            else
            {
                UpdateRendererCache();
            }
            mColored = false;
		}
	}
		
	public void SetOutline(bool bLine, Color c)
	{
		// Stops every running effect on this component, including fades, scaling and turns.
		StopAllCoroutines();
		mColored = false;
		
		isOutline = bLine;
		if (bLine)
		{
            SkinnedMeshRenderer[] renderers = effectTrans.GetComponentsInChildren<SkinnedMeshRenderer>();
			if (renderers != null && renderers.Length > 0 )
			{
                int iLength = renderers.Length;
                for (int i = 0; i < iLength; ++i)
				{
                    Renderer r = renderers[i];
                    if (NeedProcess(r) == false)
                        continue;
                    CheckRenderer(r, true);
                    Material mat = r.material;
                    mat.shader = outline;
                    // The outline look is rim colour c, rim power 2.2 and a white base colour.
                    mat.SetColor("_RimColor", c);
                    mat.SetFloat("_RimPower", 2.2f);
                    mat.SetColor("_Color", Color.white);
                    r.material = mat;
				}
			}
		}
		else
		{
			// Turning the outline off restores all materials and empties the cache.
			Restore(true);
		}
	}
	
	/// <summary>
	/// Sets the high light.
	/// </summary>
	/// <param name="color">Color.</param>
	/// <param name="time">Time.</param>
	public void SetHighLight(Color color, float time)
	{
		// Ignored while a tint is active.
		if (!mColored)
		{	
			StopRoutine(ref mHLRoutine);
			mHLRoutine = StartCoroutine(HLCoroutine(color, time));
		}
	}
	
	private IEnumerator HLCoroutine(Color color, float time)
	{
		SkinnedMeshRenderer[] renderers = effectTrans.GetComponentsInChildren<SkinnedMeshRenderer>();
		if (renderers != null && renderers.Length > 0 )
		{
			int count = renderers.Length;
			for (int i=0;i<count;++i)
			{				
                Renderer r = renderers[i];
                if (NeedProcess(r) == false)
                    continue;
                CheckRenderer(r, true);
                Material mat = r.material;
                // The highlight lasts time seconds, and then Restore puts the originals back.
                mat.shader = isOutline ? highLightOutline : highlight;
                mat.color = color;
                mat.SetColor("_SpecColor", Color.white);
                mat.SetFloat("_Shininess", 0.1f);
                mat.SetFloat("_RimPower", 0.5f);
                r.material = mat;
			}
			yield return new WaitForSeconds(time);
			Restore();
		}
	}
	
	/// <summary>
	/// Sets the transparent.
	/// </summary>
	/// <param name="alpha">Alpha.表示颜色的透明度，每个人物都有rgba四个分量 </param>
	/// <param name="time">Time.渐变为alpha值所花的时间 </param>
	public void SetAlpha(float alpha, float time, bool dynamicRenderer)
	{
		// Cancels any highlight and any earlier alpha change; Fade runs are not tracked and keep
		// going.
		StopRoutine(ref mHLRoutine);
		StopRoutine(ref mTransRoutine);
		mTransRoutine = StartCoroutine(TransCoroutine(alpha, time, dynamicRenderer));
	}
	
	private IEnumerator TransCoroutine(float alpha, float time, bool dynamicRenderer)
	{
		// Zero or less sets the alpha at once on each original _Color, or on gray when the
		// original has none, and leaves it there.
		if (time <= 0)
		{
			Renderer[] renderers = effectTrans.GetComponentsInChildren<Renderer>();
			if (renderers != null && renderers.Length > 0)
			{
				int count = renderers.Length;
				for (int i=0;i<count;++i)
				{				
                    Renderer r = renderers[i];
                    if (NeedProcess(r) == false)
                        continue;
                    CheckRenderer(r, true);
                    // Colour comes from the cached original, not the current copy, so repeated
                    // calls do not compound.
                    bool hasColor = RmDict[r].HasProperty("_Color");
                    Color c = Color.gray;
                    if (hasColor)
                    {
                        c = RmDict[r].GetColor("_Color");
                    }
                    c.a = alpha;
                    Material mat = r.material;
                    mat.shader = isOutline ? transparentOutline : transparent;
                    mat.color = c;
                    r.material = mat;
				}
			}
			yield break;
		}
		
		float acTime = 0;
		// The dynamic path collects renderers again each frame, so renderers added during the
		// change are picked up one frame after they are first cached.
		if (dynamicRenderer)
		{
			while (acTime < time)
			{
				// Waiting before the first update leaves the first frame unchanged. On the last
				// pass acTime is at or past time, and Mathf.Lerp clamps, so the final alpha is
				// exactly alpha.
				yield return null;
				acTime += Time.deltaTime;	

				Renderer[] renderers = effectTrans.GetComponentsInChildren<Renderer>();
				if (renderers != null && renderers.Length > 0)
				{
					int count = renderers.Length;
					for (int i=0;i<count;++i)
					{				
                        Renderer r = renderers[i];
                        if (NeedProcess(r) == false || CheckRenderer(r, true) == false)
                            continue;
                        bool hasColor = RmDict[r].HasProperty("_Color");
                        float startAlpha = 1.0f;
                        Color c = Color.gray;
                        if (hasColor)
                        {
                            startAlpha = RmDict[r].color.a;
                            c = RmDict[r].GetColor("_Color");
                        }
                        // Lerps from the original alpha; for example, original 1, target 0.2 and
                        // halfway through give 0.6. The result is kept, because nothing restores
                        // it when the change is done.
                        c.a = Mathf.Lerp(startAlpha, alpha, acTime / time);
                        Material mat = r.material;
                        mat.shader = isOutline ? transparentOutline : transparent;
                        mat.color = c;
                        r.material = mat;
					}
				}
			}	
		}
		else
		{
			// The static path collects and caches renderers once, then animates that same set.
			Renderer[] renderers = effectTrans.GetComponentsInChildren<Renderer>();
			if (renderers != null && renderers.Length > 0)
			{
				int count = renderers.Length;
				for (int i=0;i<count;++i)
				{				
					Renderer r = renderers[i];
					if (NeedProcess(r))
					{					
						CheckRenderer(r, true);
					}
				}
				
				while (acTime < time)
				{
					yield return null;
					acTime += Time.deltaTime;						
					
					for (int i=0;i<count;++i)
					{				
	                    Renderer r = renderers[i];
                        if (NeedProcess(r))
                        {
                            // ContainsKey guards against the cache being emptied mid-change, for
                            // example by Restore(true); such a renderer lerps from 1 on gray.
                            bool hasColor = RmDict.ContainsKey(r) ? RmDict[r].HasProperty("_Color") : false;					
                            float startAlpha = 1.0f;
                            Color c = Color.gray;
                            if (hasColor)
                            {
                                startAlpha = RmDict[r].color.a;											
                                c = RmDict[r].GetColor("_Color");
                            }																
										
                            c.a = Mathf.Lerp(startAlpha, alpha, acTime / time);
                            Material mat = r.material;
                            mat.shader = isOutline ? transparentOutline : transparent;
                            mat.color = c;
                            r.material = mat;
                        }
					}
				}
			}
		}
	}

    public void Fade(float from, float to, float time, bool dynamicRenderer = false, bool restore = true)
    {
        // Not kept in a handle, so SetColor and SetAlpha do not cancel it; only SetOutline does.
        StartCoroutine(FadeCoroutine(from, to, time, dynamicRenderer, restore));
    }

    private IEnumerator FadeCoroutine(float from, float to, float time, bool dynamicRenderer, bool restore)
    {
        // Sets the target alpha at once and exits before the restore step at the end.
        if (time <= 0)
        {
            Renderer[] renderers = effectTrans.GetComponentsInChildren<Renderer>();
            if (renderers != null && renderers.Length > 0)
            {
                int count = renderers.Length;
                for (int i = 0; i < count; ++i)
                {
                    Renderer r = renderers[i];
                    if (NeedProcess(r) == false)
                        continue;
                    CheckRenderer(r, true);
                    bool hasColor = RmDict[r].HasProperty("_Color");
                    // Fade falls back to white, where the alpha change falls back to gray.
                    Color c = Color.white;
                    if (hasColor)
                    {
                        c = RmDict[r].GetColor("_Color");
                    }
                    c.a = to;
                    Material mat = r.material;
                    mat.shader = isOutline ? transparentOutline : transparent;
                    mat.color = c;
                    r.material = mat;
                }
            }
            yield break;
        }

        float acTime = 0;
        if (dynamicRenderer)
        {
            while (acTime < time)
            {
                Renderer[] renderers = effectTrans.GetComponentsInChildren<Renderer>();
                if (renderers != null && renderers.Length > 0)
                {
                    int count = renderers.Length;
                    for (int i = 0; i < count; ++i)
                    {
                        Renderer r = renderers[i];
                        if (NeedProcess(r) == false || CheckRenderer(r, true) == false)
                            continue;
                        bool hasColor = RmDict[r].HasProperty("_Color");
                        Color c = Color.white;
                        if (hasColor)
                        {
                            // A negative from means start from the original alpha. The parameter
                            // is overwritten from the first renderer that has _Color, and that
                            // value then serves every renderer and frame.
                            if (from < 0)
                            {
                                from = RmDict[r].color.a;
                            }

                            c = RmDict[r].GetColor("_Color");
                        }
                        // Colour is set before waiting, so the first frame shows from. Each
                        // applied fraction is below 1, so the value never quite reaches to unless
                        // restore resets the materials.
                        c.a = Mathf.Lerp(from, to, acTime / time);
                        Material mat = r.material;
                        mat.shader = isOutline ? transparentOutline : transparent;
                        mat.color = c;
                        r.material = mat;
                    }
                }

                yield return null;
                acTime += Time.deltaTime;
            }
        }
        else
        {
            Renderer[] renderers = effectTrans.GetComponentsInChildren<Renderer>();
            if (renderers != null && renderers.Length > 0)
            {
                int count = renderers.Length;
                for (int i = 0; i < count; ++i)
                {
                    Renderer r = renderers[i];
                    if (NeedProcess(r))
                    {
                        CheckRenderer(r, true);
                    }
                }

                while (acTime < time)
                {
                    for (int i = 0; i < count; ++i)
                    {
                        Renderer r = renderers[i];
                        if (NeedProcess(r))
                        {
                            bool hasColor = RmDict.ContainsKey(r) ? RmDict[r].HasProperty("_Color") : false;
                            Color c = Color.white;
                            if (hasColor)
                            {
                                if (from < 0)
                                {
                                    from = RmDict[r].color.a;
                                }
                                c = RmDict[r].GetColor("_Color");
                            }

                            c.a = Mathf.Lerp(from, to, acTime / time);
                            Material mat = r.material;
                            mat.shader = isOutline ? transparentOutline : transparent;
                            mat.color = c;
                            r.material = mat;
                        }
                    }

                    yield return null;
                    acTime += Time.deltaTime;
                }
            }
        }

        // With restore true, the originals return once the fade ends, which undoes the faded
        // alpha.
        if (restore)
        {
            Restore();
        }
    }

    public void ChangeScale(float scale, float time = 0f)
    {
        StopRoutine(ref mScaleRoutine);
        mScaleRoutine = StartCoroutine(DoChangeScale(scale, time));
    }

    IEnumerator DoChangeScale(float scale, float time)
    {
        if(effectTrans == null)
            yield break;

        Vector3 from = effectTrans.localScale;
        // Scale is uniform on all three axes and starts from the current local scale.
        Vector3 to = new Vector3(scale, scale, scale);
        if (time <= 0)
        {
            effectTrans.localScale = to;
            yield break;
        }

        float acTime = 0;
        while (acTime < time)
        {
            yield return null;
            if (effectTrans == null)
                yield break;

            acTime += Time.deltaTime;
            // Vector3.Lerp clamps, so the last frame lands exactly on the target scale.
            effectTrans.localScale = Vector3.Lerp(from, to, acTime / time);

            // The HUD height is adjusted each frame as the size changes.
            if( owner != null )
            owner.AdjustHudHeight(true);
        }
    }

    public void TurnTo(Vector3 dir, float turningSpeed)
    {
        StopRoutine(ref mTurnRoutine);
        mTurnRoutine = StartCoroutine(DoTurnTo(dir, turningSpeed));
    }

    IEnumerator DoTurnTo(Vector3 dir, float turningSpeed)
    {
        if (effectTrans == null)
            yield break;

        Quaternion from = effectTrans.rotation;
        Quaternion to = Quaternion.LookRotation(dir);

        float angle = Quaternion.Angle(from, to);
        // Duration scales with the angle: turningSpeed is the time for a full 360 degree turn, so
        // 90 degrees at turningSpeed 2 takes 2*0.25 = 0.5 seconds.
        float rate = angle / 360.0f;

        float time = turningSpeed * rate;
        // A zero speed or a heading that already matches turns at once.
        if (time <= 0)
        {
            Vector3 euler = to.eulerAngles;
            // Only yaw is kept; pitch and roll are zeroed so the role stays upright.
            euler.z = 0;
            euler.x = 0;
            effectTrans.rotation = Quaternion.Euler(euler);
            yield break;
        }

        float acTime = 0;
        while (acTime < time)
        {
            yield return null;
            if (effectTrans == null)
                yield break;

            acTime += Time.deltaTime;

            // Slerp from the fixed start clamps the fraction, so the final frame reaches to.
            Quaternion rot = Quaternion.Slerp(from, to, acTime / time);
            Vector3 euler = rot.eulerAngles;
            euler.z = 0;
            euler.x = 0;
            effectTrans.rotation = Quaternion.Euler(euler);
        }
    }
}
