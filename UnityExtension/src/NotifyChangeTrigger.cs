using System;
using System.ComponentModel;
using UnityEngine;

/// <summary>
/// Runs the actions whenever the linked behaviour raises PropertyChanged, for any property.
/// </summary>
public class NotifyChangeTrigger : TriggerBase {

	public MonoBehaviour INotifyChangedBehaviour;

	public bool RunOnStart;

	public void Start() {
		// The field is a MonoBehaviour so it can be assigned in the inspector; the interface is
		// checked at runtime.
		var notifyDataSource = this.INotifyChangedBehaviour as INotifyPropertyChanged;

		if (notifyDataSource == null) {
			throw new ArgumentException("The Monobeahviour you add to this trigger needs to implement INotifyPropertyChanged");
		}

		// The handler is removed on destroy, so the source does not keep this trigger referenced.
		notifyDataSource.PropertyChanged += this.NotifyChangedOnPropertyChanged;

		if (RunOnStart) {
			ExecuteActions();
		}
	}

	public void OnDestroy() {
		var notifyDataSource = this.INotifyChangedBehaviour as INotifyPropertyChanged;
		if (notifyDataSource != null) {
			notifyDataSource.PropertyChanged -= this.NotifyChangedOnPropertyChanged;
		}
	}

	/// <summary>
	/// Called by the interface event, executes the property changed action
	/// </summary>
	private void NotifyChangedOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs) {
		this.ExecuteActions();
	}
}
