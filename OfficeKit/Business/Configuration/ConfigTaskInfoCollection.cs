using System;
using System.Collections.Generic;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using IxvoTia.OfficeKit.Business.Logic;

namespace IxvoTia.OfficeKit.Business.Configuration
{
	[Serializable]
	public sealed class ConfigTaskInfoCollection : IAccessCollection<ConfigTaskInfo>
	{
		public ConfigTaskInfoCollection(Dictionary<string, Type> AvailableTaskTypes)
		{
			foreach (KeyValuePair<string, Type> TaskReference in AvailableTaskTypes)
			{
				try
				{
					// Each task type needs a public parameterless constructor; types that throw
					// here are left out without any message.
					ITask TaskInstance = (ITask)Activator.CreateInstance(TaskReference.Value);
					ConfigTaskInfo CTFItem = new ConfigTaskInfo(TaskInstance,
																 TaskReference.Value.Assembly.FullName,
																 TaskReference.Value.FullName);
					this.Add(CTFItem);
				}
				catch
				{
					// task could not be initialized, so shouldnt be shown at all (no need for display only feature)
				}
			}
		}
	}
}
