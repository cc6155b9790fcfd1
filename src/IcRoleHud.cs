/*
 * Manages the overhead HUD of one role: it creates an IcHud component on the role's game object
 * and keeps its HP bar, HP colour, title text and indicator in step with the role's state. InitHud
 * attaches the component once and seeds it. UpdateHud refreshes the HP fraction on each call, and
 * UpdateTitle rebuilds the name line. Enemy status, chosen by camp or, on map 531, by guild, sets
 * both the HP colour and the name colour. Names are split from the owner's raw name at bracket
 * characters and cached until ResetName clears them.
 */
using System.Text;
using UnityEngine;

public partial class IcRoleHud
{
    private IcRole m_owner;
    /// <summary>
    /// Holds the indicator set before the HUD exists, so that InitHud can apply it once the
    /// component is created.
    /// </summary>
    private eIndictor tempIndictor;

    public IcRoleHud(IcRole owner)
    {
        m_owner = owner;
    }

    public IcHud hud { get; private set; }

    /// <summary>
    /// When the HUD exists, this only toggles its root object. Before that, a request to show
    /// creates it, and a request to hide does nothing.
    /// </summary>
    public void ShowHud(bool show)
    {
        if (hud != null && hud.root != null)
        {
            hud.root.SetActive(show);
        }
        else
        {
            if (show)
            {
                InitHud();
            }
        }
    }

    public void ShowHealthBar(bool bShow)
    {
        if (hud != null)
        {
            hud.ShowHealthBar(bShow);
        }
    }

    public void ShowTitle(bool bShow)
    {
        if (hud != null)
        {
            hud.ShowTitle(bShow);
        }
    }

    public void AdjustHudHeight(bool value)
    {
        if (hud != null)
        {
            hud.shouldAdjustHeight = true;
        }
    }

    /// <summary>
    /// Behaves the same as ShowHud: it toggles an existing root or creates the HUD lazily when
    /// asked to show it.
    /// </summary>
    public void InitHud(bool show)
    {
        if (hud != null && hud.root != null)
        {
            hud.root.SetActive(show);
        }
        else
        {
            if (show)
            {
                InitHud();
            }
        }
    }

    public void InitHud()
    {
        // Leaves hud null on each early return, so a later ShowHud(true) can retry the creation.
        if (m_owner == null)
        {
            return;
        }
        GameObject go = m_owner.GetGameObject();
        IcRoleShowData roleData = m_owner.GetRoleShowData();
        if (go == null)
        {
            return;
        }
        if (roleData == null)
        {
            return;
        }
        // The component is added only once; later calls that find hud set change nothing.
        if (hud == null)
        {
            hud = go.AddComponent<IcHud>();
            if (hud != null)
            {
                int nHp = m_owner.GetValidAttr((int) IPD.MAX_HP);
                int nHp2 = m_owner.GetValidAttr((int) IPD.HP);
                // A role that has taken damage, for example 800 of 1200 HP, always shows both its
                // bar and its title. Otherwise the role's show data decides, and boss sub-maps
                // force the title on.
                if (nHp != nHp2)
                {
                    // 血量发生了变化
                    hud.showHP = true;
                    hud.showTitle = true;
                }
                else
                {
                    hud.showHP = roleData.bShowHP;
                    hud.showTitle = roleData.bShowTitle;

                    if (CGameWorld.GetMap().GetMapTypeSub() == (int)eMapTypeSub.eMapTypeSub_Boss)
                    {
                        hud.showTitle = true;
                    }
                }

                // SetOwner comes before the colour and title updates that follow, since those read
                // from the HUD after it is linked to the role.
                hud.SetOwner(m_owner);
                ERoleType eType = m_owner.GetPlayerType();
                // Both branches set the description to hidden, so it stays off for every role
                // type.
                if (eType == ERoleType.EROLE_PLAYER)
                {
                    hud.showDiscription = false;
                }
                else
                {
                    hud.showDiscription = false;
                }
                UpdateHpColor();
                hud.discContent = m_owner.GetTopInfo();
                UpdateTitle();
                // Applies any indicator stored through the indictor setter while hud was still
                // null.
                hud.ShowIndictor(tempIndictor);
            }
        }
    }

