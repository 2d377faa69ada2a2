/*
 * On the first Start where the saved ResetLevelShown flag is false, sets and saves the flag before
 * invoking OnHasNotSeenResetLevelStart, so the event fires once per saved state.
 */
using Assets.PlayerInformations;
using UnityEngine;
using UnityEngine.Events;

public class ResetLevelShown : MonoBehaviour
{
    public UnityEvent OnHasNotSeenResetLevelStart;

    public void SetResetLevelShown(bool value)
    {
        Player.Instance.PlayerState.ResetLevelShown = value;
        Player.Instance.PlayerState.Save();
    }

    public void Start()
    {
        if (!Player.Instance.PlayerState.ResetLevelShown)
        {
            SetResetLevelShown(true);
            OnHasNotSeenResetLevelStart.Invoke();
        }
    }
}
