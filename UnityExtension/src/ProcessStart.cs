/*
 * Starts an operating-system process from the configured name on each execution.
 */
using UnityEngine;

public class ProcessStart : ActionBase {
    public string ProcessName;

	protected override bool Execute()
    {
        System.Diagnostics.Process.Start(ProcessName);
        return true;
    }
}
