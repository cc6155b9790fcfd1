/// <summary>
/// Movement models; only MOVE_MODEL_RUN is listed, fixed at the value 1.
/// </summary>
public enum eMoveModel
{
    MOVE_MODEL_RUN = 1,
}
