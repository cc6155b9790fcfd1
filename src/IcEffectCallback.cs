/// <summary>
/// A call made once an effect's asset has loaded, with the parameters given here.
/// </summary>
public class IcEffectCallback
{
    public delegate void OnEffectLoad(params object[] ps);

    public OnEffectLoad onEffectLoad;
    public object[] parameters;

    public void Invoke()
    {
        if (onEffectLoad != null)
        {
            onEffectLoad(parameters);
        }
    }
}
