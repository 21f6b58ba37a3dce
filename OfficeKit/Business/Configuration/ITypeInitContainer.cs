namespace IxvoTia.OfficeKit.Business.Configuration {
}
