/// <summary>
/// A chat input: an input field whose text is also shown as rich text (with colours and face
/// symbols).
/// </summary>
public class IcInput : UIInput
{
    public IcRichText richtext;

    /// <summary>
    /// A face picked below the input (IcInsertFaceSymbol, named after its sprite "fNN") goes into
    /// the text as its markup "#fNN".
    /// </summary>
    void SetFaceMessage(UnityEngine.GameObject go)
    {
        text += "#" + go.name;
    }
}
