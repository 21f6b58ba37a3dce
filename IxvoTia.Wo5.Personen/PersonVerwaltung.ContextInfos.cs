namespace IxvoTia.Wo5.Personen
{
    public sealed partial class PersonVerwaltung
    {
        // The address window attaches no context information of its own; the base window's
        // handling (OnContextInformation) applies.
        private void AttachContextInfos()
        {
        }
    }
}
