using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using IxvoTia.OfficeKit;
using IxvoTia.OfficeKit.Data;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Plugin.HandlingInterfaces;
using IxvoTia.OfficeKit.Plugin.PluginInterfaces;
using IxvoTia.OfficeKit.WinForms;
using IxvoTia.Wo5.GUITools;
using static IxvoTia.OfficeKit.UserAccessRights;

namespace IxvoTia.WinOfficePro5.DataBase
{
    /// <summary>
    /// The user management the host restarts into (DBADMINISTRATION "KIT.BenutzerVerwaltung.Allgemein+Benutzer"):
    /// lists the logins of the user database and opens <see cref="BenutzerDiskret"/> for a new or the
    /// selected login; what the dialog changed is written back to the user database. The dialog asks it
    /// which parts of a login the calling user may edit.
    /// </summary>
    [ServicePlugin("KIT", "BenutzerVerwaltung", "Allgemein+Benutzer")]
    public sealed class BenutzerVerwaltung : KitWindow, IModalUIPlugin
    {
        // the tables BenutzerDiskret works on, in the order they are written (parents first)
        private static readonly string[][] Selects = new string[][] {
            new string[] { "TBenutzer", "SELECT BenutzerID, VorName, NachName AS Bezeichnung, Abteilung, Telefon, Email, Geloescht, Signatur FROM TBenutzer" },
            new string[] { "TAuthentifizierung", "SELECT AuthentifizierungID, NickName, BenutzerID, PWDHash, KeyHash FROM TAuthentifizierung" },
            new string[] { "TAuthentifizierungRightScope", "SELECT AuthentifizierungRightScopeID, AuthentifizierungID, Scope_ChoiceID FROM TAuthentifizierungRightScope" },
            new string[] { "TAuthentifizierungRightScopeDetail", "SELECT AuthentifizierungRightScopeDetailID, AuthentifizierungRightScopeID, Right_FixedChoiceID FROM TAuthentifizierungRightScopeDetail" },
            new string[] { "TDataBasesForAuthentifizierung", "SELECT DataBasesForAuthentifizierungID, AuthentifizierungID, DataBaseID FROM TDataBasesForAuthentifizierung" },
            new string[] { "TDataBase", "SELECT DataBaseID, Bezeichnung FROM TDataBase" },
            new string[] { "TScope_Choice", "SELECT Scope_ChoiceID, Bezeichnung FROM TScope_Choice ORDER BY Scope_ChoiceID" },
            new string[] { "TRight_FixedChoice", "SELECT Right_FixedChoiceID, Bezeichnung FROM TRight_FixedChoice ORDER BY Right_FixedChoiceID" },
        };

        private readonly string UserConnection;
        private readonly string DataBaseName;
        private readonly int BenutzerID;
        private readonly byte[] CompanyKey;
        private DataSet Data;
        private OKBindingSource Logins;
        private RightFlagDictionary CallerRights;

        private KryptonDataGridView LoginGrid;
        private OKButton BtnNew;
        private OKButton BtnEdit;
        private OKButton BtnClose;

