using Assets.PlayerInformations;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One button of the level select map; its click loads the level by the unlock rules.
/// </summary>
public class LevelButtonViewModel : MonoBehaviour
{
    public Text Text;

    private LevelProgressInfromation level;

    public void Initialize(LevelProgressInfromation level)
    {
        this.level = level;
        Text.text = level.LevelName;
    }

    /// <summary>
    /// Moves the map vertically, so this button is at the main camera's height.
    /// </summary>
    public void FocusMapOnView()
    {
        var map = GetComponentInParent<LevelSelectMapGenerator>().transform;
        map.position += new Vector3(0, Camera.main.transform.position.y - transform.position.y, 0);
    }

    public void LoadLevel()
    {
        Player.Instance.PlayerState.LoadLevel(level.LevelIndex);
    }
}
