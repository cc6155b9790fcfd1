/// <summary>Kinds of the daily charge activity awards.</summary>
public enum EActivityDailyCharge
{
    EActivity_Daily = 1,
    EActivity_Single = 2,
    EActivity_History = 3,
}
