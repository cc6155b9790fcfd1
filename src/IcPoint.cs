using UnityEngine;

/// <summary>
/// Marker component that does nothing on its own.
/// </summary>
public class IcPoint : MonoBehaviour 
{
    public IcPoint()
    {
    }

    /// <summary>
    /// 初始化
    /// </summary>
	void Start () 
    {
	    
	}

    /// <summary>
    /// 更新
    /// </summary>
	void Update () 
    {
	
	}
}
