/*
 * Two constructors for a modal plugin window that offers database tools; all connection-string,
 * path and backup-name fields start as empty strings. The parameterless constructor builds the
 * controls, switches to DPI scaling, sets the start label and wires the OK button, and the preset
 * constructor runs it first and then stores the presets.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;
using ADOX;

namespace IxvoTia.WinOfficePro5.DataBase
{
    /// <summary>
    /// WinOffice pro 5.3 Datenbank-Tools
    /// </summary>
    public partial class DbTools : KitWindow, IModalUIPlugin
    {
        string ConStr_DBBenutzer = string.Empty, ConStr_DBDaten = string.Empty;
        string IniSection_DBName = string.Empty;
        string BackupDir_Main = string.Empty, LastDate = string.Empty, Backup_Info_Path = string.Empty;
        string DBBenutzer_Dir = string.Empty, DBBenutzer_Path = string.Empty, DBDaten_Path = string.Empty;
        string TempFile_DBBenutzer = string.Empty, TempFile_DBDaten = string.Empty;
        string FileName_DBBenutzer_WithoutExt = string.Empty, FileName_DBDaten_WithoutExt = string.Empty;
        string FileName_DBBenutzer_Backup = string.Empty, FileName_DBDaten_Backup = string.Empty;
        /// <summary>
        /// Light gray section color (RGB 237, 237, 237).
        /// </summary>
        Color cSectionColor = Color.FromArgb(237, 237, 237);

        /// <summary>
        /// Initialisiert ein neues <see cref="DbTools"/>.
        /// </summary>
        public DbTools()
            : base()
        {
            // Layout stays suspended while controls are created and scaling is set;
            // ResumeLayout(false) skips an immediate layout pass.
            this.SuspendLayout();
            InitializeComponent();
            // Scaling is measured against a 96 DPI design, so at 144 DPI controls grow by 1.5.
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ResumeLayout(false);
            LblStartInfo.Text = "WinOffice pro 5.3";
            // BtnOK exists only after InitializeComponent, so the handler is attached here.
            this.BtnOK.Click += new System.EventHandler(this.BtnOK_Click);
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the window is fully built before the presets
        /// are assigned.
        /// </summary>
        public DbTools(Dictionary<string, string> Presets)
            : this()
        {
            CtorPresets = Presets;
        }
    }
}
