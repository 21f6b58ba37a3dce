/*
 * Design-time dropdown for choosing an event name from the Owner of the edited IGUIEventAccess.
 * The owner's events are listed grouped by category, with a header entry before each group. The
 * current event is preselected when it is found, and the picked name is returned; otherwise the
 * value comes back unchanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design.Behavior;
using System.Reflection;

using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;

namespace IxvoTia.Wo5.GUITools.Design {
	internal sealed class EventDescriptorEditor : UITypeEditor {
		public EventDescriptorEditor() {

		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
			// Non-string values, and the name "ValueChanged", are returned without opening the
			// dropdown.
			if ((value != null) && (value.GetType() != typeof(string))) return value;

			if ((string)value == "ValueChanged") { return value; }

			IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService) provider.GetService(typeof(IWindowsFormsEditorService));
			if (edSvc != null) {
				// The edited instance must be an IGUIEventAccess, otherwise this cast throws.
				IGUIEventAccess pAccess = (IGUIEventAccess) context.Instance;
				Component owner = pAccess.Owner;
				if (owner != null) {
					EventDescriptorCollection eds = TypeDescriptor.GetEvents(owner);
					Dictionary<string, List<NameNType>> categoryGroups = new Dictionary<string, List<NameNType>>();
					List<NameNType> Ds = new List<NameNType>();

					string EventCategory;
					foreach (EventDescriptor ED in eds) {
						EventCategory = String.IsNullOrEmpty(ED.Category) ? "no Category" : ED.Category;
						if (!categoryGroups.ContainsKey(EventCategory)) categoryGroups.Add(EventCategory, new List<NameNType>());
						categoryGroups[EventCategory].Add(new NameNType(ED.Name, ED.EventType, ED.Description));
					}
					// Flattens the groups in dictionary order. For example, Action{Click} and
					// Focus{Enter, Leave} give [Action, Click, Focus, Enter, Leave].
					foreach (KeyValuePair<string, List<NameNType>> categoryGroup in categoryGroups) {
						Ds.Add(new NameNType(categoryGroup.Key));
						foreach (NameNType edName in categoryGroup.Value) {
							Ds.Add(edName);
						}
					}

					GridDropDown ddL = null;
					{
						EventDescriptor temp;
						if (value != null) {
							temp = eds[(string)value];
							if (temp != null) {
								int index = Ds.IndexOf(new NameNType(temp.Name, temp.EventType));
								// Index 0 is always a category header, so only a positive match
								// preselects. A miss returns -1 and falls back to no preselection.
								if (index > 0) {
									ddL = new GridDropDown(index,edSvc);
								}
							}
						}
						if (ddL == null)
							ddL = new GridDropDown(edSvc);
					}
					ddL.DataSource = Ds;
					edSvc.DropDownControl(ddL);
					int NewSelection = ddL.Selection;
					// A selection of -1 means nothing was picked, so the incoming value is kept.
					if (NewSelection > -1)
						value = Ds[NewSelection].Name;
				}
			}

			return value;
		}
		public override bool IsDropDownResizable {
			get {
				return true;
			}
		}
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			return UITypeEditorEditStyle.DropDown;
		}
		public override bool GetPaintValueSupported(ITypeDescriptorContext context) {
			return false;
		}
	}
}
