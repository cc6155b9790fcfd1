using UnityEngine;

/// <summary>
/// One row of the growth plan: the diamonds given at a spend step. The top row shows the sum
/// of all steps instead.
/// </summary>
public class IcGrowthPlanAwardItem : MonoBehaviour
{
    [SerializeField] private UILabel m_diamond;

    private int m_iIndex = -1;

    /// <summary>
    /// Top row: the diamonds of the whole plan.
    /// </summary>
    public void SumDiamont(int iSum)
    {
        if (m_diamond != null)
        {
            m_diamond.text = iSum.ToString();
        }
    }

    /// <summary>
    /// Shows step iIndex of the plan and whether it can be received.
    /// </summary>
    public void UpdateData(int iIndex)
    {
        m_iIndex = iIndex;
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// The step was received: the row is shown again in its new state.
    /// </summary>
    public void UpdateOnReceive()
    {
        UpdateData(m_iIndex);
    }
}
