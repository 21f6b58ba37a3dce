/*
 * Builds, for a business object, the sets of access objects the type description works with:
 * plain, detail and choice property accesses plus event accesses, held together in a
 * BusinessAccessSources. CreateBusinessAccessCollections binds them straight to the object, while
 * CreateChildBusinessAccessCollections goes through an IBusinessTypeDescriptorProvider and its
 * owner. When that owner implements IBusinessTypeDescriptorForward, it picks a forwarding creator.
 * Both paths end in CreateCollections, which classifies each property by its attributes. It then
 * asks the chosen IAccessObjectCreator for the matching access object and, for sorted properties,
 * for one event per event type. The getters and the static methods of BusinessAccessSources are
 * the public way to reach the result.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using static IxvoTia.OfficeKit.Business.BusinessObjects.BusinessClassBase;
using IxvoTia.OfficeKit.Business.BusinessObjects;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using System.Windows.Forms;
using static IxvoTia.OfficeKit.Shared.DataRowErrorHandling;

namespace IxvoTia.OfficeKit.Business.TypeDescription
{
    /// <summary>
    /// Diese Klasse stellt für die Klassen <see cref="PropertyBasedBusinessClassBase"/> und <see cref="GUIBusinessClassBase"/>
    /// die Eigenschaften- und Ereignisinformationen über die jeweilige konkrete Business-Klasse bereit.
    /// </summary>
    /// <remarks>Die Ereignisse der jeweiligen Business-Klasse können in einem <see cref="BusinessEventArrays"/>-Objekt
    /// verwaltet werden. Dies dient vorrangig der Vermeidung einer Vielzahl von Objektreferenzen und damit einem geringeren
    /// Verbrauch an Arbeitsspeicher.</remarks>
    public static class
            BusinessTypeDescriptor //der Name BusinessTypeDescriptor ist zur Unterscheidung von TypeDescriptionProvider (in GUITools) notwendig
    {
        /// <summary>
        /// Used as BitVector32 masks, not bit positions: 1 and 2 are separate bits, so a further
        /// flag would need mask 4, since 3 would read both existing bits at once.
        /// </summary>
        private const int HasEventArrays = 1;
        private const int IsChoiceClientWithoutItems = 2;

        /// <summary>
        /// Direct case: every access object is created against Client itself, and property event
        /// names keep the full property name.
        /// </summary>
        internal static BusinessAccessSources CreateBusinessAccessCollections(Object Client)
        {
            return CreateCollections(new DirectAccessObjectCreator(Client), Client);
        }

        /// <summary>
        /// The collections describe the provider's owner, not the provider. Owners implementing
        /// IBusinessTypeDescriptorForward get the creator that skips names on the provider's path
        /// and resolves forwarded event arrays.
        /// </summary>
        internal static BusinessAccessSources CreateChildBusinessAccessCollections(IBusinessTypeDescriptorProvider Provider)
        {
            Object o = Provider.GetOwner();
            if (o is IBusinessTypeDescriptorForward)
            {
                return CreateCollections(new IndirectForwardingAccessObjectCreator(Provider), o);
            }
            else
            {
                return CreateCollections(new IndirectAccessObjectCreator(Provider), o);
            }
        }

        private static BusinessAccessSources CreateCollections(IAccessObjectCreator Creator, Object Client)
        {
            BusinessAccessSources BTDSources = new BusinessAccessSources();

            // HasEventArrays decides whether per-property events are created below;
            // IsChoiceClientWithoutItems can only be set for a forwarding ChoiceBusinessObject
            // with nothing selected.
            BitVector32 Flags = TestClientForEventArrays(Client);

            bool TestForEvents = Flags[HasEventArrays];

            Object tmpClient = null;
            // A choice object without a selection gets a temporary entry that is selected while
            // its members are read; the finally block removes it and clears Selected again, also
            // when an exception is thrown.
            if (Flags[IsChoiceClientWithoutItems])
            {
                // füge einen Choiceeintrag für die statische Nutzung hinzu
                tmpClient = ((ChoiceBusinessObject)Client).Choices.AddNew();
                ((ChoiceBusinessObject)Client).Selected
                        = ((ChoiceBusinessObject)Client).Choices.BOs[0];
            }
            try
            {
                PropertyInfo[] ClientProperties;
                EventInfo[] ClientEvents;

                // An object that supplies its own property and event lists replaces reflection;
                // otherwise all public properties and events of the runtime type are examined.
                if (Client is IBusinessTypeDescriptorSources)
                {
                    ClientProperties = ((IBusinessTypeDescriptorSources)Client).GetProperties();
                    ClientEvents = ((IBusinessTypeDescriptorSources)Client).GetObjectEvents();
                }
                else
                {
                    Type ClientType = Client.GetType();
                    ClientProperties = ClientType.GetProperties();
                    ClientEvents = ClientType.GetEvents();
                }

                int SortBase = -1;
                int SortIndex;

                // Eigenschaften
                foreach (PropertyInfo pi in ClientProperties)
                {
                    // -1 marks a property without BusinessPropertySortingIndexAttribute; otherwise
                    // the attribute's Position, looked up with inheritance, is used.
                    SortIndex = -1;


                    BusinessPropertySortingIndexAttribute sortingIndex
                            = System.Attribute.GetCustomAttribute(pi, typeof(BusinessPropertySortingIndexAttribute), true)
                                as BusinessPropertySortingIndexAttribute;
                    if (sortingIndex != null)
                    {
                        SortIndex = sortingIndex.Position;
                    }


                    // The attribute checks run in a fixed order: list content first, then choice,
                    // then BusinessProperty, so a property carrying both the choice and the
                    // BusinessProperty attribute becomes a choice access only. Properties with
                    // none of the three, or for which the creator returns null, are skipped and
                    // get no events.
                    IBusinessPropertyAccess PropertyAccess = null;
                    List<BusinessEventArrays.EventTypes> eTypes = new List<BusinessEventArrays.EventTypes>();
                    /*
                     * Das Attribut ListContentType kann zusätzlich zum Attribut BusinessProperty vergeben werden.
                     * Es ignoriert aber das BusinessPropertyAttribute.
                     * */
                    if (System.Attribute.IsDefined(pi, typeof(ListContentTypeAttribute), true))
                    {
                        PropertyAccess = Creator.GetParentProperty(pi);
                        if (PropertyAccess == null) continue;
                        BTDSources.DetailPropAccesses.Add(PropertyAccess);

                        // Detail properties get default, afterGet and contentChanged event types.
                        eTypes.AddRange(new BusinessEventArrays.EventTypes[] {
                                   default(BusinessEventArrays.EventTypes),
                                   BusinessEventArrays.EventTypes.afterGet,
                                   BusinessEventArrays.EventTypes.contentChanged
                                });
                    }
                    else if (System.Attribute.IsDefined(pi, typeof(BusinessChoicePropertyAttribute), true))
                    {
                        PropertyAccess = Creator.GetParentProperty(pi);
                        if (PropertyAccess == null) continue;
                        BTDSources.ChoicePropAccesses.Add(PropertyAccess);

                        // Choice properties additionally get afterChange, giving four event types
                        // before the validation pair.
                        eTypes.AddRange(new BusinessEventArrays.EventTypes[] {
                                   default(BusinessEventArrays.EventTypes),
                                   BusinessEventArrays.EventTypes.afterGet,
                                   BusinessEventArrays.EventTypes.afterChange,
                                   BusinessEventArrays.EventTypes.contentChanged
                                });
                    }
                    else if (System.Attribute.IsDefined(pi, typeof(BusinessPropertyAttribute), true))
                    {
                        // Plain properties use GetProperty; only detail and choice properties use
                        // GetParentProperty.
                        PropertyAccess = Creator.GetProperty(pi);
                        if (PropertyAccess == null) continue;
                        BTDSources.PropAccesses.Add(PropertyAccess);

                        // A plain property's event types follow its accessors: a read/write
                        // property gets default, afterGet, beforeChange and afterChange, then
                        // validated and validating, six in all; a read-only or write-only one gets
                        // four.
                        if (PropertyAccess.hasReadAccess)
                        {
                            eTypes.AddRange(new BusinessEventArrays.EventTypes[] {
                                    default(BusinessEventArrays.EventTypes),
                                    BusinessEventArrays.EventTypes.afterGet
                                });
                        }
                        if (PropertyAccess.hasWriteAccess)
                        {
                            eTypes.AddRange(new BusinessEventArrays.EventTypes[] {
                                    BusinessEventArrays.EventTypes.beforeChange,
                                    BusinessEventArrays.EventTypes.afterChange
                                });
                        }
                    }
                    else { continue; }

                    // Every accepted property ends its list with validated and validating,
                    // whatever its kind.
                    eTypes.AddRange(new BusinessEventArrays.EventTypes[] {
                            BusinessEventArrays.EventTypes.validated,
                            BusinessEventArrays.EventTypes.validating
                        });

                    // globale Sortierungsreihenfolge, wird in der BO an der Property gesetzt
                    // - wichtig für das CaptionBinding, übertragen in die PropertyDescriptor, gelesen in
                    //   PropertyDescriptorCollection.Sort, PropertyDescriptorCollection.Find und PropertyDescriptor.Comparison
                    ((IBusinessPropertyAccessInternal)PropertyAccess).SortIndex = SortIndex;

                    if (sortingIndex != null) // wird für die statische Sortierreihenfolge verwendet (Klasse StaticPropertyDescriptorGetter, Methode GetProperties)
                    {
                        SortIndex = sortingIndex.Position;
                        if (SortIndex > SortBase) SortBase = SortIndex;

                        // Per-property events exist only for properties with a sorting index and
                        // only when the client, or one of its forwarded objects, offers
                        // IBusinessEventArrays; unsorted properties get none.
                        if (TestForEvents)
                        {
                            String eName;
                            IBusinessEventArrays BEA;
                            foreach (BusinessEventArrays.EventTypes et in eTypes)
                            {
                                // One event access per collected event type. The name joins the
                                // property name and the enum name, so property Amount and afterGet
                                // give Amount_afterGet with the direct creator. The event info
                                // comes from the event arrays the creator resolves for this
                                // property and carries the sort position.
                                eName = Creator.BuildOwnedEventName(PropertyAccess.Name, Enum.GetName(typeof(BusinessEventArrays.EventTypes), et));
                                BEA = Creator.GetBusinessEventArrays(PropertyAccess);
                                BTDSources.EventAccesses.Add(
                                        Creator.GetEvent(BEA.GetEventInfo(eName, et, SortIndex), PropertyAccess)
                                    );
                            }
                        }
                    }
                }

                // Events declared by the client itself are added after the property events; the
                // forwarding creator drops those whose name is on the provider's path.
                foreach (EventInfo ei in ClientEvents)
                {
                    BusinessEventAccess EventAccess = Creator.GetEvent(ei);
                    if (EventAccess == null) continue;
                    BTDSources.EventAccesses.Add(EventAccess);
                }

            }
            finally
            {
                // Removing the temporary entry and resetting Selected to null restores the choice
                // object to having no selection, as the flag required beforehand.
                if (tmpClient != null)
                {
                    ((ChoiceBusinessObject)Client).Choices.Remove(tmpClient);
                    ((ChoiceBusinessObject)Client).Selected = null;
                }
            }
            return BTDSources;
        }

        /// <summary>
        /// Direct IBusinessEventArrays implementers always report event arrays; forwarding objects
        /// report them when at least one result of TestForInterface exists. Any other client leaves
        /// both flags false.
        /// </summary>
        private static BitVector32 TestClientForEventArrays(Object Client)
        {
            BitVector32 Flags = new BitVector32();
            if (Client is IBusinessEventArrays)
            {
                Flags[HasEventArrays] = true;
            }
            else if (Client is IBusinessTypeDescriptorForward)
            {
                // Only the count of the TestForInterface result is used: any non-zero count sets
                // the flag.
                Flags[HasEventArrays] = ((IBusinessTypeDescriptorForward)Client).TestForInterface<IBusinessEventArrays>().Count > 0;
                Flags[IsChoiceClientWithoutItems]
                        = (Client is ChoiceBusinessObject) && ((ChoiceBusinessObject)Client).Selected == null;
            }
            return Flags;
        }

        /// <summary>
        /// Liefert die Eigenschaften-Zugriffscollection <see cref="IBusinessPropertyAccessCollection"/> für die
        /// von dieser Klasse verwaltete Business-Klasse.
        /// </summary>
        public static IBusinessPropertyAccessCollection GetProperties(BusinessAccessSources Sources)
        {
            // Returns the collection held by Sources itself, not a copy, so changes made by the
            // caller show in Sources.
            return Sources.PropAccesses;
        }

        /// <summary>
        /// Liefert die Eigenschaften-Zugriffscollection <see cref="IBusinessPropertyAccessCollection"/> für alle
        /// internen Business-Klassen, die zur von dieser Klasse verwalteten Business-Klasse verknüpft sind.
        /// </summary>
        public static IBusinessPropertyAccessCollection GetDetailProperties(BusinessAccessSources Sources)
        {
            // Same sharing as GetProperties; holds the properties carrying
            // ListContentTypeAttribute.
            return Sources.DetailPropAccesses;
        }

        /// <summary>
        /// Liefert die Eigenschaften-Zugriffscollection <see cref="IBusinessPropertyAccessCollection"/> für alle
        /// Choice-Business-Klassen, die zur von dieser Klasse verwalteten Business-Klasse verknüpft sind.
        /// </summary>
        public static IBusinessPropertyAccessCollection GetChoiceProperties(BusinessAccessSources Sources)
        {
            // Holds the BusinessChoiceProperty properties that carried no ListContentType
            // attribute.
            return Sources.ChoicePropAccesses;
        }

        /// <summary>
        /// Liefert die Ereignisse-Zugriffscollection <see cref="IBusinessEventAccessCollection"/> für die
        /// von dieser Klasse verwaltete Business-Klasse.
        /// </summary>
        public static IBusinessEventAccessCollection GetEvents(BusinessAccessSources Sources)
        {
            // Holds per-property events first, then the client's own events, in the order
            // CreateCollections added them.
            return Sources.EventAccesses;
        }

        /// <summary>
        /// Verweis auf die enthaltenen Access-Collections. Objekte werden nur über die Methoden in <see cref="BusinessTypeDescriptor"/> gebildet.
        /// Die Getter-Methoden in <see cref="BusinessTypeDescriptor"/> erlauben das gezielte Abrufen einzelner Access-Collections.
        /// </summary>
        public sealed class BusinessAccessSources
        {
            /// <summary>
            /// Filled by CreateCollections and JoinSources; all four collections are created empty
            /// by the constructor.
            /// </summary>
            internal IBusinessPropertyAccessCollection PropAccesses;
            internal IBusinessPropertyAccessCollection DetailPropAccesses;
            internal IBusinessPropertyAccessCollection ChoicePropAccesses;
            internal IBusinessEventAccessCollection EventAccesses;

            internal BusinessAccessSources()
            {
                PropAccesses = new IBusinessPropertyAccessCollection();
                DetailPropAccesses = new IBusinessPropertyAccessCollection();
                ChoicePropAccesses = new IBusinessPropertyAccessCollection();
                EventAccesses = new IBusinessEventAccessCollection();
            }

            /// <summary>
            /// Erfragt die Interessensquellen für die Business-Objekt-Hierarchie ab Provider.GetOwner() in Abwärtsrichtung.
            /// </summary>
            /// <remarks>
            /// Es wird hierbei zwischen Owner-Objekten differenziert. Der mit GetOwner abgerufene Owner implementiert die Schnittstelle
            /// IBusinessTypeDescriptorProvider. IBusinessTypeDescriptorProvider gibt auch die auf dieses Objekt bezogenen
            /// Hierarchietiefen an. Damit kann die Verschachtelungstiefe von IBusinessTypeDescriptorProvider-Objekten durch die Kombination von
            /// IBusinessTypeDescriptorProvider-GetOwner und anschließenden Abruf von BusinessAccessSources via BusinessTypeDescriptorSources.CreateChildSources
            /// nachverfolgt werden. Der Owner wird zudem auf eine Implementierung der Schnittstelle IBusinessTypeDescriptorForward überprüft -
            /// beim Vorhandensein von IBusinessTypeDescriptorForward wird anstelle des GetOwner des IBusinessTypeDescriptorProvider das von
            /// der IBusinessTypeDescriptorForward-Schnittstelle referenzierte Objekt für die Ermittlung der BusinessAccessSources angewendet
            /// (Methode IBusinessTypeDescriptorForward.GetMasterObject).</remarks>
            /// <param name="Provider">IBusinessTypeDescriptorProvider als Quelle für die Business-Objekt-Hierarchie/-Verknüpfung</param>
            /// <returns>BusinessAccessSources für IBusinessTypeDescriptorProvider.GetOwner (ggf. IBusinessTypeDescriptorForward.GetMasterObject)</returns>
            public static BusinessAccessSources CreateChildSources(IBusinessTypeDescriptorProvider Provider)
            {
                return BusinessTypeDescriptor.CreateChildBusinessAccessCollections(Provider);
            }

            /// <summary>
            /// Public entry for the direct case: access objects are bound to Owner itself.
            /// </summary>
            public static BusinessAccessSources CreateSources(object Owner)
            {
                return BusinessTypeDescriptor.CreateBusinessAccessCollections(Owner);
            }

            /// <summary>
            /// Builds a new object holding the property, choice and detail accesses of
            /// FirstSources, then those of SecondSources. Event accesses are not copied, so
            /// EventAccesses of the result stays empty here.
            /// </summary>
            internal static BusinessAccessSources JoinSources(BusinessAccessSources FirstSources, BusinessAccessSources SecondSources)
            {
                BusinessAccessSources Sources = new BusinessAccessSources();
                foreach (IBusinessPropertyAccess PropertyAccess in FirstSources.PropAccesses)
                {
                    Sources.PropAccesses.Add(PropertyAccess);
                }
                foreach (IBusinessPropertyAccess PropertyAccess in FirstSources.ChoicePropAccesses)
                {
                    Sources.ChoicePropAccesses.Add(PropertyAccess);
                }
                foreach (IBusinessPropertyAccess PropertyAccess in FirstSources.DetailPropAccesses)
                {
                    Sources.DetailPropAccesses.Add(PropertyAccess);
                }
                foreach (IBusinessPropertyAccess PropertyAccess in SecondSources.PropAccesses)
                {
                    Sources.PropAccesses.Add(PropertyAccess);
                }
                foreach (IBusinessPropertyAccess PropertyAccess in SecondSources.ChoicePropAccesses)
                {
                    Sources.ChoicePropAccesses.Add(PropertyAccess);
                }
                foreach (IBusinessPropertyAccess PropertyAccess in SecondSources.DetailPropAccesses)
                {
                    Sources.DetailPropAccesses.Add(PropertyAccess);
                }
                return Sources;
            }
        }


        /// <summary>
        /// Strategy used by CreateCollections: each implementation decides which object the access
        /// objects are bound to, how property event names are formed and where the event arrays are
        /// found. A null result from a getter tells CreateCollections to skip that member.
        /// </summary>
        private interface IAccessObjectCreator
        {
            ParentBusinessPropertyAccess GetParentProperty(PropertyInfo Property);

            BusinessPropertyAccess GetProperty(PropertyInfo Property);

            BusinessEventAccess GetEvent(EventInfo Event);

            BusinessEventAccess GetEvent(EventInfo Event, IBusinessPropertyAccess ParentPropertyAccess);

            string BuildOwnedEventName(string OwnerName, string postfix);

            IBusinessEventArrays GetBusinessEventArrays(IBusinessPropertyAccess ParentPropertyAccess);
        }

        /// <summary>
        /// Binds every access object to one fixed owner object, and casts that owner to
        /// IBusinessEventArrays when event arrays are needed.
        /// </summary>
        private sealed class DirectAccessObjectCreator : IAccessObjectCreator
        {
            private Object Owner;

            internal DirectAccessObjectCreator(Object Owner)
            {
                this.Owner = Owner;
            }

            ParentBusinessPropertyAccess IAccessObjectCreator.GetParentProperty(PropertyInfo Property)
            {
                return new ParentBusinessPropertyAccess(Property, Owner);
            }

            BusinessPropertyAccess IAccessObjectCreator.GetProperty(PropertyInfo Property)
            {
                return new BusinessPropertyAccess(Property, Owner);
            }

            BusinessEventAccess IAccessObjectCreator.GetEvent(EventInfo Event)
            {
                return new BusinessEventAccess(Event, Owner);
            }

            BusinessEventAccess IAccessObjectCreator.GetEvent(EventInfo Event, IBusinessPropertyAccess ParentPropertyAccess)
            {
                return new BusinessEventAccess(Event, ParentPropertyAccess, Owner);
            }

            string IAccessObjectCreator.BuildOwnedEventName(string OwnerName, string postfix)
            {
                // Keeps the full name: Amount and afterChange give Amount_afterChange.
                return OwnerName + "_" + postfix;
            }

            IBusinessEventArrays IAccessObjectCreator.GetBusinessEventArrays(IBusinessPropertyAccess ParentPropertyAccess)
            {
                // Throws InvalidCastException if the owner does not implement
                // IBusinessEventArrays.
                return (IBusinessEventArrays)Owner;
            }

        }

        /// <summary>
        /// Binds access objects to a provider instead of an object; event arrays come from
        /// Provider.GetOwner() at call time.
        /// </summary>
        private sealed class IndirectAccessObjectCreator : IAccessObjectCreator
        {
            private IBusinessTypeDescriptorProvider Provider;

            internal IndirectAccessObjectCreator(IBusinessTypeDescriptorProvider Provider)
            {
                this.Provider = Provider;
            }

            ParentBusinessPropertyAccess IAccessObjectCreator.GetParentProperty(PropertyInfo Property)
            {
                return new ParentBusinessPropertyAccess(Provider, Property);
            }

            BusinessPropertyAccess IAccessObjectCreator.GetProperty(PropertyInfo Property)
            {
                return new BusinessPropertyAccess(Provider, Property);
            }

            BusinessEventAccess IAccessObjectCreator.GetEvent(EventInfo Event)
            {
                return new BusinessEventAccess(Provider, Event);
            }

            BusinessEventAccess IAccessObjectCreator.GetEvent(EventInfo Event, IBusinessPropertyAccess ParentPropertyAccess)
            {
                return new BusinessEventAccess(Provider, Event, ParentPropertyAccess);
            }

            string IAccessObjectCreator.BuildOwnedEventName(string OwnerName, string postfix)
            {
                // Keeps only the text after the last dot: Customer.Address.City with afterGet
                // gives City_afterGet; without a dot LastIndexOf returns -1 and the whole name is
                // kept.
                return OwnerName.Substring(OwnerName.LastIndexOf('.') + 1) + "_" + postfix;
            }

            IBusinessEventArrays IAccessObjectCreator.GetBusinessEventArrays(IBusinessPropertyAccess ParentPropertyAccess)
            {
                return (IBusinessEventArrays)Provider.GetOwner();
            }

        }

        /// <summary>
        /// Like the indirect creator, but for owners that forward to other objects: members named
        /// like a segment of the provider's path are left out, and events of forwarded properties
        /// are tied to the forwarded object.
        /// </summary>
        private sealed class IndirectForwardingAccessObjectCreator : IAccessObjectCreator
        {
            private List<String> PathParts;
            private IBusinessTypeDescriptorProvider Provider;

            internal IndirectForwardingAccessObjectCreator(IBusinessTypeDescriptorProvider Provider)
            {
                this.Provider = Provider;
                // GetPath is split on dots once, so Order.Customer gives Order and Customer; a
                // property or event with either name is then skipped by returning null.
                PathParts = new List<string>(this.Provider.GetPath().Split(new char[] { '.' }));
            }

            ParentBusinessPropertyAccess IAccessObjectCreator.GetParentProperty(PropertyInfo Property)
            {
                return PathParts.Contains(Property.Name)
                        ? null : new ParentBusinessPropertyAccess(Provider, Property);
            }

            BusinessPropertyAccess IAccessObjectCreator.GetProperty(PropertyInfo Property)
            {
                return PathParts.Contains(Property.Name)
                        ? null : new BusinessPropertyAccess(Provider, Property);
            }

            BusinessEventAccess IAccessObjectCreator.GetEvent(EventInfo Event)
            {
                return PathParts.Contains(Event.Name)
                        ? null : new BusinessEventAccess(Provider, Event);
            }

            BusinessEventAccess IAccessObjectCreator.GetEvent(EventInfo Event, IBusinessPropertyAccess ParentPropertyAccess)
            {
                // Event names that match a path segment are dropped here too, before any
                // forwarding info is read.
                if (PathParts.Contains(Event.Name)) return null;
                else
                {
                    // A non-null forwarding property info means the property lives on a forwarded
                    // object, so the event is wrapped with that object's identity index.
                    ForwardingPropertyInfo PropertyInfo = ((IBusinessPropertyAccessInternal)ParentPropertyAccess).GetPropertyInfo();
                    return PropertyInfo == null
                            ? new BusinessEventAccess(Provider, Event, ParentPropertyAccess)
                            : new BusinessEventAccess(Provider, new ForwardingEventInfo(Event, PropertyInfo.ForwardObjectIdentityIndex),
                                                                        ParentPropertyAccess);
                }
            }

            string IAccessObjectCreator.BuildOwnedEventName(string OwnerName, string postfix)
            {
                return OwnerName.Substring(OwnerName.LastIndexOf('.') + 1) + "_" + postfix;
            }

            IBusinessEventArrays IAccessObjectCreator.GetBusinessEventArrays(IBusinessPropertyAccess ParentPropertyAccess)
            {
                // Event arrays of a forwarded property come from the forwarded object at its
                // identity index; otherwise the owner itself must implement IBusinessEventArrays.
                ForwardingPropertyInfo PropertyInfo = ((IBusinessPropertyAccessInternal)ParentPropertyAccess).GetPropertyInfo();
                Object o = Provider.GetOwner();
                return PropertyInfo == null
                        ? (IBusinessEventArrays)o
                        : (IBusinessEventArrays)((IBusinessTypeDescriptorForward)o).GetForwardObject(PropertyInfo.ForwardObjectIdentityIndex);
            }

        }
    }
}
