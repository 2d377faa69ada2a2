/*
 * Asks the application to quit. The editor ignores this call.
 */
using UnityEngine;

public class Quit : ActionBase
{
    protected override bool Execute()
    {
        Application.Quit();

        return true;
    }
}
