using UnityEngine;

/// <summary>
/// One event that IcGameHandler runs once iDelayTime seconds have passed since iStartTime.
/// </summary>
public class IcDelayEvent
{
    public delegate void DelayFunc();

    public eDelayEventType eEventType;
    public eDelayFuncType eFuncType;
    public float iStartTime;
    public float iDelayTime;
    public long iValue;
    public long iExtraValue;
    public string strValue;
    public Vector3 position;
    public CBaseSkill skill;
    public DelayFunc delayFunc;

    public void CallDelayFunc()
    {
        if (delayFunc != null)
        {
            delayFunc();
        }
    }
}