    public void UpdateTitle()
    {
        if (hud != null)
        {
            if (m_owner != null)
            {
                int color = GetNameColor();

                System.Text.StringBuilder strBuilder = new System.Text.StringBuilder(64);
                // When the owner is the fight role, the guild name and the VIP level are read from
                // the main role instead.
                string guildName = (m_owner == CGameWorld.FightRole() ?
                                ((CBaseCreature)CGameWorld.MainRole()).guildName :
                                m_owner.guildName);
                if (string.IsNullOrEmpty(guildName) == false)
                {
                    // The line is built in this order: a green guild line, an orange FirstName
                    // line, "#f" plus the VIP level, the LastName in its name colour, and an
                    // orange bullet with the JunXian name. Text opened with ColorFormat is closed
                    // by the literal "/c".
                    strBuilder.Append(IcRichTextUtil.ColorFormat(IcColorDB.GREEN)).
                        Append(guildName).Append("/c").AppendLine();
                }

                if (!string.IsNullOrEmpty(FirstName))
                {
                    strBuilder.AppendLine(IcRichTextUtil.ColorString(IcColorDB.ORANGE, FirstName));
                }

                int vip = (m_owner == CGameWorld.FightRole()) ? CGameWorld.MainRole().GetVipLv() : m_owner.GetVipLv();
                if (vip > 0)
                {
                    strBuilder.Append("#f").Append(vip);
                }

                strBuilder.Append(IcRichTextUtil.ColorString(color, LastName));
                
                if (m_owner.m_iJunXianId > 0)
                {
                    stJunXianInfo junxian = CGameWorld.GetRoleManager().FindJunXian(m_owner.m_iJunXianId);
                    if (junxian != null)
                    {
                        strBuilder.Append(IcRichTextUtil.ColorFormat(IcColorDB.ORANGE)).
                            Append("•").Append(junxian.strName).Append("/c");
                    }
                }

                hud.titleContent = strBuilder.ToString();
            }
        }
    }

    public void UpdateHud()
    {
        if (hud != null && m_owner != null)
        {
            if (hud.healthBar != null)
            {
                // The fill is current HP over max HP; for example, 300 of 1200 gives 0.25.
                float fValue = (float) m_owner.GetValidAttr((int) IPD.HP)/
                               (float) m_owner.GetValidAttr((int) IPD.MAX_HP);
                hud.hpValue = fValue;
            }

            // 打印buf
            if (CGameWorld.GetDebugGizmos().m_drawBuf)
            {
                UpdateHpColor();

                // 头顶消息中加入buf
                System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
                strBuilder.Append(FullName);
                if (m_owner != null && m_owner.GetPSkill() != null)
                {
                    m_owner.GetPSkill().LogBufDebug(strBuilder);
                }

                if (m_owner != null)
                {
                    strBuilder.Append(string.Format("\n zhanli = {0}", m_owner.GetZhanLi()));
                }

                hud.titleContent = strBuilder.ToString();
            }
        }
    }

    public void UpdateHpColor()
    {
        // Enemies get red2 and everyone else gets green. The HUD field is assigned only when the
        // colour actually changes.
        Color newHpColor = IsEnemyColor() ? IcColorDB.red2 : IcColorDB.green;

        if (hud != null)
        {
            if (hud.hpColor != newHpColor)
            {
                hud.hpColor = newHpColor;
            }
        }
    }

    private int GetNameColor()
    {
        int nColor = IcColorDB.WHITE;

        if (m_owner != null)
        {
            bool bEnemyColor = IsEnemyColor();
            bool bMonster = m_owner.GetPlayerType() == ERoleType.EROLE_MONSTER;

            // Enemy players are always red. For an enemy non-player, a level more than 5 above the
            // main role's gives red: a level-40 monster against a level-33 main role (diff 7) is
            // red, while diff 5 stays orange.
            if (bEnemyColor)
            {
                if (m_owner.IsPlayerType())
                {
                    nColor = IcColorDB.RED;
                }
                else
                {
                    int nLevelDiff = m_owner.GetAttr((int) IPD.LEVEL) - CGameWorld.MainRole().GetLevel();
                    nColor = nLevelDiff > 5 ? IcColorDB.RED : IcColorDB.ORANGE;
                }
            }
            else
            {
                CBaseMap tCurMap = m_owner.GetMap();
                
                // Non-enemies on team maps other than the main city are blue. Elsewhere, monsters
                // are white and other roles are blue.
                if (tCurMap != null &&  tCurMap.IsTeamMap() && !tCurMap.IsMainCityMap())
                {
                    nColor = IcColorDB.BLUE;
                }
                else
                {
                    nColor = bMonster ? IcColorDB.WHITE : IcColorDB.BLUE; 
                }
            }
        }

        return nColor;
    }

