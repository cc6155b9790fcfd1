/// <summary>
/// A message from one game entity to another, read in the receiver's HandleMessage. No sender
/// fills one in yet, so it carries nothing.
/// </summary>
public class IcTelegram
{
}
