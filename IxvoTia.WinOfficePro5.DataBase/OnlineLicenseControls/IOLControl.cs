using System;

using OLCMessageTriple = System.Tuple<string, string, string>;  // Kurztext, Länderkennung, Text
using OLCMessageSimple = System.Tuple<string, string>;          // Länderkennung, Text

namespace IxvoTia.WinOfficePro5.DataBase.OnlineLicenseControls
{
  /// <summary>
  /// Implementations are disposable, so callers should dispose them after Exit.
  /// </summary>
  internal interface IOLControl : IDisposable
  {
    //******************************************************************************
    // Alle Befehle, die im Kontext lizenzspezifisch abgearbeitet werden sollen
    bool Init(string[] command);

    //******************************************************************************
    // Alles was im Kontext bei der Lizenzkontrolle passieren soll
    bool Exit(out string[] message);

    //******************************************************************************
    // Setzen oder liefern der GUI-Message
    string GUI_Message { get; set; }
  }//Interface
}//NameSpace
