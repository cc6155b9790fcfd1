/// <summary>Sub ids of command 977 and of ECmdGroup.ECmdGroup_Act.</summary>
public enum ERoleCmdEx
{
    ERoleCmdEx_MijingMessage = 1,
    ERoleCmdEx_HeroShiLianMessage = 2,
    ERoleCmdEx_TIME = 3,
}
