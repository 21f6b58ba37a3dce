// Stand-in for vbAccelerator.Components.Shell.ShellLink (a wrapper around the Windows shell's
// IShellLink COM object that writes .lnk shortcut files), which cannot be had here. It keeps the
// members the logon code sets and writes the shortcut as a plain text file of "key=value" lines
// (like a desktop entry) to the given path.
using System;
using System.IO;
using System.Text;

namespace vbAccelerator.Components.Shell
{
    public class ShellLink : IDisposable
    {
        public enum LinkDisplayMode
        {
            esdmNormal = 1,
        }

        public string Description { get; set; }
        public string Arguments { get; set; }
        public LinkDisplayMode DisplayMode { get; set; }
        public string IconPath { get; set; }
        public int IconIndex { get; set; }
        public string Target { get; set; }

        public void Save(string LinkFile)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("[Shortcut]");
            sb.AppendLine("Description=" + Description);
            sb.AppendLine("Target=" + Target);
            sb.AppendLine("Arguments=" + Arguments);
            sb.AppendLine("Icon=" + IconPath + "," + IconIndex.ToString());
            sb.AppendLine("DisplayMode=" + DisplayMode.ToString());
            File.WriteAllText(LinkFile, sb.ToString(), Encoding.UTF8);
        }

        public void Dispose()
        { }
    }
}
