using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the current speed multiplier of the character it was set up with.
/// </summary>
public class SpeedViewModel : MonoBehaviour
{
    public Text Text;

    private MoveWithPositionDelta movement;

    public void Setup(MoveWithPositionDelta movement)
    {
        this.movement = movement;
        Update();
    }

    public void Update()
    {
        if (movement != null)
        {
            Text.text = movement.Multiplier.ToString("0.00");
        }
    }
}
