/*
 * A serializable collection of event-access items whose design-time editor is named by its type
 * string.
 */
using System.ComponentModel;

using IxvoTia.Wo5.GUITools.Design;
using System;
using System.Drawing.Design;

using IxvoTia.OfficeKit.Business.TypeDescription;

namespace IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects
{
	[Editor("IxvoTia.Wo5.GUITools.Design.IAccessCollectionEditor", typeof(UITypeEditor)),
	Serializable]
	public class IEventAccessCollection : IAccessCollection<IEventAccess> {}
}
