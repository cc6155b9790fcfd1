/// <summary>
/// Assistant bonus: with enough assistants of enough stars, a role attribute is raised.
/// </summary>
public class StAssistantProperty
{
    public int assistantCount;
    public int assistantStart;
    public string des;
    public int property;
    public int assistantValue;
}
