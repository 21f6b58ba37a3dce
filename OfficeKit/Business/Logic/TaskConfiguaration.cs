/*
 * Stores one task's configuration: the task type, the property accesses for its parameters, and
 * its flow connections as integers. The collection is a plain List with an array-copying
 * constructor.
 */
using System;
using System.Collections.Generic;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using IxvoTia.OfficeKit.Business.BusinessObjects;

namespace IxvoTia.OfficeKit.Business.Logic {
	public sealed class TaskConfigurationCollection : List<TaskConfiguration> {
		public TaskConfigurationCollection() {
		}

		public TaskConfigurationCollection(TaskConfiguration[] Array) : base(Array) {
		}
	}

	public sealed class TaskConfiguration {
		/// <summary>
		/// No field is initialized, so the lists and the type are null until assigned.
		/// </summary>
		List<IPropertyAccess> _Properties;
		Type _TaskType;
		List<int> _FlowConnections;

		public List<IPropertyAccess> Properties {
			get { return this._Properties; }
			set { this._Properties = value; }
		}
		public Type TaskType {
			get { return this._TaskType; }
			set { this._TaskType = value; }
		}
		public List<int> FlowConnections {
			get { return this._FlowConnections; }
			set { this._FlowConnections = value; }
		}
	}
}
