/// <summary>Sub ids of MsgDefine.CG_SCENE_OPERATER.</summary>
public enum cg_scene_opcode
{
    Code_ObjectPickReq = 1,
    Code_ChangeSceneReq = 2,
}
