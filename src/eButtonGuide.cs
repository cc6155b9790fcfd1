/// <summary>
/// Button codes come in two bands: 1 to 5 with a sentinel at 6, and 11 to 14 with a sentinel at 15.
/// </summary>
public enum EButtonGuide
{
    EBG_JueSe                    = 1  ,
    EBG_BeiBao                   = 2  ,
    EBG_QiangHua                  = 3  ,
    EBG_BeiZhan                     = 4  ,
    EBG_Shop                      = 5  ,
    EBG_Max_Horizontal_Num   = 6  ,
    /// <summary>
    /// Codes jump from 6 to 11, so 7 to 10 are unused.
    /// </summary>
    EBG_ZhaoHuan            = 11  ,
    EBG_HuoDong             = 12  ,
    EBG_SheJiao             = 13  ,
    EBG_GongHui             = 14  ,
    EBG_Max_Vertical_Num    = 15  
}
