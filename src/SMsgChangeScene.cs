/// <summary>Sub ids of the scene server's reply 1038 (changing scene).</summary>
public static class SMsgChangeScene
{
    public const int CHANGE_SCENE_ETOMAP = 1;
    public const int CHANGE_SCENE_FULL = 2;
}
