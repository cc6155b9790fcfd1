/*
 * Controls the in-fight chat and emote strip. On Start it builds a clickable grid of face sprites
 * from the atlas, grabs the sibling IcFightUIMessage, and marks chat as in-fight while clearing
 * the pending-send flag. New chat lines are pulled from the shared chat data when IsFinishSend is
 * raised and appended as "sender:message" text. The world chat button swaps the current map window
 * for the city chat window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcFightUIManager : MonoBehaviour
{

    public UIAtlas faceAtlas;
    public GameObject faceParent;
    public GameObject dialogButton;
    public UIDragPanelContents content;

    public IcRichText chatText;
    public IcInput _input;

    public UIPanel chatlogPanel;

    private Vector3 chatTextPosition;
    private Vector3 chatlogPanelPosition;
    private Vector4 chatlogPanelClip;

    private IcFightUIMessage m_message;


    private string m_name = string.Empty;
    private string m_msg = string.Empty;

    [SerializeField]
    private GameObject m_chatButton;            //世界聊天


    /// <summary>
    /// Null-safe accessor for the dialog button, used by the show and hide handlers.
    /// </summary>
    GameObject _dialogButton
    {
        get
        {
            if (dialogButton != null)
                return dialogButton;
            return null;
        }

    }

    void Awake()
    {
	// The chat button is bound in Awake, so the listener exists before any Start runs.
	if(m_chatButton != null){UIEventListener.Get(m_chatButton).onClick = OnTriggerChatButton;}

    }

	void Start () {
        ShowFaceSymple();
        m_message = GetComponent<IcFightUIMessage>();
        InitChat();
	}
	
    void Update()
    {
    }

    #region 首屏UI控制

    void ClickDialogButton()
    {
        SetGameObjectActive(_dialogButton, false);
    }

    void ClickBlankArea()
    {
        SetGameObjectActive(_dialogButton, true);
    }
    #endregion
    #region 聊天UI控制

	void SetGameObjectActive(GameObject go, bool state)
    {
        if (go != null)
        {
            NGUITools.SetActive(go,state);
        }
	}

    /// <summary>
    /// 发送世界聊天信息
    /// </summary>
    void ShowChatText()
    {
        // Only non-empty input is sent, but the input box is cleared in both cases.
        if (_input != null)
        {
            if (!string.IsNullOrEmpty(_input.text))
            {
                SendChat();//发送聊天信息
            }
            _input.text = string.Empty;
        }
    }

    IcChatUIData ChatData
    {
        get
        {
            if (null != CGameWorld.GetUIManager())
            {
                return CGameWorld.GetUIManager().GetChatUIData();
            }
            return null;
        }
    }
    //发送聊天信息
	void SendChat()
	{
        // Sends to the world channel with the input text and an empty third argument.
        CGameWorld.GetGameHandler().SendChat((int)ChatType.CT_World, _input.text, string.Empty);
	}

    //初始化聊天内容
    void InitChat()
    {
        if (ChatData != null)
        {
            // Clears a flag left from earlier chat, so UpdateChatContent does not replay an old
            // message when this screen opens.
            ChatData.IsFinishSend = false;
        }
        IcCommonUIManager.Instance.IsFightChat = true;
    }

    //更新聊天列表
    void UpdateChatContent()
    {
        if (!CGameWorld.IsGameOnline())
        {
            return;
        }
        if (ChatData != null)//有聊天信息发出
        {
            // The flag is consumed before the line is appended, so each completed send is shown
            // once.
            if (ChatData.IsFinishSend)
            {
                ChatData.IsFinishSend = false;
                UpdateCurrentChatInfo(ChatData.CurrentLogData);
            }
        }
    }

    //更新当前聊天信息
    void UpdateCurrentChatInfo(LogData data)
    {
        m_name = data.m_sender;
        m_msg = data.m_msg;
        if (chatText.text != string.Empty)
        {
            // Lines are separated by newlines. Dragging of the content is switched on once there
            // is more than one line.
            chatText.text += "\n" + string.Format("{0}:{1}", m_name, m_msg);
            content.enabled = true;
        }
        else
        {
            chatText.text = string.Format("{0}:{1}", m_name, m_msg);
        }

        chatText.label.text = chatText.text;
        ChangeRichPosition();
    }

    //调整聊天框内容
    void ChangeRichPosition()
    {
        //聊天框
        Vector4 chatPanelClip = chatlogPanel.clipRange;

        // While the text height still fits the panel clip height (w), the label is shifted down by
        // that height from its stored y. Once it is taller, the panel's stored position and clip
        // are restored instead.
        if (chatText.size.y <= chatPanelClip.w)
        {
            chatText.label.transform.localPosition = new Vector3(chatText.label.transform.localPosition.x, chatTextPosition.y - chatText.size.y, -1);
        }
        else
        {
            chatlogPanel.transform.localPosition = chatlogPanelPosition;
            chatlogPanel.clipRange = chatlogPanelClip;
        }
    }

    #endregion

    #region 表情栏控制

    //显示表情栏列表
    void ShowFaceSymple()
    {
        //获得相同表情
        Dictionary<string, string> faceNameDic = new Dictionary<string, string>();

        List<UIAtlas.Sprite> spriteList = faceAtlas.spriteList;
        foreach (UIAtlas.Sprite temSprite in spriteList)
        {
            // The key is the two characters after the first 'f' in the sprite name. Only the first
            // sprite found for each key is kept, so one icon per face appears. A name with no 'f'
            // gives index -1, and the key becomes its first two characters.
            int endIndex = temSprite.name.IndexOf('f');
            string key = temSprite.name.Substring(endIndex + 1, 2);
            if (!faceNameDic.ContainsKey(key))
            {
                faceNameDic.Add(key, temSprite.name);
            }
        }
        int nIndex = 0;
        ICollection ic = faceNameDic.Values;

        foreach (string value in ic)
        {
            if (faceParent == null)
            {
                break;
            }
            UISprite symple = NGUITools.AddSprite(faceParent, faceAtlas, value);
            symple.MakePixelPerfect();
            symple.pivot = UIWidget.Pivot.TopLeft;
            // Three columns at 40 pixels. Example: the fifth face (nIndex 4) sits at x=40, y=-40.
            symple.transform.localPosition = new Vector3(40 * (nIndex % 3), -40 * (nIndex / 3), -1);
            symple.gameObject.AddComponent<UIButtonColor>();
            symple.gameObject.AddComponent<UIDragPanelContents>();
            symple.gameObject.AddComponent<IcInsertFaceSymbol>();
            symple.name = value;
            BoxCollider colId = NGUITools.AddWidgetCollider(symple.gameObject);
            // Dividing by the local scale keeps the clickable area at 40 units after scaling. The
            // centre offset matches the top-left pivot, so the box covers the sprite's area below
            // and to the right.
            colId.size = new Vector3(40 / symple.transform.localScale.x, 40 / symple.transform.localScale.y, 0);//碰撞区域
            colId.center = new Vector3(colId.size.x * 0.5f, -colId.size.y * 0.5f, 0);
            ++nIndex;

        }
    }
    #endregion

    private void OnTriggerChatButton(GameObject go)
    {
        // Closes the window for the current map type before opening city chat.
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(),false);
        IcCommonUIManager.Instance.ShowWindow("citychat", EWindowOpenType.EWT_None, false);
    }

}
