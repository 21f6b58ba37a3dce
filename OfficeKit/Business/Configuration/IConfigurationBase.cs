using System.Windows.Forms;
using IxvoTia.OfficeKit.Business.TypeDescription;
using IxvoTia.OfficeKit.Business.TypeDescription.AccessObjects;
using IxvoTia.OfficeKit.Business.Logic;
using IxvoTia.OfficeKit.Business;

namespace IxvoTia.OfficeKit.Business.Configuration {
}
