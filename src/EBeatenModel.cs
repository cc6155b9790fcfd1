/// <summary>
/// Three values with explicit codes 0, 1 and 2.
/// </summary>
public enum EBeatenModel
{
	/// <summary>OK动作</summary>
    EBeatenModel_OK = 0,
	/// <summary>受击动作</summary>
    EBeatenModel_IMM = 1,
	Model_Invite = 2,
}