    private bool IsEnemyColor()
    {
        // On any map other than 531, a role counts as an enemy when its CAMP attribute differs
        // from the fight role's.
        if (CGameWorld.GetMap().m_iId != 531)
        {
            int nCamp = CGameWorld.FightRole().GetAttr((int) IPD.CAMP);
            bool bEnemyColor = false;
            if (m_owner != null)
            {
                bEnemyColor = !(m_owner.GetAttr((int) IPD.CAMP) == nCamp);
            }
            return bEnemyColor;
        }
        else
        {
            int nGuildId = ((CBaseCreature)CGameWorld.MainRole()).m_iGuildId;
            bool bEnemyColor = false;
            if (m_owner != null)
            {
                // On map 531, with a guild, the fight role is never an enemy and others are
                // enemies unless they share the main role's guild id. With no guild, every role
                // except the fight role is an enemy.
                if (nGuildId > 0)
                {
                    if (CGameWorld.FightRole() == m_owner)
                    {
                        bEnemyColor = false;
                    }
                    else
                    {
                        bEnemyColor = !(m_owner.m_iGuildId == nGuildId);
                    }
                }
                else
                {
                    bEnemyColor = !(CGameWorld.FightRole() == m_owner);
                }                
            }
            return bEnemyColor;
        }
    }

    public eIndictor indictor
    {
        get { return tempIndictor; }
        set
        {
            if (hud != null)
            {
                // ShowIndictor is called only when the value changes, so setting the same value
                // again does nothing.
                if (tempIndictor != value)
                {
                    hud.ShowIndictor(value);
                    tempIndictor = value;
                }
            }
            else
            {
                tempIndictor = value;
            }
        }
    }

    #region names
    /// <summary>
    /// Clears the three caches so the next access re-reads the owner's name, for example after a
    /// rename.
    /// </summary>
    public void ResetName()
    {
        mlastName = null;
        mfirstName = null;
        mfullName = null;
    }

    private string mlastName;
    public string LastName
    {
        get 
        {
            if (mlastName == null)
            {
                string name = GetOwnerName();
                if (!string.IsNullOrEmpty(name))
                {
                    mlastName = name;
                    char[] delimiters = new[] { ']', '】' };
                    int index = name.IndexOfAny(delimiters);
                    // Drops everything up to and including the first closing bracket: "[Guild]Bob"
                    // gives "Bob". A name without one is used whole.
                    if (index >= 0)
                    {
                        mlastName = name.Remove(0, index + 1);
                    }
                }
            }

            return mlastName;
        }
    }

    private string mfirstName;
    public string FirstName
    {
        get 
        {
            if (mfirstName == null)
            {
                string name = GetOwnerName();
                if (!string.IsNullOrEmpty(name))
                {
                    char[] delimiters = new[] { '[', '【' };
                    int firstIndex = name.IndexOfAny(delimiters);

                    delimiters = new[] { ']', '】' };
                    int lastIndex = name.IndexOfAny(delimiters);

                    // For "[Guild]Bob", firstIndex is 0 and lastIndex is 6, so Substring(1, 5)
                    // gives "Guild". Without a usable pair, string.Empty is returned and not
                    // cached, so the next access parses again.
                    if (firstIndex >= 0 && firstIndex >= 0 && lastIndex - firstIndex - 1 > 0)
                    {
                        mfirstName = name.Substring(firstIndex + 1, lastIndex - firstIndex - 1);
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }

            return mfirstName;
        }
    }

    private string mfullName;
    public string FullName
    {
        get
        {
            if (mfullName == null)
            {
                // Combines LastName and FirstName, in that order, on two lines. It stays null, and
                // is retried, while LastName is empty.
                if (!string.IsNullOrEmpty(LastName))
                {
                    mfullName = LastName;
                    if (!string.IsNullOrEmpty(FirstName))
                    {
                        mfullName = mfullName + "\n" + FirstName;
                    }
                }
            }
            return mfullName;
        }
    }

    private string GetOwnerName()
    {
        if (m_owner != null)
        {
            return m_owner.GetName();
        }

        return null;
    }

    #endregion
}
