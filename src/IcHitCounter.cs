/*
 * Counts consecutive hits for an on-screen combo display: Increase adds to the count, pushes the
 * reset deadline three seconds ahead and shows or updates a pooled screen text. Update, run each
 * frame, calls Reset once the deadline passes, which clears the count and removes the text. At the
 * effect manager's threshold a combo effect prefab is attached under the text.
 */
using UnityEngine;
using System.Text;
using PathologicalGames;

public class IcHitCounter
{
    private int m_hit = 0;
    private float m_resetTime = 0f;
    private float m_interval = 3f;

    private StringBuilder sb = new StringBuilder(12);

    private IcScreenText screenText = null;
    Transform scTextTrans = null;
    GameObject m_hitEffect = null;

    public IcHitCounter() { }
    public void Increase(int num)
    {
        // Non-positive amounts, or a missing ScreenText pool, leave the count and deadline
        // unchanged.
        if (num > 0 && PoolManager.Pools.ContainsKey("ScreenText"))
        {
            m_resetTime = Time.time + m_interval;           // 重置时间
            m_hit += num;
            // A new text is created when none exists or the pool no longer has it spawned, as
            // after Reset; otherwise the existing text's content is rebuilt with the current count
            // at its end.
            if (screenText == null || !PoolManager.Pools["ScreenText"].IsSpawned(scTextTrans)) {
                // create 
                screenText = IcCommonUIManager.Instance.AddScreenText(eScreenText.Continus, m_hit, UIWidget.Pivot.Center, 0.75f, 0.7f);
                if (screenText != null) {
                    scTextTrans = screenText.transform;
                    screenText.TweenScale(1f, 1.5f, 0.1f);
                }
            } else {
                // update 
                sb.Length = 0;
                sb.Append(1).Append("_0_-25_").Append(m_hit);
                screenText.content = sb.ToString();
                screenText.TweenScale(1f, 1.5f, 0.1f);
            }
            // 如果触发连击效果
            IcEffectManager effectMgr = CGameWorld.GetEffectManager();
            stComboHitEffect comboEffect;
            // effectMgr is checked for null before the threshold is read.
            if (effectMgr != null && m_hit >= effectMgr.ComboEffectThreshold &&
                scTextTrans != null && effectMgr.GetComboEffect(m_hit, out comboEffect)) {
                // Each qualifying increase replaces the previous effect, and the asset path loses
                // its last seven characters before loading, so it must be at least that long.
                CUtil.Destroy(m_hitEffect);
                IcEffectParam param = effectMgr.GetEffectParam(comboEffect.effectId);
                if (param != null) {
                    string assetPath = param.m_assetPath;
                    assetPath = assetPath.Remove(assetPath.Length - 7);
                    Object comboObj = CGameWorld.GetResources().GetPrefab(assetPath);
                    if (comboObj != null) {
                        m_hitEffect = CUtil.AddChild(scTextTrans.gameObject, comboObj);
                        CUtil.SetLayerRecursively(m_hitEffect, CUtil.UILayer_0_31);
                    }
                }
            }
        }
    }

    public int GetHitCount()
    {
        return m_hit;
    }

    /// <summary>
    /// 每帧刷新
    /// </summary>
    public void Update()
    {
        // A zero count skips the check, so Reset runs once per expired combo.
        if (m_hit != 0 && m_resetTime < Time.time) {
            Reset();
        }
    }

    public void Reset()
    {
        m_hit = 0;
        IcCommonUIManager.Instance.RemoveScreenText(screenText);
    }
}
