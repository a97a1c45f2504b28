namespace ObleMex.ViewModels
{
	using System;
	using System.ComponentModel;
	using System.Runtime.CompilerServices;

	/// <summary>
	/// An abstract class that implements the <see cref="INotifyPropertyChanged"/> interface and provided mechanisms for easy
	/// and safe setting of properties.
	/// </summary>
	public abstract class ViewModelBase : INotifyPropertyChanged
	{
        /// <summary>
        /// Notification that the underlying document has changed.
        /// </summary>
        private readonly IProgress<string> propertyChanged;

		/// <summary>
		/// Base constructor for all derived classes to chain to.
		/// </summary>
		protected ViewModelBase()
		{
			// Create a mechanism to invoke the PropertyChanged event in the thread that this view model class has been created from.
			this.propertyChanged = new Progress<string>(propertyName => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)));
		}

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises the <see cref="E:PropertyChanged" /> event.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = "")
		{
			// The event is raised through Progress, so handlers run on the thread that built the
			// view model and not right away.
			this.propertyChanged.Report(propertyName);
		}

		/// <summary>
		/// Sets the value of the specified property and flags that the property has changed and raises the <see cref="ViewModelBase.PropertyChanged"/> event.
		/// </summary>
		/// <typeparam name="TProperty">The type of the t property.</typeparam>
		/// <param name="field">The field.</param>
		/// <param name="value">The value.</param>
		/// <param name="propertyName">Name of the property.</param>
		/// <returns><b>true</b> if the field is changed, <b>false</b> if it is not.</returns>
		protected bool SetProperty<TProperty>(ref TProperty field, TProperty value, [CallerMemberName]string propertyName = "")
		{
			// object.Equals copes with nulls and boxed value types, so setting the same value
			// raises no event.
			if (object.Equals(field, value))
			{
				// No change, no action.
				return false;
			}

			// The field is set before the event is queued, so handlers read the new value.
			field = value;
			this.OnPropertyChanged(propertyName);

			return true;
		}
	}
}
