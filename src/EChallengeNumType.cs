/// <summary>Digit of the challenge counter in EPlayerDayEx_Challenge.</summary>
public enum EChallengeNumType
{
    EChallengeNumType_Beat = 1,
}
