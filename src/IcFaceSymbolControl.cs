/*
 * Builds a grid of face-symbol buttons from the sprite atlas of a linked rich-text component, and
 * shows or hides that grid. Start copies the atlas reference. Each click activates the grid
 * parent, but only the first click that has an atlas builds the grid; the cached sprite list marks
 * it as built. CloseFaceSymbol, also reached through SetFaceMessage, hides the parent again.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcFaceSymbolControl : MonoBehaviour {

    public IcRichText richText;

    public GameObject faceParent;

    private UIAtlas atlas;

    private List<UIAtlas.Sprite> _list;

    void Start () {
        InitializeDate();
    }

    private void InitializeDate()
    {
        if (richText != null)
        {
            atlas = richText.atlas;
        }
    }

    void OnClick()
    {
        if (atlas != null)
        {
            ShowFaceSymple(atlas);
        }
    }

    private void ShowFaceSymple(UIAtlas faceAtlas)
    {
        if (faceParent != null)
        {
            NGUITools.SetActive(faceParent, true);
        }

        if (_list != null)
        {
            return;
        }

        Dictionary<string,string> _dic = new Dictionary<string, string>();
        List<UIAtlas.Sprite> sprite = faceAtlas.spriteList;
        foreach (UIAtlas.Sprite item in sprite)
        {
            // The key is the two characters after the first 'f'. With no 'f', IndexOf gives -1 and
            // the key is the name's first two characters. Only the first sprite seen for each key
            // is kept.
            int index = item.name.IndexOf('f');
            string key = item.name.Substring(index+1,2);

            if (!_dic.ContainsKey(key))
            {
                _dic.Add(key,item.name);
            }
        }
        _list = sprite;
        int i = 0;
        foreach (string spiritname in _dic.Values)
        {
            if (faceParent == null)
            {
                break;
            }
            if (spiritname=="f16")
            {
                continue;
            }
            UISprite sp = NGUITools.AddSprite(faceParent, faceAtlas, spiritname);
            
            sp.MakePixelPerfect();
            sp.pivot = UIWidget.Pivot.TopLeft;
            // Lays sprites out in five columns 50 units apart, with rows going downward: i = 7
            // lands at (100, -50).
            sp.transform.localPosition = new Vector3((50*(i%5)), (-50*(i/5)), -1);
            sp.gameObject.AddComponent<UIButtonColor>();
            sp.gameObject.AddComponent<UIDragPanelContents>();
            sp.gameObject.AddComponent<IcInsertFaceSymbol>();
            sp.name = spiritname;

            BoxCollider bc = NGUITools.AddWidgetCollider(sp.gameObject);
            // Dividing by the local scale keeps the collider's footprint at 50 by 50. The center
            // offset makes it extend right and down from the top-left pivot, matching the sprite.
            bc.size = new Vector3(50f/sp.transform.localScale.x, 50f/sp.transform.localScale.y, 0f);
            bc.center = new Vector3(bc.size.x*0.5f, -bc.size.y*0.5f, -5f);

            i++;
        }
    }

    public void CloseFaceSymbol()
    {
        if (faceParent != null)
        {
            NGUITools.SetActive(faceParent, false);
        }
    }

    void SetFaceMessage(GameObject go)
    {
        CloseFaceSymbol();
    }
}
