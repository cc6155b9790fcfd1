using System.Collections.Generic;

/// <summary>
/// Root of the animator info json (otherdata/attrres/animator/animatorInfo): every model's
/// animator controller.
/// </summary>
public class IcAnimatorInfo
{
    public List<IcAnimatorModelInfo> animators;

    /// <summary>
    /// The controller info by model name or controller asset path; null when unknown.
    /// </summary>
    public IcAnimatorModelInfo GetAnimatorModelInfo(string nameOrPath, bool bLog)
    {
        if (animators != null && !string.IsNullOrEmpty(nameOrPath))
        {
            foreach (IcAnimatorModelInfo info in animators)
            {
                if (info != null && (info.name == nameOrPath || info.path == nameOrPath))
                {
                    return info;
                }
            }
        }
        if (bLog)
        {
            IcLog.LogWarning(string.Format("animator info {0} not found.", nameOrPath));
        }
        return null;
    }
}
