/// ===================================================================
// Configurationsinformation für den Server
//
namespace IxvoTia.WinOfficePro5.DataBase
{
  /// <summary>
  /// Each constant's value equals its own name, and being const, that value is compiled into every
  /// caller.
  /// </summary>
  public static class ConfigIdFragment
  {
    public const string Mandanten = "Mandanten";
    public const string Benutzer = "Benutzer";
  }//Class
}
