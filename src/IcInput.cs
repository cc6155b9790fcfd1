/// <summary>
/// A chat input: an input field whose text is also shown as rich text (with colours and face
/// symbols).
/// </summary>
public class IcInput : UIInput
{
    public IcRichText richtext;
}
