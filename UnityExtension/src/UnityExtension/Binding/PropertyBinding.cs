/*
 * Keeps a named member of a view object in step with a named member of a component that implements
 * INotifyPropertyChanged. Bind runs from Awake: it subscribes to PropertyChanged, resolves both
 * members and copies the source value to the view. Later notifications naming PropertyName,
 * compared ignoring case, copy it again. ViewToSourceUpdate copies the other way, and only when
 * called. Values pass through reflection and Convert.ChangeType.
 */
namespace UnityExtension.Binding  {
	using System;
	using UnityEngine;
	using System.ComponentModel;
	using System.Reflection;
	using GameLibrary;
	using Component = UnityEngine.Component;

	public class PropertyBinding : MonoBehaviour {

		public string PropertyName;
		public string ViewPropertyName;
		public UnityEngine.Object ViewDataContext;
		public GameObject DataContextObject;

		[SerializeField]
		private Component mDataContext;

		public Component DataContext {
			get {
				return mDataContext;
			}

			set {
				mDataContext = value;
			}
		}

		/// <summary>
		/// DataContext seen as INotifyPropertyChanged; it is used for subscribing and as the object
		/// whose members are read and written.
		/// </summary>
		private INotifyPropertyChanged dataContextNotifier {
			get {
				return mDataContext as INotifyPropertyChanged;
			}
		}


		/// <summary>
		/// Resolved by Bind. Each holds a PropertyInfo or a FieldInfo, and the update methods pick
		/// the matching access path.
		/// </summary>
		MemberInfo viewPropertyInfo;
		MemberInfo sourcePropertyInfo;

		void mDataContextNotifier_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			this.Unbind();
			this.Bind();
			this.SourceToViewUpdate();
		}

		// Use this for initialization
		public void Awake() {
			Bind();
		}

		public void Bind() {
			// All four values must be set; otherwise nothing is subscribed and the members stay
			// unresolved.
			if (this.DataContext != null && this.ViewDataContext != null && !string.IsNullOrEmpty(ViewPropertyName) && !string.IsNullOrEmpty(this.PropertyName)) {
				this.dataContextNotifier.PropertyChanged += this.DataContext_PropertyChanged;

				this.viewPropertyInfo = this.ViewDataContext.GetPropertyOrField(this.ViewPropertyName);
				this.sourcePropertyInfo = this.DataContext.GetPropertyOrField(this.PropertyName);

				this.SourceToViewUpdate();
			}
		}

		public void Unbind() { 
			this.dataContextNotifier.PropertyChanged -= this.DataContext_PropertyChanged;
			
			this.viewPropertyInfo = null;
			this.sourcePropertyInfo = null;

			// Clears DataContext too, so Bind after Unbind does nothing until a new DataContext is
			// assigned.
			this.mDataContext = null;
		}

		public void ViewToSourceUpdate() {
			var viewPropertyInfo = this.viewPropertyInfo as PropertyInfo;
			var sourcePropertyInfo = this.sourcePropertyInfo as PropertyInfo;

			var dataContextObject = this.ViewDataContext;
			var dataContext = this.dataContextNotifier;

			object result = null;

			if ((dataContext != null) && (dataContextObject != null)) {
				// A failed PropertyInfo cast means the member is a field; if it is neither,
				// nothing is read and result stays null.
				if (viewPropertyInfo == null) {
					var field = this.viewPropertyInfo as FieldInfo;
					if (field != null) {
						result = field.GetValue(dataContextObject);
					}
				} else {
					result = viewPropertyInfo.GetValue(dataContextObject, null);
				}

				if (sourcePropertyInfo == null) {
					var field = this.sourcePropertyInfo as FieldInfo;
					if (field != null) {
						// Convert.ChangeType turns the value into the target member's type, so an
						// int 42 read from the view fills a string source as "42".
						field.SetValue(dataContext, Convert.ChangeType(result, field.FieldType));
					}
				} else {
					sourcePropertyInfo.SetValue(dataContext, Convert.ChangeType(result, sourcePropertyInfo.PropertyType), null);
				}
			}
		}

		void DataContext_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			if (e.PropertyName.Equals(this.PropertyName,StringComparison.OrdinalIgnoreCase)) {
				this.SourceToViewUpdate();
			}
		}

		void SourceToViewUpdate() {
			var viewPropertyInfo = this.viewPropertyInfo as PropertyInfo;
			var sourcePropertyInfo = this.sourcePropertyInfo as PropertyInfo;

			var dataContextObject = this.ViewDataContext;
			var dataContext = this.dataContextNotifier;

			object result = null;

			if ((dataContext != null) && (dataContextObject != null)) {
				if (sourcePropertyInfo == null) {
					var field = this.sourcePropertyInfo as FieldInfo;
					if (field != null) {
						result = field.GetValue(dataContext);
					}
				} else {
					result = sourcePropertyInfo.GetValue(dataContext, null);
				}

				if (viewPropertyInfo == null) {
					var field = this.viewPropertyInfo as FieldInfo;
					if (field != null) {
						field.SetValue(dataContextObject, Convert.ChangeType(result, field.FieldType));
					}
				} else {
					viewPropertyInfo.SetValue(dataContextObject, Convert.ChangeType(result, viewPropertyInfo.PropertyType), null);
				}
			}
		}

	}
}
