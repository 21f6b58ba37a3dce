using System.Reflection;
using System.Runtime.InteropServices;

// Assembly-Informationen ###########################################################################################

// Allgemeine Informationen über eine Assembly werden über folgenden Satz von Attributen gesteuert.
// Ändern Sie diese Attributwerte um die Informationen zu ändern, die mit einer Assembly verknüpft sind.
[assembly: AssemblyDescription("")]
[assembly: AssemblyCulture("")]
#if DEBUG
[assembly: AssemblyConfiguration("Debug")]
#else
[assembly: AssemblyConfiguration("Relase")]
#endif

[assembly: AssemblyVersion("1.2.0.0")]
[assembly: AssemblyFileVersion("1.2.0.0")]
[assembly: AssemblyInformationalVersion("1.2.0.4")]

[assembly: Guid("179E697D-5A52-4e09-ADB5-B5019132808A")]

// Sichtbarkeit von Typen aus dieser Assembly für COM ##############################################

// Durch das Setzen von ComVisible auf "false" werden die Typen dieser Assembly unsichtbar für
// COM-Komponenten.  Falls Sie auf einen Typ in dieser Assembly von COM zugreifen müssen, sollten Sie
// das ComVisible-Attribut für diesen Typ auf "true" setzen.
[assembly: ComVisible(false)]
