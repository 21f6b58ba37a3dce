using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Security.Policy;
using System.Security.Principal;

namespace IxvoTia.OfficeKit.Security
{
    /// <summary>
    /// Checks who is running and which assembly is calling. The maker's signing keys are not
    /// part of this tree, so no public key is ever identified as the maker's.
    /// </summary>
    public static class FrameworkSecurityHelper
    {
        /// <summary>
        /// Whose key a public key is. Only the low byte is the identity.
        /// </summary>
        public enum PublicKeyIdentity
        {
            Unknown = 0,
            /// <summary>The maker's key; its blob is not known here, so nothing is identified as it.</summary>
            Maker = 1,
        }

        /// <summary>
        /// True when the current user is a Windows administrator (on Mono: the super user).
        /// </summary>
        public static bool IsWindowsAdministrator()
        {
            try
            {
                using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
                {
                    return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The strong name of an assembly; an unsigned assembly has an empty public key.
        /// </summary>
        public static StrongName GetStrongName(Assembly Assembly, out AssemblyName AssemblyName)
        {
            if (Assembly == null)
                throw new ArgumentNullException("Assembly");

            AssemblyName = Assembly.GetName();
            byte[] publicKey = AssemblyName.GetPublicKey() ?? new byte[0];
            return new StrongName(new StrongNamePublicKeyBlob(publicKey), AssemblyName.Name, AssemblyName.Version ?? new Version());
        }

        /// <summary>
        /// The strong name of the assembly that called the method which calls this one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StrongName GetCallingStrongName(out AssemblyName AssemblyName)
        {
            // frame 0: this method, frame 1: the asking method, frame 2: its caller
            StackFrame frame = new StackFrame(2, false);
            MethodBase method = frame.GetMethod();
            Assembly caller = (method != null && method.DeclaringType != null)
                ? method.DeclaringType.Assembly
                : Assembly.GetEntryAssembly() ?? typeof(FrameworkSecurityHelper).Assembly;
            return GetStrongName(caller, out AssemblyName);
        }

        /// <summary>
        /// Whose key the strong name carries. The maker's public keys are not in this tree, so
        /// every key is Unknown.
        /// </summary>
        public static PublicKeyIdentity IdentifyPublicKey(StrongName Name)
        {
            return PublicKeyIdentity.Unknown;
        }

        /// <summary>
        /// True for an assembly the framework may trust with internal requests: the framework
        /// assembly itself, or an assembly signed with the maker's key (which is never
        /// identified here).
        /// </summary>
        public static bool IsSaveAssembly(Assembly Assembly, out AssemblyName AssemblyName)
        {
            StrongName sn = GetStrongName(Assembly, out AssemblyName);
            if (Assembly == typeof(FrameworkSecurityHelper).Assembly)
                return true;
            return ((int)IdentifyPublicKey(sn) & 0xFF) == (int)PublicKeyIdentity.Maker;
        }
    }
}
