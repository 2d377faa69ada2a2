/*
 * Provides a PropertyChanged event whose add and remove accessors update the handler field through
 * a lock-free compare-and-swap loop, plus a public method that raises it with a property name. The
 * field is not serialized, so a deserialized instance has no subscribers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GameLibrary.Binding
{
	/// <summary>
	/// Base class, which implicates change-notification-system with the(binded)members.
	/// </summary>
	[Serializable]
	public abstract class NotifyPropertyChangedBase : INotifyPropertyChanged
	{
		/// <summary>
		/// Notifies PropertyChanged last Instance of the object
		/// </summary>
		/// <param name="callerName">Name of the changed property</param>
		public void NotifyPorpertyChanged(String callerName)
		{
			// The local copy keeps a concurrent unsubscribe from nulling the field between the
			// check and the call.
			PropertyChangedEventHandler handler = this._PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(callerName));
			}
		}

		[NonSerialized]
		private PropertyChangedEventHandler _PropertyChanged;

		/// <summary>
		/// Event, which fires on change of a property
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged 
		{
			add
			{
				PropertyChangedEventHandler tmpPropertyChanged = _PropertyChanged;

				PropertyChangedEventHandler attempt;
				do
				{
					attempt = tmpPropertyChanged;
					PropertyChangedEventHandler tmpPropertyChangedStore = (PropertyChangedEventHandler)Delegate.Combine(attempt,value);
					// Stores the combined delegate only if the field still equals attempt;
					// otherwise returns the newer value and the loop retries.
					tmpPropertyChanged = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref _PropertyChanged, tmpPropertyChangedStore, attempt);
				}
				while (tmpPropertyChanged != attempt);
			}
			remove
			{
				PropertyChangedEventHandler tmpPropertyChanged = _PropertyChanged;

				PropertyChangedEventHandler attempt;
				do
				{
					attempt = tmpPropertyChanged;
					// Remove yields null when the last handler goes and leaves the list unchanged
					// if value was never added.
					PropertyChangedEventHandler tmpPropertyChangedStore = (PropertyChangedEventHandler)Delegate.Remove(attempt, value);
					tmpPropertyChanged = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref _PropertyChanged, tmpPropertyChangedStore, attempt);
				}
				while (tmpPropertyChanged != attempt);
			}
		}
	}
}
