using System;
using IxvoTia.OfficeKit.Remoting.Caching;
using System.ComponentModel;
using System.Reflection;

namespace IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects
{
	/// <summary>
	/// Descriptor collections are cached once per type in generic static slots, keyed by
	/// TypeDescriptor and the owner type.
	/// </summary>
	public static class OKTypeDescriptor
	{
		// TypeDescriptor is based upon Static/type Data (Properties, Events, Converters, Site/Extensions...)
		// TypeDescriptor utilizes a strongly typed Cache (StaticCache)

		public delegate PropertyDescriptorCollection GetPropertyCollectionDelegate();

		/// <summary>
		/// Open generic definition of GetProperties&lt;T&gt;, closed over a runtime Type on each
		/// call.
		/// </summary>
		static MethodInfo GetPropertiesGenDef = new GetPropertyCollectionDelegate(GetProperties<Object>).Method.GetGenericMethodDefinition();
		/// <summary>
		/// static, optimized version of TD.GetProperties; provides delegate caching for call construction
		/// </summary>
		/// <param name="type">Type to get Properties of</param>
		/// <returns>PropertyDescriptorCollection, as normal</returns>
		public static PropertyDescriptorCollection GetProperties(Type type)
		{
			// MakeGenericMethod and Invoke run on every call, so only the TypeDescriptor query is
			// cached, not the reflection cost.
			return (PropertyDescriptorCollection)GetPropertiesGenDef.MakeGenericMethod(type).Invoke(null, null);
		}

		/// <summary>
		/// static, optimized version of TD.GetProperties; provides strong type infos to compiler/runtime
		/// </summary>
		/// <typeparam name="TOwner">Type to get Properties of</typeparam>
		/// <returns>PropertyDescriptorCollection, as normal</returns>
		public static PropertyDescriptorCollection GetProperties<TOwner>()
		{
			// Filled on first use; two threads racing here may both compute the collection, and
			// the last one stored wins.
			if (!StaticCache<Ctxt<TypeDescriptor, TOwner>, PropertyDescriptorCollection>.IsValid)
				StaticCache<Ctxt<TypeDescriptor, TOwner>, PropertyDescriptorCollection>.CachedValue = GetPropertiesImp<TOwner>();

			return StaticCache<Ctxt<TypeDescriptor, TOwner>, PropertyDescriptorCollection>.CachedValue;
		}
		private static PropertyDescriptorCollection GetPropertiesImp<T1>()
		{
			return TypeDescriptor.GetProperties(typeof(T1));
		}

		/// <summary>
		/// static Method to get a PropertyDescriptor of a Type by name
		/// </summary>
		public static PropertyDescriptor GetProperty(Type type, string name)
		{
			var aDescriptorCollection = GetProperties(type);
			if (aDescriptorCollection == null) return null;

			// The name lookup is case-sensitive and returns null for an unknown name.
			return aDescriptorCollection[name];
		}


		public delegate EventDescriptorCollection GetEventCollectionDelegate();

		/// <summary>
		/// Same per-type caching scheme as for properties, applied to events.
		/// </summary>
		static MethodInfo GetEventsGenDef = new GetEventCollectionDelegate(GetEvents<Object>).Method.GetGenericMethodDefinition();
		public static EventDescriptorCollection GetEvents(Type type)
		{
			return (EventDescriptorCollection)GetEventsGenDef.MakeGenericMethod(type).Invoke(null, null);
		}

		public static EventDescriptorCollection GetEvents<TOwner>()
		{
			if (!StaticCache<Ctxt<TypeDescriptor, TOwner>, EventDescriptorCollection>.IsValid)
				StaticCache<Ctxt<TypeDescriptor, TOwner>, EventDescriptorCollection>.CachedValue = GetEventsImp<TOwner>();

			return StaticCache<Ctxt<TypeDescriptor, TOwner>, EventDescriptorCollection>.CachedValue;
		}
		private static EventDescriptorCollection GetEventsImp<T1>()
		{
			return TypeDescriptor.GetEvents(typeof(T1));
		}

		public static EventDescriptor GetEvent(Type type, string name)
		{
			var aDescriptorCollection = GetEvents(type);
			if (aDescriptorCollection == null) return null;

			return aDescriptorCollection[name];
		}
	}
}
