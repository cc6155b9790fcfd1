using UnityEngine;

/// <summary>
/// One entry of the city task list: shows the name of its task.
/// </summary>
public class IcTaskUIText : MonoBehaviour
{
    [SerializeField]
    private UILabel m_label = null;

    public IcTask m_oTask = null;

    public void SetText()
    {
        if (m_label == null)
        {
            return;
        }
        m_label.text = (m_oTask != null) ? m_oTask.m_name : string.Empty;
    }
}
