/// <summary>
/// One military rank: reputation needed, name, the skill it opens and its text.
/// </summary>
public class stJunXianInfo
{
    public int iId;
    public int iNeedShengWang;
    public string strName;
    public int iSkillId;
    public string strInfo;
}
