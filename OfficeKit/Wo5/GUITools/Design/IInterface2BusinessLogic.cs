/*
 * Internal interfaces for objects that expose a settable owner, the collection that contains them,
 * or their LateBinder.
 */
using System;
using System.Collections.Generic;
using IxvoTia.OfficeKit.Business.Configuration;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using System.Collections;

namespace IxvoTia.Wo5.GUITools.Design {
	internal interface IOwnedList {
		Object Owner { get; set; }
	}

	internal interface IOwnedByList {
		ICollection ContainerList { get; set; }
	}

	internal interface IOwnedByLateBinder {
		IxvoTia.OfficeKit.Business.LateBinder LateBinder { get; set; }
	}
}
