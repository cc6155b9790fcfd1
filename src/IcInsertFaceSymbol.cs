using UnityEngine;

/// <summary>
/// On each face (emoji) button of the chat: a click is passed up as SetFaceMessage with the
/// button, whose name is the face's sprite name.
/// </summary>
public class IcInsertFaceSymbol : MonoBehaviour
{
    void OnClick()
    {
        SendMessageUpwards("SetFaceMessage", gameObject);
    }
}
