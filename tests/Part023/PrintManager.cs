/*
 * Loads the print plugin into an AppDomain of its own and drives its internal types by reflection
 * from a MarshalByRefObject created inside that domain, so the tests only receive plain values
 * that cross the boundary. The constructor creates the domain on the current base directory and
 * unwraps an Inside there. Dispose unloads it, together with everything loaded into it. Inside
 * loads the plugin DLL from the install folder when its fields are initialised, then hooks
 * AssemblyResolve so the plugin's dependencies are found there too. T, New, Call, Get and Set are
 * the reflection helpers that the other parts of Inside build on.
 */
using System;
using System.IO;
using System.Reflection;

namespace IxvoTia.Tests.Part023
{
    /// <summary>023 loaded from the install in a domain of its own, as the loader does; calls return plain values.</summary>
    public sealed partial class PrintManagerTests : IDisposable
    {
        readonly AppDomain Domain;
        public readonly Inside In;

        public PrintManagerTests()
        {
            Domain = AppDomain.CreateDomain("Part023", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            // In is a proxy: each call on it runs inside Domain, and its results are copied back
            // into the test's domain.
            In = (Inside)Domain.CreateInstanceAndUnwrap(typeof(Inside).Assembly.FullName, typeof(Inside).FullName);
        }

        public void Dispose()
        {
            AppDomain.Unload(Domain);
        }

        public sealed partial class Inside : MarshalByRefObject
        {
            /// <summary>
            /// Lets the helpers reach private and static members as well as public instance ones.
            /// </summary>
            const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            static readonly string Install = Part005.Wo5Database.InstallDir;
            readonly Assembly Part = Assembly.LoadFrom(Path.Combine(Install, "Plugins", "023_IxvoTia", "IxvoTia.Wo5.PrintManager.dll"));

            public Inside()
            {
                // the stand-ins (combit.ListLabel12) are in the install folder
                AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
                {
                    // Resolves by simple name only, so version and culture are ignored and the
                    // file must sit directly in the install folder; returning null lets the load
                    // fail as usual.
                    string file = Path.Combine(Install, new AssemblyName(e.Name).Name + ".dll");
                    return File.Exists(file) ? Assembly.LoadFrom(file) : null;
                };
            }

            Type T(string Name)
            {
                // Passing true for throwOnError makes an unknown name throw instead of returning
                // null. Names are relative to the plugin namespace, and '+' selects a nested type.
                return Part.GetType("IxvoTia.Wo5.PrintManager." + Name, true);
            }

            object New(string Type, params object[] Args)
            {
                // The constructor is chosen from the runtime types of Args, and non-public
                // constructors count.
                return Activator.CreateInstance(T(Type), Any, null, Args, null);
            }

            static object Call(object Target, string Method, params object[] Args)
            {
                try
                {
                    // The method is looked up by name alone, so an overloaded name makes GetMethod
                    // throw AmbiguousMatchException.
                    return Target.GetType().GetMethod(Method, Any).Invoke(Target, Args);
                }
                catch (TargetInvocationException x)
                {
                    // Rethrows with the plugin exception's full text, stack included, so the test
                    // sees what failed inside the plugin instead of the reflection wrapper.
                    throw new InvalidOperationException(x.InnerException.ToString());
                }
            }

            static object Get(object Target, string Member)
            {
                FieldInfo f = Target.GetType().GetField(Member, Any);
                // A field takes precedence over a property of the same name; both are looked up on
                // the runtime type.
                return f != null ? f.GetValue(Target) : Target.GetType().GetProperty(Member, Any).GetValue(Target);
            }

            static void Set(object Target, string Member, object Value)
            {
                FieldInfo f = Target.GetType().GetField(Member, Any);
                if (f != null) f.SetValue(Target, Value);
                else Target.GetType().GetProperty(Member, Any).SetValue(Target, Value);
            }
        }
    }
}
