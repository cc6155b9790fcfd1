/*
 * Shows one equipment set as four part slots, the set name and three bonus lines. UpdateTaoZhuang
 * fills each slot with the set's first item for that part in gray. It then lights up (normal
 * atlas, effect on) either the slot for the given item or, when a role is passed, each slot whose
 * part the role has equipped with a matching set item. Gray copies of the two atlases are built on
 * enable and destroyed with the component, and SetGrayAtlas and SetNormalAtlas swap sprites
 * between the pairs. Bonus lines turn blue for as many tiers as the role's UpTaoZhuang result
 * reaches.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcTaoZhuangItemUI : MonoBehaviour
{
    [SerializeField]
    UILabel[] m_taozhuangPro = new UILabel[3];

    [SerializeField]
    GameObject m_templateSlot;
    [SerializeField]
    GameObject m_items;
    [SerializeField]
    UILabel m_taozhuangName;


    [SerializeField]
    UIAtlas normalItemAtlas;
    [SerializeField]
    UIAtlas normalShareAtlas;

    /// <summary>
    /// Runtime clones of the normal atlases using a gray shader; built in UpdateGrayAtlas and
    /// destroyed in OnDestroy.
    /// </summary>
    UIAtlas grayItemAtlas;
    UIAtlas grayShareAtlas;

    void OnEnable()
    {
        Cache();
    }

    string TaoZhuangName
    {
        set
        {
            if (m_taozhuangName != null)
            {
                m_taozhuangName.text = value;
            }
        }
    }

    public void UpdateTaoZhuang(CIsItem pItem, IcRole role = null)
    {
        if (pItem == null)
            return;

        CUtil.DeleteAllChildren(m_items);

        // Expected to hold four lists, one per slot index; slot i reads arrTaoZhuangItem[i].
        List<List<CIsItem>> arrTaoZhuangItem = CGameWorld.GetItemManager().GetTaoZhuangItem((short)pItem.m_pTaoZhuang.m_iId);

        IcSlot[] slots = new IcSlot[4];

        for (int i = 0; i < 4; i++)
        {
            GameObject goSlot = CUtil.AddChild(m_items, m_templateSlot);
            if (null != goSlot)
            {
                // 2x2 grid: i%2 picks the column (x -70 or 70) and i/2 picks the row (y 100 or 5),
                // so slot 3 sits at (70, 5).
                goSlot.transform.localPosition = new Vector3(-70 + (i % 2) * 140, 100 - (i / 2 * 95), 0);

                IcSlot slot = goSlot.GetComponent<IcSlot>();
                if (null != slot)
                {
                    if (arrTaoZhuangItem[i].Count > 0)
                    {
                        slot.ServedObj = arrTaoZhuangItem[i][0];
                    }

                    // Every slot starts gray with no effect; only the selected or equipped pieces
                    // are switched back below.
                    SetGrayAtlas(goSlot);
                    slot.ShowEffect = false;

                    slots[i] = slot;
                }
            }
        }

        if (role == null)
        {
            int index = pItem.GetTaoZhuangIndex(); //根据身上装备找到高亮显示部位
            // GetTaoZhuangIndex must return 0 to 3, since it indexes the four slots.
            slots[index].ServedObj = pItem;
            slots[index].ShowEffect = true;
            SetNormalAtlas(slots[index].gameObject);
        }
        else
        {
            CIsObject tempObj;
            for (int i = 0; i < 4; i++)
            {
                if (arrTaoZhuangItem[i].Count > 0)
                {
                    // The role's item in the same part as this slot's first set item; an empty
                    // part leaves the slot gray.
                    tempObj = role.GetEquipBox().FindPetItemByPort(arrTaoZhuangItem[i][0].m_ePart);
                    if (tempObj == null)
                        continue;
                    for (int j = 0; j < arrTaoZhuangItem[i].Count; j++)
                    {
                        // Matches by item id against every variant listed for this part, and shows
                        // the role's own item in place of the set's template.
                        if (tempObj.QueryItem().m_iItemID == arrTaoZhuangItem[i][j].m_iItemID)
                        {
                            slots[i].ServedObj = tempObj.QueryItem();
                            slots[i].ShowEffect = true;
                            SetNormalAtlas(slots[i].gameObject);
                        }
                    }
                }
            }
        }

        int iCount;

        if (role != null)
        {
            // UpTaoZhuang minus one: a result of 3 gives iCount 2, lighting the first two bonus
            // lines, which cover 2 and 3 pieces.
            iCount = role.GetEquipBox().UpTaoZhuang(pItem.m_pTaoZhuang) - 2 + 1;
        }
        else
        {
            iCount = 0;
        }

        // Values outside 0..3 fall back to 0, not to the nearest bound, so every line stays gray.
        if (iCount < 0 || iCount > 3)
            iCount = 0;

        for (int i = 0; i < 3; ++i)
        {
            if (m_taozhuangPro[i] != null)
            {
                if (i < iCount)
                {
                    m_taozhuangPro[i].color = new Color(0.094f, 0.616f, 0.945f);
                }
                else
                {
                    m_taozhuangPro[i].color = new Color(0.5f, 0.5f, 0.5f);
                }
            }
        }

        stTaoZhuang pZhuang = pItem.m_pTaoZhuang;

        TaoZhuangName = pZhuang.m_strName;

        for (int i = 0; i < 3; i++)
        {
            // 显示套装属性,只显示3条
            if (m_taozhuangPro[i] != null)
            {
                // Line i reports the bonus for i+2 pieces and reads m_pInfo[i], so m_pInfo needs
                // at least three entries.
                m_taozhuangPro[i].text = string.Format(Language.Get("FormatTaoZhuangAttr"), i + 2,
            CRoleDefine.GetRoleAttrString(pZhuang.m_pInfo[i].m_iIndex), pZhuang.m_pInfo[i].m_iValid);
            }
        }
    }

    /// <summary>
    /// 材质置灰
    /// </summary>
    /// <param name="go"></param>
    void SetGrayAtlas(GameObject go)
    {
        // Does nothing unless both normal and both gray atlases exist, as when the gray shader was
        // not found.
        if (normalItemAtlas == null || normalShareAtlas == null || grayItemAtlas == null || grayShareAtlas == null)
            return;

        // Without includeInactive, Unity returns only sprites on active objects.
        UISprite[] sprites = go.GetComponentsInChildren<UISprite>();
        foreach (UISprite sprite in sprites)
        {
            if (sprite.atlas == normalItemAtlas)
            {
                sprite.atlas = grayItemAtlas;
            }
            if (sprite.atlas == normalShareAtlas)
            {
                sprite.atlas = grayShareAtlas;
            }

        }
    }

    /// <summary>
    /// 材质置正常
    /// </summary>
    /// <param name="go"></param>
    void SetNormalAtlas(GameObject go)
    {
        if (normalItemAtlas == null || normalShareAtlas == null || grayItemAtlas == null || grayShareAtlas == null)
            return;

        UISprite[] sprites = go.GetComponentsInChildren<UISprite>();
        foreach (UISprite sprite in sprites)
        {
            if (sprite.atlas == grayItemAtlas)
            {
                sprite.atlas = normalItemAtlas;
            }
            if (sprite.atlas == grayShareAtlas)
            {
                sprite.atlas = normalShareAtlas;
            }
        }
    }

    /// <summary>
    /// Runs on every enable; UpdateGrayAtlas skips the work once the gray item atlas exists.
    /// </summary>
    void Cache()
    {
        if (normalItemAtlas != null && normalShareAtlas != null)
            UpdateGrayAtlas();

    }

    void UpdateGrayAtlas()
    {
        Shader shader = Shader.Find("Unlit/Transparent Colored (Gray)");

        // The share atlas is built only inside this branch, so both gray atlases are created in
        // the same pass.
        if (grayItemAtlas == null)
        {
            if (shader != null)
            {
                Material mat = new Material(shader);
                mat.CopyPropertiesFromMaterial(normalItemAtlas.spriteMaterial);
                mat.shader = shader;
                // The atlas is cloned so its sprite data stays the same and only the material,
                // copied from the normal one but with the gray shader, differs.
                grayItemAtlas = Object.Instantiate(normalItemAtlas) as UIAtlas;
                grayItemAtlas.spriteMaterial = mat;
            }
            else
            {
                IcLog.LogError("Custom/Transparent Colored (Gray) shader not found!");
            }

            if (grayShareAtlas == null)
            {
                if (shader != null)
                {
                    Material mat = new Material(shader);
                    mat.CopyPropertiesFromMaterial(normalShareAtlas.spriteMaterial);
                    mat.shader = shader;
                    grayShareAtlas = Object.Instantiate(normalShareAtlas) as UIAtlas;
                    grayShareAtlas.spriteMaterial = mat;
                }
                else
                {
                    IcLog.LogError("Custom/Transparent Colored (Gray) shader not found!");
                }
            }
        }
    }

    /// <summary>
    /// Returns every bonus line to gray, the same color UpdateTaoZhuang uses for inactive tiers.
    /// </summary>
    void OnDisable()
    {
        for (int i = 0; i < 3; ++i)
        {
            if (m_taozhuangPro[i] != null)
            {
                m_taozhuangPro[i].color = new Color(0.5f, 0.5f, 0.5f);
            }
        }
    }

    /// <summary>
    /// Only the runtime gray clones are destroyed; the serialized normal atlases are left alone.
    /// </summary>
    void OnDestroy()
    {
        if (grayItemAtlas != null)
        {
            CUtil.Destroy(grayItemAtlas.gameObject);
        }

        if (grayShareAtlas != null)
        {
            CUtil.Destroy(grayShareAtlas.gameObject);
        }
    }
}
