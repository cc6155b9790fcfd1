/// <summary>
/// Runs a command's steps one after another. A talk step (ICS_TALK) pauses the run until the
/// player goes on (CGameWorld.ClickOnDrama clears pause); steps of other kinds have nothing to do
/// in the client and pass at once. running stays true until the last step is done.
/// </summary>
public class IcCmdParser
{
    static readonly IcCmdParser s_instance = new IcCmdParser();

    bool m_bPause;

    public static IcCmdParser instance
    {
        get { return s_instance; }
    }

    public bool running { get; private set; }

    /// <summary>The step being run (the talk being shown while paused).</summary>
    public IcStatement currentStatement { get; private set; }

    /// <summary>Clearing it goes on with the step after the current one.</summary>
    public bool pause
    {
        get { return m_bPause; }
        set
        {
            bool resume = m_bPause && !value;
            m_bPause = value;
            if (resume && running)
            {
                Run(currentStatement != null ? currentStatement.next : null);
            }
        }
    }

    /// <summary>Runs the command of that id; an unknown id (0 is none) does nothing.</summary>
    public void Excecute(int iCmdId)
    {
        Excecute(IcCmdDatabase.instance.QueryCmd(iCmdId));
    }

    public void Excecute(IcStatement first)
    {
        if (first == null)
        {
            return;
        }

        m_bPause = false;
        running = true;
        Run(first);
    }

    void Run(IcStatement statement)
    {
        while (statement != null)
        {
            currentStatement = statement;
            if (statement.semantic == EIcSemantic.ICS_TALK)
            {
                m_bPause = true;
                return;
            }
            statement = statement.next;
        }

        currentStatement = null;
        running = false;
    }
}
