using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the daily reward; Instance is null while no reward view exists, so nothing is paid then.
/// </summary>
public class DailyRewardViewModel : MonoBehaviour
{
    public static DailyRewardViewModel Instance { get; private set; }

    public Text Text;

    public void Awake()
    {
        Instance = this;
    }

    public void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void AddCoins(int coins)
    {
        Text.text = "+" + coins;
        GotCoins.Instance.AddCoins(coins);
    }
}
