/*
 * Handles assembly resolution failures in the current application domain: the handler is attached
 * when an instance is built and detached by Dispose. It probes, in order, the domain's base
 * directory, a WorkingPath folder combined with the directory GetDirectoryName gives for that base
 * directory, each immediate subdirectory of the base directory, and each subdirectory of a "Tools"
 * folder beside it. In every location a .dll is tried before an .exe, and the first file that
 * loads wins.
 */
namespace IxvoTia.Wo5.ConfigurationManager
{
  public sealed class ResolveAllAssemblies : System.IDisposable
  {
    private string WorkingPath;

    public ResolveAllAssemblies(string WorkingPath)
    {
      System.AppDomain.CurrentDomain.AssemblyResolve += this.CurrentDomain_AssemblyResolve;
      this.WorkingPath = WorkingPath;
    }

    private System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, System.ResolveEventArgs args)
    {
      string baseDirectory = ((System.AppDomain)sender).BaseDirectory;
      string directoryName = System.IO.Path.GetDirectoryName(((System.AppDomain)sender).BaseDirectory);
      string workingPath = this.WorkingPath;
      string name = args.Name.Split(new[] { ',' })[0];
      string dll = System.IO.Path.Combine(((System.AppDomain)sender).BaseDirectory, name);
      string extension = ".dll";
      // Falls back to .exe whenever no .dll exists, even if the .exe is missing too, so existence
      // is checked again before loading.
      if (!System.IO.File.Exists(dll + extension))
        extension = ".exe";
      if (!System.IO.File.Exists(dll + extension))
      {
        // The WorkingPath location is probed only when neither file exists in the base directory.
        dll = System.IO.Path.Combine(System.IO.Path.Combine(directoryName, workingPath), name);
        extension = ".dll";
        if (!System.IO.File.Exists(dll + extension))
          extension = ".exe";
      }
      string fileName = dll + extension;
      try
      {
        if (System.IO.File.Exists(fileName))
        {
          System.Reflection.Assembly asm = System.Reflection.Assembly.LoadFile(fileName);
          if ((object)asm != null)
            return asm;
        }
      }
      catch
      {
      }

      // Only immediate subdirectories are searched, not deeper levels.
      foreach (string sD in System.IO.Directory.GetDirectories(((System.AppDomain)sender).BaseDirectory))
      {
        dll = System.IO.Path.Combine(sD, name);
        extension = ".dll";
        if (!System.IO.File.Exists(dll + extension))
          extension = ".exe";
        fileName = dll + extension;
        try
        {
          if (System.IO.File.Exists(fileName))
          {
            System.Reflection.Assembly asm = System.Reflection.Assembly.LoadFile(fileName);
            if ((object)asm != null)
              return asm;
          }
        }
        catch
        {
        }
      }

      string toolsDirectory = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(((System.AppDomain)sender).BaseDirectory), "Tools");
      // A missing Tools folder yields an empty list, so the loop is skipped instead of throwing.
      string[] toolPath = System.IO.Directory.Exists(toolsDirectory) ? System.IO.Directory.GetDirectories(toolsDirectory) : new string[0];
      foreach (string sD in toolPath)
      {
        dll = System.IO.Path.Combine(sD, name);
        extension = ".dll";
        if (!System.IO.File.Exists(dll + extension))
          extension = ".exe";
        fileName = dll + extension;
        try
        {
          if (System.IO.File.Exists(fileName))
          {
            System.Reflection.Assembly asm = System.Reflection.Assembly.LoadFile(fileName);
            if ((object)asm != null)
              return asm;
          }
        }
        catch
        {
        }
      }

      // Returning null reports to the runtime that this handler could not resolve the assembly.
      return null;
    }

    public void Dispose()
    {
      // Until this runs the handler stays subscribed to the static event.
      System.AppDomain.CurrentDomain.AssemblyResolve -= this.CurrentDomain_AssemblyResolve;
    }
  }
}
