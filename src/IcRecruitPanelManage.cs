/*
 * Builds the recruit window's list of servants, sorted by descending ATTR_HUNQISHU, with one item
 * per servant created from a prefab. Start builds a gray copy of the scene atlas before filling
 * the list, because every item is initialised with that gray atlas. The close button destroys that
 * copy and returns to the map-type window.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IcRecruitPanelManage : MonoBehaviour
{
    private List<IcRoleInfo> m_servantList;			// 伙伴的界面
    
    [SerializeField]
    private GameObject m_servantParent;
    [SerializeField]
    private GameObject m_servantPrefab;
    
    [SerializeField]
    private GameObject m_closeButton;
    
    [SerializeField]
    private UIAtlas    normalAtlas;		// normal atlas in scene
    private UIAtlas    grayAtlas;
        
    void Start()
    {
        // Must run before UpdateServantData; otherwise items receive a null gray atlas.
        Cache();
        
        m_servantList = CGameWorld.GetRoleManager().GetAllServantTP();

        // Highest ATTR_HUNQISHU value first.
        var resultServantList = m_servantList.OrderByDescending(role => role.GetAttr((int)AttributeTypes.ATTR_HUNQISHU));// sort servant by ext
        m_servantList = resultServantList.ToList();
        UpdateServantData();
        
        InitButton();
    }
    
    public void UpdateServantData()
    {
        // The list is null until Start has run, so calling this earlier does nothing.
        if (null == m_servantList)
            return;
        
        if (null == m_servantParent || null == m_servantPrefab)
            return;
        
        // Clearing first makes the method safe to call again without duplicating items.
        CUtil.DeleteAllChildren(m_servantParent);
        for (int i = 0; i < m_servantList.Count; i++)
        {
            GameObject childObj = CUtil.AddChild(m_servantParent, m_servantPrefab);
            childObj.name = m_servantList[i].GetName();
            
            IcRecruitItemUI itemUI = childObj.GetComponent<IcRecruitItemUI>();
            if (null != itemUI)
            {
                itemUI.InitData(m_servantList[i], grayAtlas);
            }
        }
        
        UIGrid grid = m_servantParent.GetComponent<UIGrid>();
        if (null != grid)
            grid.Reposition();
    }
    
    private void InitButton()
    {        
        if(m_closeButton != null)
            UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
    }
    
    /// <summary>
    /// The gray atlas is a separate instantiated object owned by this panel, so it is destroyed
    /// here along with the window.
    /// </summary>
    void TriggerCloseButton(GameObject go)
    {
        if (null != grayAtlas)
            CUtil.Destroy(grayAtlas.gameObject);
        
        IcCommonUIManager.Instance.DeleteWindow("recruitpanel");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
    }
    
    private void Cache()
    {
        if (null != normalAtlas)
        {
            UpdateGrayAtlas();
        }
    }
    
    /// <summary>
    /// Built at most once. The gray material copies the normal atlas material's properties and then
    /// keeps the gray shader. Only the instantiated atlas copy receives it, so the scene's normal
    /// atlas keeps its own material.
    /// </summary>
    private void UpdateGrayAtlas()
    {
        if (null == grayAtlas)
        {
            Shader grayshader = Shader.Find("Unlit/Transparent Colored (Gray)");
            if (null != grayshader)
            {
                Material graymat = new Material(grayshader);
                graymat.CopyPropertiesFromMaterial(normalAtlas.spriteMaterial);
                graymat.shader = grayshader;
                
                grayAtlas = GameObject.Instantiate(normalAtlas) as UIAtlas;
                grayAtlas.spriteMaterial = graymat;
            }
            else
            {
                IcLog.LogError("Custom/Transparent Colored (Gray) shader not found!");
            }
        }
    }
}
