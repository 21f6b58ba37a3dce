/*
 * Manages handlers for events kept in arrays, addressed by an event type index plus an event index
 * within that type. Every call also accepts a BusinessEventArrays.EventTypes value, which
 * MapToEventTypeIndex converts to that numeric type index.
 */
using System;
using System.Reflection;

using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;

namespace IxvoTia.OfficeKit.Business.TypeDescription {
	public interface IBusinessEventArrays {
		void AddHandler(int EventTypeIndex, int EventIndex, Delegate Handler);
		void AddHandler(BusinessEventArrays.EventTypes EventType, int EventIndex, Delegate Handler);
		void RemoveHandler(int EventTypeIndex, int EventIndex, Delegate Handler);
		void RemoveHandler(BusinessEventArrays.EventTypes EventType, int EventIndex, Delegate Handler);
		void RaiseEvent(int EventTypeIndex, int EventIndex, EventArgs Args);

		/// <summary>
		/// The event args type depends only on the type index, so it is shared by all events of one
		/// type.
		/// </summary>
		Type GetEventArgsType(int EventTypeIndex);
		int MapToEventTypeIndex(BusinessEventArrays.EventTypes ArrayEventType);

		EventInfo GetEventInfo(string Name, int EventTypeIndex, int EventIndex);
		EventInfo GetEventInfo(string Name, BusinessEventArrays.EventTypes ArrayEventType, int EventIndex);
	}
}
