/// <summary>
/// Two command kinds: Single or Continuous.
/// </summary>
public enum CommandType
{
    Single, Continuous
}
