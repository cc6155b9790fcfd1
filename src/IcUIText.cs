/*
 * Floating text shown in the UI and returned to the "UIText" pool when its animation ends. Show
 * places the label at a world point or beside a target transform, projecting through the game
 * camera to the screen and back into the UI camera's space. It then starts one effect coroutine,
 * which animates the label's local scale, offset and alpha and finally despawns the object.
 * OnDespawned resets the fields a pooled instance keeps, so the next Show starts clean.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class IcUIText : MonoBehaviour {
    public const string poolName = "UIText";
    /// <summary>
    /// UILabel的实际UIPrefab
    /// </summary>
    [SerializeField]
    private GameObject m_labelPrefab;

    private SZUIGridientLabel m_label;
    private Transform m_target;
    private Vector3 offset;
    private Vector3 initPos;
    private Coordinate coordinate;
    public Vector3 labelOffset = Vector3.zero;

    public Transform cachedTrans { get; private set; }

    void Awake()
    {
        cachedTrans = transform;
        if (m_labelPrefab != null)
        {
            // The label prefab is instanced once per pooled object; without it every Show and
            // colour call does nothing.
            GameObject goInstance = NGUITools.AddChild(gameObject, m_labelPrefab);
            if (goInstance != null)
            {
                m_label = goInstance.GetComponentInChildren<SZUIGridientLabel>();
                m_label.pivot = UIWidget.Pivot.Center;
            }
        }
    }

    void OnDespawned()
    {
        if (m_label != null)
        {
            // A finished LinearUp leaves alpha at 0.4, so it is restored here for reuse.
            m_label.alpha = 1;
        }
        coordinate = Coordinate.Screen;
        initPos = Vector3.zero;
        m_target = null;
        labelOffset = Vector3.zero;
    }

    /// <summary>
    /// 显示飘字
    /// </summary>
    public void Show(string text, Vector3 origalPos, UITextEffect effect = UITextEffect.LinearUp, Coordinate coord = Coordinate.World)
    {
        // Stopping earlier coroutines keeps a reused instance from running two effects or
        // despawning mid-show.
        StopAllCoroutines();
        if (m_label != null)
        {
            m_label.text = text;
			if(coord == Coordinate.World)
			{
				coordinate = Coordinate.World;
				initPos = origalPos;
				CalcInitToScreen();
			}else
			{
				cachedTrans.localPosition = origalPos;
			}

			StartCoroutine(_EffectCoroutine(effect));
        }
    }

    /// <summary>
    /// 显示飘字，跟随目标
    /// </summary>
    public void Show(string text, Transform target, Vector3 offset, UITextEffect effect = UITextEffect.LinearUp)
    {
        StopAllCoroutines();
        if (m_label != null)
        {
            m_label.text = text;
            m_target = target;
            this.offset = offset;
            Vector3 screenPoss = CGameWorld.GetCameraManager().mainCamera.WorldToScreenPoint(m_target.position);
            screenPoss.z = 0f;
            screenPoss = UICamera.mainCamera.ScreenToWorldPoint(screenPoss);
            cachedTrans.position = screenPoss;

            StartCoroutine(_EffectCoroutine(effect));
        }
    }

    public void SetColor(Color upColor, Color downColor)
    {
        if (m_label != null)
        {
            m_label.colorUp = upColor;
            m_label.colorDown = downColor;
        }
    }

    public void SetLabelEffect(UILabel.Effect labelEffect)
    {
        if (m_label != null)
        {
            m_label.effectStyle = labelEffect;
        }
    }

    private void FollowTarget()
    {
        // Repositions only on frames where Unity reports the target transform as changed.
        if (m_target != null && m_target.hasChanged)
        {
            Vector3 screenPos = m_target.position + offset;
            screenPos = CGameWorld.GetCameraManager().mainCamera.WorldToScreenPoint(screenPos);
            screenPos.z = 0;
            screenPos = UICamera.mainCamera.ScreenToWorldPoint(screenPos);
            cachedTrans.position = screenPos;
        }
    }

    private void CalcInitToScreen()
    {
        if (coordinate == Coordinate.World)
        {
            Vector3 position = Camera.main.WorldToScreenPoint(initPos);
            position.z = 0;
            position = UICamera.mainCamera.ScreenToWorldPoint(position);
            cachedTrans.position = position;
        }
    }
	
	#region coroutine

	/// <summary>
	/// Animates one effect for a fixed time and then despawns to the pool; an effect value with no
	/// case despawns at once.
	/// </summary>
	IEnumerator _EffectCoroutine(UITextEffect effect)
	{
		Transform _labelTrans = m_label.transform;
		float t = 0f;
		switch(effect)
		{
		case UITextEffect.LinearUp:
                Vector3 _scaleMin = 5 * Vector3.one;
                Vector3 _scaleMid = 36 * Vector3.one;
                Vector3 _scaleMax = 46 * Vector3.one;
                Vector3 _min = new Vector3(0, 40f, 0);
                Vector3 _mid = new Vector3(0, 62.5f, 0);
                Vector3 _top = new Vector3(0, 100, 0f);
			_labelTrans.localScale = Vector3.one;
			while (true)
			{
				// LinearUp timeline: from 0 to 0.1 s the scale grows from 5 to 46 while rising to
				// 40. From 0.1 to 0.2 s it shrinks to 36 while rising to 62.5. From 0.2 to 0.6 s
				// it rises to 100, with alpha fading from 1 to 0.4 after 0.3 s; labelOffset is
				// added throughout.
				if (t < 0.1f)
				{
					float ratio = t / 0.1f;
					_labelTrans.localScale = Vector3.Lerp(_scaleMin, _scaleMax, ratio);
                    _labelTrans.localPosition = Vector3.Lerp(Vector3.zero, _min, ratio) + labelOffset;
				}
				else if (t < 0.2f)
				{
					float ratio = (t - 0.1f) / 0.1f;
					_labelTrans.localScale = Vector3.Lerp(_scaleMax, _scaleMid, ratio);
                    _labelTrans.localPosition = Vector3.Lerp(_min, _mid, ratio) + labelOffset;
				}
				else if (t < 0.6f)
				{
					float ratio = (t - 0.2f) / 0.4f;
                    _labelTrans.localPosition = Vector3.Lerp(_mid, _top, ratio) + labelOffset;
					if (t > 0.3f)
					{
						ratio = (t - 0.3f) / 0.3f;
						m_label.alpha = Mathf.Lerp(1f, 0.4f, ratio);
					}
				}
			    else break;
    
				t += Time.deltaTime;
				// The label is re-projected every frame so it stays on its target or world point
				// while the camera moves.
				FollowTarget();
				CalcInitToScreen();
				yield return null;

			}
				break;
		case UITextEffect.Parabolic:
                _labelTrans.localScale = 20 * Vector3.one;
                float time_Total = 0.7f;
                // Range over ints gives -10 to 9, and Mathf.Sign treats 0 as positive, so left and
                // right drift are equally likely.
                int r = UnityEngine.Random.Range(-10, 10);
                while(t < time_Total)
                {
                    // X drifts from 30 to 0 over 0.7 s. Y is the absolute value of sin(4.2 × (0.7
                    // − t)) times 60: about 12 at the start, peaking at 60 near t = 0.33, and 0 at
                    // the end.
                    float offsetX = (30 / time_Total) * (time_Total - t) * Mathf.Sign(r);
                    float offsetY = Mathf.Abs(Mathf.Sin(time_Total * (time_Total - t) * 6) * 60);
                    _labelTrans.localPosition = new Vector3(offsetX, offsetY, 0) + labelOffset;

                    t += Time.deltaTime;
                    yield return null;
                }
				break;


		case UITextEffect.Amplification1:
            float time_Total1 = 0.7f;
            while (t < time_Total1)
            {
                // The scale factor runs from 1.49 to 1 over 0.7 s, so the size goes from about
                // 47.7 down to 32 while the offset falls from 30 to 0.
                float scale = 1 + time_Total1 * (time_Total1 - t);
                float offsetY = (30f / time_Total1) * (time_Total1 - t);
                _labelTrans.localScale = Vector3.one * scale * 32;
                _labelTrans.localPosition = Vector3.up * offsetY + labelOffset;
                
                t += Time.deltaTime;
                yield return null;
            }
			break;
        case UITextEffect.Amplification2:
            float time = 0.2f;
            float normal = 40;
            float increase = 0.5f;

            _labelTrans.localScale = Vector3.one * normal;
            float delta = 0f;
            float fScale = 0f;
            while (delta < time)
            {
                yield return null;
                delta += Time.deltaTime;
                // PingPong over 0 to 0.5, as delta/time goes from 0 to 1, makes the scale rise
                // from 40 to 60 and back within 0.2 s; it is then held at 40 for another 0.2 s.
                fScale = normal + normal * Mathf.PingPong(delta / time, increase);
                _labelTrans.localScale = Vector3.one * fScale;
            }
            _labelTrans.localScale = Vector3.one * normal;
            yield return new WaitForSeconds(0.2f);
            break;

		}
        PoolManager.Pools[poolName].Despawn(cachedTrans);
    }

	#endregion
}
