using IxvoTia.OfficeKit.RemoteLoader;

namespace IxvoTia.Wo5.GUIBase {
    // when possible, none of the following calls to this internal class are explicit,
    // they are all implicit with AssemblyInfo using reflection
    internal static class RegisterWithAssemblyInfo {

        static RegisterWithAssemblyInfo(){
            AssemblyInfo.CacheCallingAssembly();  
        }

        internal static void Register()
        { }
    }
}
