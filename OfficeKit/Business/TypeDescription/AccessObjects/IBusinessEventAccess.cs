namespace IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects {
	/// <summary>
	/// Unspecified is 0 and is the default for an unset category.
	/// </summary>
	public enum EventAccessCategory {
		Unspecified,
		/// <summary>
		/// The Sequenz descision wil be returned and the ParameterManager willl get an object as Parameter from this EventAccessor
		/// </summary>
		TriggerAction,
		Cancel,
		ProvideValue,
		ValidateValue,
		ValidateValueCancel,
		/// <summary>
		/// As a task's trigger category: accepts events of any category.
		/// </summary>
		None,
		NoEvent,
		View,
		PropertySource,
		ProvideValueEvent,
		Initialization,
		InitializedEvent,
		ChangedEvent,
		TriggeredEvent,
		NotifiedEvent,
		NullifiedEvent,
		NullifiedExternalEvent,
		UncategorizedEvents,
		Event,
		ComponentEvent,
		ControlEvent,
		LifeCycle,
		Normal,
		Binder,
		Properties,
		PropertyChange,
		PropertyChanged,
		UiEventOnValueChanged,
		UiEventSingleExec
	}

	public interface IBusinessEventAccess : IEventAccess, IAccess {
		IBusinessEventAccess CreateCopy();
	}
}
