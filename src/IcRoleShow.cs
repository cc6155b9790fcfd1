/*
 * Builds a display copy of the owner's model under a holder GameObject named after the owner. In
 * copy mode a coroutine waits for the owner to exist and for its equipment, then attaches
 * CopyExistRoleShow's result. Otherwise an IcLoader fetches the model asset and ShowLoaded
 * instantiates it under the holder. GetShow returns null until either path finishes, and
 * UpdateShow rebuilds the show in the mode last passed to CreateShow.
 */
using UnityEngine;
using System.Collections;
using Object = UnityEngine.Object;

/// <summary>
/// 所有人形体都要显示一个模型spine里面的scene根结点下面reference的东西
/// </summary>
public class IcRoleShow
{
    /// <summary>
    /// The holder's transform once a show is attached, or the bare instance when no holder exists.
    /// </summary>
    private Transform m_goShow;
    private IcRole m_owner;
    private IcCoroutine m_copyShowHandler;
    private GameObject m_gameObject;
    /// <summary>
    /// 是否拷贝当前人物模型Show节点
    /// </summary>
    private bool m_bCopy;

    public IcRoleShow()
	{
	}

    public void SetOwner(IcRole owner)
    {
        m_owner = owner;
    }

	public void CreateShow(bool bCopy)
    {
        // A second call does nothing while a holder or show exists; DestroyShow has to run first.
        if (m_goShow != null || m_gameObject != null|| m_owner == null)
        {
            return;
        }
        m_gameObject = new GameObject(m_owner.GetLogName() + "_show");
        m_bCopy = bCopy;
        if (m_bCopy)
        {
            m_copyShowHandler = new IcCoroutine(CopyShow(), true);
        }
        else
        {
            // Without model data the holder stays created but empty, and later CreateShow calls
            // return early on it.
            if (m_owner.GetModelShowData() == null || m_owner.GetModelShowData().model == null)
            {
                return;
            }
            // The asset path is the model's path followed directly by its model name, with no
            // separator added.
            string path = string.Format("{0}{1}", m_owner.GetModelShowData().model.path, m_owner.GetModelShowData().model.modelName);
            IcLoader loader = m_gameObject.AddComponent<IcLoader>();
            loader.SetAssetPath(path);
            loader.SetLoadedCallback(ShowLoaded);
        }
    }

    public void UpdateShow()
    {
        DestroyShow();
        CreateShow(m_bCopy);
    }

    public void DestroyShow()
    {
        // Clears m_gameObject when a show exists or a copy is pending; a holder still waiting on
        // its loader is left in place.
        if (m_goShow != null)
        {
            CUtil.Destroy(m_goShow.gameObject);
            m_goShow = null;
            m_gameObject = null;
        }
        if (m_copyShowHandler != null)
        {
            m_copyShowHandler.Stop();
            m_copyShowHandler = null;
            if (m_gameObject != null)
            {
                CUtil.Destroy(m_gameObject);
                m_gameObject = null;
            }
        }
    }

    public Transform GetShow()
    {
        return m_goShow;

    }

    IEnumerator CopyShow()
    {
        if (m_owner == null)
        {
            yield break;
        }
        while (!m_owner.IsExist())
        {
            yield return null;
        }
        // Polls equipment at most ten times, 0.2 seconds apart, so the copy goes ahead after about
        // two seconds even if equipment is still loading.
        int count = 0;
        while (!m_owner.IsAllEquipmentLoaded() && count < 10)
        {
            ++count;
            yield return new WaitForSeconds(0.2f);
        }
        if (m_gameObject != null)
        {
            m_goShow = m_gameObject.transform;
            CUtil.AddChild(m_goShow, m_owner.CopyExistRoleShow());
        }
        else
        {
            m_goShow = m_owner.CopyExistRoleShow();
        }
    }

    public void ShowLoaded(Object asset)
    {
        if (asset == null)
        {
            return;
        }
        GameObject gameObject = Object.Instantiate(asset) as GameObject;
        if (gameObject != null)
        {
            // The instance loses its CharacterController and IcAssetBundle components before it is
            // shown.
            CUtil.Destroy(gameObject.GetComponent<CharacterController>());
            CUtil.Destroy(gameObject.GetComponent<IcAssetBundle>());
            if (m_gameObject != null)
            {
                m_goShow = m_gameObject.transform;
                CUtil.AddChild(m_goShow, gameObject.transform);
            }
            else
            {
                m_goShow = gameObject.transform;
            }
        }
        else
        {
            IcLog.LogWarning(string.Format("{0}, instantiate asset failed.", m_owner == null ? string.Empty : m_owner.GetLogName() + "_show"));
        }
    }
}
