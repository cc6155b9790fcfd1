/*
 * Configuration for a timed event map with three level brackets. It picks a bracket by player
 * level and checks the daily time window.
 */
using System;

public class stTuanZhanInfo
{
    public int iId = 0;
    public string name;		//name
    public bool bPk = false;		//是否开启pk
    public int iMaxRole = 0;		//holde max role
    public int iBeginTime = 0;		//start time
    public int iEndTime = 0;	//end time
    public int[] iBrithX = new int[2];
    public int[] iBrithY = new int[2];
    public int[] iMinLvl = new int[3];
    public int[] iMaxLvl = new int[3];
    public IcMapSetting[] mapSetting = new IcMapSetting[3] { null, null, null };
  
    public int GetIndex(int iMyLvl)
    {
        // Returns the first bracket whose inclusive range holds iMyLvl, or -1 if none does.
        for (int i = 0; i < 3; i++)
        {
            if (iMyLvl >= iMinLvl[i] && iMyLvl <= iMaxLvl[i])
            {
                return i;
            }
        }

        return -1;
    }

    public bool CheckInTime()
    {
        DateTime dateTime = DateTime.Now;
        // Local time is encoded as HHMM, e.g. 14:05 gives 1405. Both bounds are inclusive, and a
        // window with iBeginTime above iEndTime never matches.
        int dateTime2int =  dateTime.Hour * 100 + dateTime.Minute;
        if (dateTime2int < iBeginTime || dateTime2int > iEndTime)
        {
            return false;
        }

        return true;
    }
}
