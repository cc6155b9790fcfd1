/*
 * Fills a hero summary's labels from a player's name and attributes. The main role is cached when
 * Unity constructs the component and is returned by GetMainRole.
 */
using UnityEngine;

public class IcHeroBaseMessage : MonoBehaviour {

    public UILabel m_heroName;
    public UILabel hp;
    public UILabel recovery;
    public UILabel money;
    public UILabel level;


    private IcPlayer mainRole;
    
    public IcHeroBaseMessage() {
        mainRole = CGameWorld.MainRole();
    }

    public IcPlayer GetMainRole()
    {
        if (mainRole != null)
        {
            return mainRole;
        }

        return null;
    }

	public void SetHeroBaseMsg(IcPlayer m_role) {

	    // Proceeds only if level, recovery and money are all assigned and at least one of name and
	    // hp is.
	    if ((m_heroName == null && hp == null) || level == null || recovery == null || money == null)
	    {
	        return;
        }

        m_heroName.text = m_role.GetName();      
        hp.text = m_role.GetAttr(14).ToString();      
		level.text = string.Format (Language.Get("LvlFormat"),m_role.GetAttr(22)).ToString();
        recovery.text = m_role.GetAttr(4).ToString();
        money.text = m_role.GetSaveAttr(0).ToString();
	}
}