        /// <summary>
        /// As FirstStartTools hands a dotted tool: user database, data database, the calling user, the
        /// two protection codes (computer, company key) and the licence counts.
        /// </summary>
        public BenutzerVerwaltung(string UserConnection, string DataBaseName, int BenutzerID, byte[] ComputerIdentity, byte[] CompanyKey, int UserCount, int MandantCount)
        {
            this.UserConnection = UserConnection;
            this.DataBaseName = DataBaseName ?? string.Empty;
            this.BenutzerID = BenutzerID;
            this.CompanyKey = CompanyKey;
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.LoginGrid = new KryptonDataGridView();
            this.BtnNew = new OKButton();
            this.BtnEdit = new OKButton();
            this.BtnClose = new OKButton();
            this.SuspendLayout();
            this.LoginGrid.AllowUserToAddRows = false;
            this.LoginGrid.AllowUserToDeleteRows = false;
            this.LoginGrid.AutoGenerateColumns = false;
            this.LoginGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.LoginGrid.BackgroundColor = Color.White;
            this.LoginGrid.Location = new Point(12, 12);
            this.LoginGrid.MultiSelect = false;
            this.LoginGrid.Name = "LoginGrid";
            this.LoginGrid.ReadOnly = true;
            this.LoginGrid.RowHeadersVisible = false;
            this.LoginGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.LoginGrid.Size = new Size(360, 300);
            this.LoginGrid.Columns.Add(new DataGridViewTextBoxColumn { Name = "NickName", DataPropertyName = "NickName", HeaderText = "Anmeldename" });
            this.LoginGrid.CellDoubleClick += new DataGridViewCellEventHandler(this.LoginGrid_CellDoubleClick);
            this.BtnNew.Location = new Point(384, 12);
            this.BtnNew.Name = "BtnNew";
            this.BtnNew.Size = new Size(110, 28);
            this.BtnNew.Values.Text = "Neu...";
            this.BtnNew.Click += new EventHandler(this.BtnNew_Click);
            this.BtnEdit.Location = new Point(384, 46);
            this.BtnEdit.Name = "BtnEdit";
            this.BtnEdit.Size = new Size(110, 28);
            this.BtnEdit.Values.Text = "Bearbeiten...";
            this.BtnEdit.Click += new EventHandler(this.BtnEdit_Click);
            this.BtnClose.DialogResult = DialogResult.OK;
            this.BtnClose.Location = new Point(384, 284);
            this.BtnClose.Name = "BtnClose";
            this.BtnClose.Size = new Size(110, 28);
            this.BtnClose.Values.Text = "Schließen";
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.BtnClose;
            this.ClientSize = new Size(506, 324);
            this.Controls.Add(this.LoginGrid);
            this.Controls.Add(this.BtnNew);
            this.Controls.Add(this.BtnEdit);
            this.Controls.Add(this.BtnClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BenutzerVerwaltung";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Benutzerverwaltung";
            this.ResumeLayout(false);
        }

        protected override void Initialize()
        {
            this.LoadData();
            base.Initialize();
        }

        /// <summary>
        /// Reads the logins with their users, rights and data bases; a new row gets a negative key
        /// until the data base gives it its own, which the relations hand on to the rows below it.
        /// </summary>
        private void LoadData()
        {
            this.Data = new DataSet("BenutzerVerwaltung");
            DataTableCollection T = this.Data.Tables;
            using (IDbAccessHelpers Db = DbAccessHelpers.New("BenutzerVerwaltung", this.UserConnection, DataBaseTypes.Access2000))
            {
                foreach (string[] Select in Selects)
                {
                    DataTable Table = new DataTable(Select[0]);
                    Db.FillTable(Table, Select[1]);
                    DataColumn Key = Table.Columns[0];
                    Table.PrimaryKey = new DataColumn[] { Key };
                    Key.AutoIncrement = true;
                    Key.AutoIncrementSeed = -1;
                    Key.AutoIncrementStep = -1;
                    T.Add(Table);
                }

                // the calling user's rights as the user database grants them to its login on this
                // data base (the tool runs before any logon, so no principal holds them)
                this.CallerRights = new RightFlagDictionary();
                DataRow[] Caller = T["TAuthentifizierung"].Select(string.Format("[BenutzerID]={0}", this.BenutzerID));
                DataRow[] DataBase = T["TDataBase"].Select(string.Format("[Bezeichnung]='{0}'", this.DataBaseName.Replace("'", "''")));
                if (Caller.Length > 0)
                {
                    this.CallerRights = FillRightsDictionary(Db, (int)Caller[0]["AuthentifizierungID"], 0, DataBase.Length > 0 ? (int)DataBase[0]["DataBaseID"] : 0);
                }
            }
            this.Data.Relations.Add("TAuthentifizierung_TBenutzer", T["TBenutzer"].Columns["BenutzerID"], T["TAuthentifizierung"].Columns["BenutzerID"]);
            this.Data.Relations.Add("TAuthentifizierung_TAuthentifizierungRightScope", T["TAuthentifizierung"].Columns["AuthentifizierungID"], T["TAuthentifizierungRightScope"].Columns["AuthentifizierungID"]);
            this.Data.Relations.Add("TAuthentifizierungRightScope_TAuthentifizierungRightScopeDetail", T["TAuthentifizierungRightScope"].Columns["AuthentifizierungRightScopeID"], T["TAuthentifizierungRightScopeDetail"].Columns["AuthentifizierungRightScopeID"]);
            this.Data.Relations.Add("TAuthentifizierung_TDataBasesForAuthentifizierung", T["TAuthentifizierung"].Columns["AuthentifizierungID"], T["TDataBasesForAuthentifizierung"].Columns["AuthentifizierungID"]);

            this.Logins = new OKBindingSource(this.Data, "TAuthentifizierung");
            this.LoginGrid.DataSource = this.Logins;
        }

        /// <summary>
        /// True when the calling user holds the right in the scope; a user right is one of the
        /// framework rights under a name for its use here.
        /// </summary>
        internal bool CheckUserRight(StandardScopes Scope, UserRights Right)
        {
            return UserAccessRights.HasUserRight(this.CallerRights, Scope, (Right)Right);
        }

        /// <summary>The login names, each ended by '|', as BenutzerDiskret checks a new name against them.</summary>
        private string ExistingBenutzer()
        {
            System.Text.StringBuilder Names = new System.Text.StringBuilder();
            foreach (DataRow Login in this.Data.Tables["TAuthentifizierung"].Rows)
            {
                Names.Append(Login["NickName"]).Append('|');
            }
            return Names.ToString();
        }

        private void BtnNew_Click(object sender, EventArgs e)
        {
            this.EditLogin(true);
        }

        private void BtnEdit_Click(object sender, EventArgs e)
        {
            this.EditLogin(false);
        }

        private void LoginGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                this.EditLogin(false);
            }
        }

        /// <summary>
        /// Opens the login dialog on the current login (or a new one) and writes what it changed.
        /// </summary>
        private void EditLogin(bool CreateNew)
        {
            if (this.Logins.Current == null)
            {
                return;
            }
            using (BenutzerDiskret Dialog = new BenutzerDiskret(this, CreateNew, this.ExistingBenutzer()))
            {
                Dialog.CompanyKey = this.CompanyKey;
                Dialog.DataSource = this.Logins;
                if (Dialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.Save();
                }
                else
                {
                    this.Data.RejectChanges();
                }
            }
        }

        private void Save()
        {
            using (IDbAccessHelpers Db = DbAccessHelpers.New("BenutzerVerwaltung", this.UserConnection, DataBaseTypes.Access2000))
            {
                foreach (string[] Select in Selects)
                {
                    Db.UpdateDataTable(this.Data.Tables[Select[0]], Select[1]);
                }
            }
        }

        public KitDialogResult OpenModal()
        {
            if (this.InvokeRequired)
            {
                return (KitDialogResult)this.Invoke(new Func<KitDialogResult>(this.OpenModal));
            }
            return ModalDialogUIHandling.OpenModal(this);
        }
    }
}
