using UnityEngine;

/// <summary>
/// Binds the fight screen's stick to its skill and attack buttons: the direction the player
/// steers in while using them. There is one while the fight screen is up.
/// </summary>
public class IcStickBinder : MonoBehaviour
{
    public static IcStickBinder Instance { get; private set; }

    public IcFightSkillUI skill0;
    public IcFightSkillUI skill1;
    public IcFightSkillUI skill2;
    public IcAttackOp attack;
    public UIButtonColor atkBtnColor;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public Vector2 GetDirection()
    {
        return IcJoystick.instance.direction;
    }
}
