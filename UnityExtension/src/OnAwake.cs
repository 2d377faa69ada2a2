/// <summary>
/// Runs the trigger's actions once, when Unity calls Awake.
/// </summary>
public class OnAwake : TriggerBase {

	public void Awake() {
		this.ExecuteActions();
	}
}
