/// <summary>
/// Threat score for one role, keyed by its id in sensory memory's threat table.
/// </summary>
public class IcThreatRecord
{
	public long iRoleId;

	public int iThreatValue;

	public float fThreatChangeTime;
}
