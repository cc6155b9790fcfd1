/// <summary>
/// Which panel was closed to fetch a material and which was opened, so the way back is known.
/// </summary>
public struct stMaterialStruct
{
    public string strClosePanel;
    public string strDesPanel;

    public static stMaterialStruct Default
    {
        get
        {
            stMaterialStruct info = new stMaterialStruct();
            info.strClosePanel = string.Empty;
            info.strDesPanel = string.Empty;
            return info;
        }
    }
}
