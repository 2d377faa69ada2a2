using Assets.PlayerInformations;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The coin counter; coins added here fly from it to the corner.
/// </summary>
public class GotCoins : MonoBehaviour
{
    public static GotCoins Instance { get; private set; }

    public Text Text;

    public void Awake()
    {
        Instance = this;
        Text.text = Player.Instance.PlayerState.Coins.ToString();
    }

    public void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// The first coin of the effect saves the state.
    /// </summary>
    public void AddCoins(int coins)
    {
        Player.Instance.PlayerState.Coins += coins;
        Text.text = Player.Instance.PlayerState.Coins.ToString();
        RandomizeCoinsEffect.InstanciateCoins(transform.position, coins);
    }
}
