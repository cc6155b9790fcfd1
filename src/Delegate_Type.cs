/// <summary>
/// 服务器请求类型
/// </summary>
public enum Delegate_Type
{
    DT_Normal  = 0 ,    // 一般使用这个请求
    DT_Seconde = 1 ,    // 需要设置自己的协议处理类的。
    /// <summary>
    /// DT_Max is a count, not a request type.
    /// </summary>
    DT_Max     = 2 ,
}
