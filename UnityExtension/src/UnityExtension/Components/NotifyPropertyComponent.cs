// ReSharper disable once CheckNamespace
namespace UnityExtension.Components {
	using System.ComponentModel;
	using UnityEngine;

	public class NotifyPropertyComponent : MonoBehaviour, INotifyPropertyChanged {

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Lets subclasses raise PropertyChanged for a member name; the event is copied to a local
		/// and invoked only when it has subscribers.
		/// </summary>
		protected void NotifyPorpertyChanged(string name) {
			var change = this.PropertyChanged;
			if (change != null) {
				change(this, new PropertyChangedEventArgs(name));
			}
		}
	}
}
