/// <summary>
/// Handler of one network command: receives the command number and the packet positioned just
/// after it; returns false when the packet could not be handled.
/// </summary>
public delegate bool NETCMD_FUN(short cmdID, CG_CmdPacket pPacket);
