/*
 * Three public string constants, each set to its own name, shared through a static class.
 */
namespace IxvoTia.Wo5.Sonstiges
{
    public static class ConfigIdFragment
    {
        public const string OrdnerRueckBreit = "OrdnerRueckBreit";
        public const string OrdnerRueckSchmal = "OrdnerRueckSchmal";
        public const string Standard = "Standard";
    }
}
