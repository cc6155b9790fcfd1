using System;
using System.Collections.Generic;

/// <summary>
/// Which operating activities are open (from the opActivity section of the update settings, in
/// that order) and the online gift the main role is waiting for.
/// </summary>
public static class IcOpActivityData
{
    /// <summary>Server time the current online gift started counting.</summary>
    public static int onlineGiftGetTime;
    /// <summary>The online gift being waited for.</summary>
    public static int onlineGiftIndex;
    /// <summary>The store review award was taken (kept for the session).</summary>
    public static bool starReviewTaken;

    static List<eOperatingActivity> s_oActivities = new List<eOperatingActivity>();

    public static void ClearActivities()
    {
        s_oActivities.Clear();
    }

    /// <summary>
    /// Opens the activity of that name; unknown names are ignored.
    /// </summary>
    public static void PushActivity(string strName)
    {
        eOperatingActivity eActivity;
        if (Enum.TryParse(strName, out eActivity) && eActivity != eOperatingActivity.TotalNumber
            && !s_oActivities.Contains(eActivity))
        {
            s_oActivities.Add(eActivity);
        }
    }

    public static int Count()
    {
        return s_oActivities.Count;
    }

    public static bool GetAcivityAt(int index, out eOperatingActivity eActivity)
    {
        if (index < 0 || index >= s_oActivities.Count)
        {
            eActivity = eOperatingActivity.TotalNumber;
            return false;
        }
        eActivity = s_oActivities[index];
        return true;
    }

    public static bool HasActivity(eOperatingActivity eActivity)
    {
        return s_oActivities.Contains(eActivity);
    }

    /// <summary>
    /// The online gift waited for can be taken now.
    /// </summary>
    public static bool HasOnlineGift()
    {
        stOnlineGift pGift = CGameWorld.GetItemManager().GetOnlineGift(onlineGiftIndex);
        if (pGift == null)
        {
            return false;
        }
        return CGameWorld.GetApp().serverTime - onlineGiftGetTime >= pGift.iNeedTime;
    }

    /// <summary>
    /// Whether the store review award was already taken.
    /// </summary>
    public static bool IsStarReviewTaken()
    {
        return starReviewTaken;
    }
}
