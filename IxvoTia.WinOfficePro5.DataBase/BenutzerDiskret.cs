/*
 * Provides a modal dialog that edits one login account. The account consists of the link row that
 * DataSource points at, its parent user row, the linked client databases, and per-area rights
 * rows. OnShown adds fresh rows for a new account, then calls BindFromDataSource, which binds the
 * text boxes one-way and ticks the check lists from the existing link rows. It then reveals the
 * groups that the owner's right checks allow. While the dialog is open, switching areas stores
 * each area's rights edits in RightsChanged as differences from the data. On OK, OnClosing
 * validates the name, writes every binding back, and turns the ticks into added, revived or
 * deleted link and detail rows. Passwords are stored as hashes salted with CompanyKey, and the
 * text boxes only ever show an empty text or a placeholder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Logon;
using IxvoTia.OfficeKit.Security;
using IxvoTia.OfficeKit.Shared;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;
using DataColumn = System.Data.DataColumn;
using Krypton = IxvoTia.OfficeKit.Krypton;

namespace IxvoTia.WinOfficePro5.DataBase {
	/// <summary>
	/// DataSource and CompanyKey are both read from OnShown onward, so they must hold their values
	/// before the dialog is shown. The owner passed to the constructor answers the right checks
	/// that decide which groups become visible.
	/// </summary>
	internal sealed class BenutzerDiskret : Krypton.Toolkit.KryptonForm {
		#region Private Member
		/// <summary>
		/// Disposed in Dispose only when it is not null.
		/// </summary>
		private IContainer components;
		private OKButton BtnCancel;
		private OKButton BtnOk;
		private GroupBox GrpAnmeldedaten;
		private GroupBox GrpBerechtigungen;
		private GroupBox GrpMandanten;
		private OKCheckListBox CheckListScope;
		private OKCheckListBox CheckListMandanten;
		private Label AnmeldnamenLbl;
		private OKTextboxLight Anmeldenamen;
		private Label KenwortLbl;
		private OKTextboxLight Kennwort;
		private Label KennwortBestaetigenLbl;
		private OKTextboxLight Kennwort2;
		private GroupBox GrpBenutzerdaten;
		private Label SignaturLbl;
		private Label NachnameLbl;
		private OKTextboxLight Nachname;
		private Label VornameLbl;
		private OKTextboxLight Vorname;
		private OKTextboxLight Signatur;
		private OwnCheckedListBox CheckListRechte;
		private Label RechteLbl;
		private Label ScopeLbl;
		private OKTextboxLight AnwendungsbereichBeschreibung;
		/// <summary>
		/// Shown in both password boxes for any stored hash other than the empty-password hash.
		/// PWDBinding_Parse maps it back to the hash already held, so typing exactly this text
		/// keeps the old password.
		/// </summary>
		private const string UnknownPassword = "<Unchanged Password>";
		/// <summary>
		/// A separate dark-red note label, not AnmeldnamenLbl; OnShown shows it only for the
		/// account named "Administrator".
		/// </summary>
		private Label AnmeldenamenLbl;
		/// <summary>
		/// Decides three things: whether OnShown adds new rows, how IsValid checks for duplicate
		/// names, and whether a cancelled close removes those rows again.
		/// </summary>
		private bool CreateNew;
		/// <summary>
		/// The link row that OnShown adds for a new account; it is kept so that OnClosing can
		/// remove it on cancel.
		/// </summary>
		private DataRowView newItem;
		/// <summary>
		/// The user row that OnShown adds for a new account; it is removed on cancel after newItem.
		/// </summary>
		private DataRowView newBenutzerItem;
		/// <summary>
		/// Read only by IsValid when it checks for duplicate names.
		/// </summary>
		private string _ExistingBenutzer;
		/// <summary>
		/// Login name captured at the end of OnShown; IsValid compares against it to spot a rename.
		/// </summary>
		private string InitNickName;
		private OKBindingSource _DataSource;
		/// <summary>
		/// Created on first use by the BenutzerRowBindingSource getter, over the table of the user
		/// row; it is then repositioned on every read.
		/// </summary>
		private OKBindingSource _BenutzerRowBindingSource;
		/// <summary>
		/// Start at -1 so the first description lookup fills the cache, unless an ID of -1 is asked
		/// for.
		/// </summary>
		private int _lastRightID = -1;
		private int _lastScopeID = -1;
		/// <summary>
		/// True from the constructor until the binding in OnShown is finished, and again while
		/// SetCheckListRechte_ItemCheck runs; while true, rights clicks do not apply the ladder.
		/// </summary>
		private bool CheckItem_Look;
		/// <summary>
		/// Description text that belongs to the cached _lastRightID and _lastScopeID pair.
		/// </summary>
		private string _lastDescr;

		/// <summary>
		/// Releases components when disposing, then lets the base form release the controls.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if ( disposing && components != null ) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls. All four group boxes start hidden, and OnShown makes visible only
		/// those the current user's rights allow. Both password boxes share Kennwort_Validating. OK
		/// and Cancel carry their DialogResult, so clicking either closes the form through
		/// OnClosing.
		/// </summary>
		private void InitializeComponent() {
			GrpAnmeldedaten = new GroupBox();
			KennwortBestaetigenLbl = new Label();
			Kennwort2 = new OKTextboxLight();
			KenwortLbl = new Label();
			Kennwort = new OKTextboxLight();
			AnmeldnamenLbl = new Label();
			Anmeldenamen = new OKTextboxLight();
			AnmeldenamenLbl = new Label();
			GrpBerechtigungen = new GroupBox();
			AnwendungsbereichBeschreibung = new OKTextboxLight();
			CheckListRechte = new OwnCheckedListBox();
			RechteLbl = new Label();
			ScopeLbl = new Label();
			CheckListScope = new OKCheckListBox();
			BtnCancel = new OKButton();
			BtnOk = new OKButton();
			GrpMandanten = new GroupBox();
			CheckListMandanten = new OKCheckListBox();
			GrpBenutzerdaten = new GroupBox();
			Signatur = new OKTextboxLight();
			SignaturLbl = new Label();
			NachnameLbl = new Label();
			Nachname = new OKTextboxLight();
			VornameLbl = new Label();
			Vorname = new OKTextboxLight();
			GrpAnmeldedaten.SuspendLayout();
			GrpBerechtigungen.SuspendLayout();
			GrpMandanten.SuspendLayout();
			GrpBenutzerdaten.SuspendLayout();
			SuspendLayout();
			// 
			// GrpAnmeldedaten
			// 
			GrpAnmeldedaten.Controls.Add(KennwortBestaetigenLbl);
			GrpAnmeldedaten.Controls.Add(Kennwort2);
			GrpAnmeldedaten.Controls.Add(KenwortLbl);
			GrpAnmeldedaten.Controls.Add(Kennwort);
			GrpAnmeldedaten.Controls.Add(AnmeldnamenLbl);
			GrpAnmeldedaten.Controls.Add(Anmeldenamen);
			GrpAnmeldedaten.Location = new Point(12, 12);
			GrpAnmeldedaten.Name = "GrpAnmeldedaten";
			GrpAnmeldedaten.Size = new Size(368, 149);
			GrpAnmeldedaten.TabIndex = 0;
			GrpAnmeldedaten.TabStop = false;
			GrpAnmeldedaten.Text = "Anmeldedaten";
			GrpAnmeldedaten.Visible = false;
			// 
			// KennwortBestaetigenLbl
			// 
			KennwortBestaetigenLbl.BackColor = Color.Transparent;
			KennwortBestaetigenLbl.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			KennwortBestaetigenLbl.Location = new Point(14, 109);
			KennwortBestaetigenLbl.Name = "KennwortBestaetigenLbl";
			KennwortBestaetigenLbl.Size = new Size(120, 20);
			KennwortBestaetigenLbl.TabIndex = 9;
			KennwortBestaetigenLbl.Text = "Kennwort bestätigen:";
			KennwortBestaetigenLbl.TextAlign = ContentAlignment.MiddleRight;
			// 
			// Kennwort2
			// 
			Kennwort2.Chars_Allowed = "";
			Kennwort2.Location = new Point(140, 109);
			Kennwort2.MarkTextOnEnter = true;
			Kennwort2.Name = "Kennwort2";
			Kennwort2.PasswordChar = '●';
			Kennwort2.ProvidedInfo = "";
			Kennwort2.Size = new Size(208, 20);
			Kennwort2.TabIndex = 2;
			Kennwort2.TabOnEnterKey = true;
			Kennwort2.UseSystemPasswordChar = true;
			Kennwort2.Validating += Kennwort_Validating;
			// 
			// KenwortLbl
			// 
			KenwortLbl.BackColor = Color.Transparent;
			KenwortLbl.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			KenwortLbl.Location = new Point(14, 81);
			KenwortLbl.Name = "KenwortLbl";
			KenwortLbl.Size = new Size(120, 20);
			KenwortLbl.TabIndex = 7;
			KenwortLbl.Text = "Kennwort:";
			KenwortLbl.TextAlign = ContentAlignment.MiddleRight;
			// 
			// Kennwort
			// 
			Kennwort.Chars_Allowed = "";
			Kennwort.Location = new Point(140, 81);
			Kennwort.MarkTextOnEnter = true;
			Kennwort.Name = "Kennwort";
			Kennwort.PasswordChar = '●';
			Kennwort.ProvidedInfo = "";
			Kennwort.Size = new Size(208, 20);
			Kennwort.TabIndex = 1;
			Kennwort.TabOnEnterKey = true;
			Kennwort.UseSystemPasswordChar = true;
			Kennwort.Validating += Kennwort_Validating;
			// 
			// AnmeldnamenLbl
			// 
			AnmeldnamenLbl.BackColor = Color.Transparent;
			AnmeldnamenLbl.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			AnmeldnamenLbl.Location = new Point(14, 34);
			AnmeldnamenLbl.Name = "AnmeldnamenLbl";
			AnmeldnamenLbl.Size = new Size(120, 20);
			AnmeldnamenLbl.TabIndex = 5;
			AnmeldnamenLbl.Text = "Anmeldename:";
			AnmeldnamenLbl.TextAlign = ContentAlignment.MiddleRight;
			// 
			// Anmeldenamen
			// 
			Anmeldenamen.Chars_Allowed = "";
			Anmeldenamen.Location = new Point(140, 34);
			Anmeldenamen.MarkTextOnEnter = true;
			Anmeldenamen.Name = "Anmeldenamen";
			Anmeldenamen.ProvidedInfo = "";
			Anmeldenamen.Size = new Size(208, 20);
			Anmeldenamen.TabIndex = 0;
			Anmeldenamen.TabOnEnterKey = true;
			// 
			// AnmeldenamenLbl
			// 
			AnmeldenamenLbl.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			AnmeldenamenLbl.BackColor = Color.Transparent;
			AnmeldenamenLbl.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			AnmeldenamenLbl.ForeColor = Color.DarkRed;
			AnmeldenamenLbl.Location = new Point(29, 501);
			AnmeldenamenLbl.Name = "AnmeldenamenLbl";
			AnmeldenamenLbl.Size = new Size(331, 147);
			AnmeldenamenLbl.TabIndex = 10;
			// 
			// GrpBerechtigungen
			// 
			GrpBerechtigungen.Controls.Add(AnwendungsbereichBeschreibung);
			GrpBerechtigungen.Controls.Add(CheckListRechte);
			GrpBerechtigungen.Controls.Add(RechteLbl);
			GrpBerechtigungen.Controls.Add(ScopeLbl);
			GrpBerechtigungen.Controls.Add(CheckListScope);
			GrpBerechtigungen.Location = new Point(386, 12);
			GrpBerechtigungen.Name = "GrpBerechtigungen";
			GrpBerechtigungen.Size = new Size(368, 712);
			GrpBerechtigungen.TabIndex = 3;
			GrpBerechtigungen.TabStop = false;
			GrpBerechtigungen.Text = "Berechtigungen";
			GrpBerechtigungen.Visible = false;
			// 
			// AnwendungsbereichBeschreibung
			// 
			AnwendungsbereichBeschreibung.Chars_Allowed = "";
			AnwendungsbereichBeschreibung.Location = new Point(17, 250);
			AnwendungsbereichBeschreibung.MarkTextOnEnter = true;
			AnwendungsbereichBeschreibung.Multiline = true;
			AnwendungsbereichBeschreibung.Name = "AnwendungsbereichBeschreibung";
			AnwendungsbereichBeschreibung.ProvidedInfo = "";
			AnwendungsbereichBeschreibung.Size = new Size(331, 90);
			AnwendungsbereichBeschreibung.StateActive.Content.Padding = new Padding(10, 10, 10, 10);
			AnwendungsbereichBeschreibung.StateNormal.Content.Padding = new Padding(10, 10, 10, 10);
			AnwendungsbereichBeschreibung.TabIndex = 1;
			AnwendungsbereichBeschreibung.TabOnEnterKey = true;
			AnwendungsbereichBeschreibung.TabStop = false;
			// 
			// CheckListRechte
			// 
			CheckListRechte.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			CheckListRechte.CheckOnClick = true;
			CheckListRechte.CommonMember = null;
			CheckListRechte.DataSource = null;
			CheckListRechte.DisplayMember = "";
			CheckListRechte.Filter = null;
			CheckListRechte.Location = new Point(17, 368);
			CheckListRechte.Name = "CheckListRechte";
			CheckListRechte.ResultDataSource = null;
			CheckListRechte.Size = new Size(331, 328);
			CheckListRechte.StateCommon.Item.Content.LongText.Color1 = Color.Brown;
			CheckListRechte.StateCommon.Item.Content.LongText.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			CheckListRechte.StateCommon.Item.Content.LongText.MultiLine = Krypton.Toolkit.InheritBool.True;
			CheckListRechte.StateCommon.Item.Content.LongText.MultiLineH = Krypton.Toolkit.PaletteRelativeAlign.Near;
			CheckListRechte.StateCommon.Item.Content.LongText.TextH = Krypton.Toolkit.PaletteRelativeAlign.Near;
			CheckListRechte.StateCommon.Item.Content.LongText.TextV = Krypton.Toolkit.PaletteRelativeAlign.Far;
			CheckListRechte.StateCommon.Item.Content.LongText.Trim = Krypton.Toolkit.PaletteTextTrim.EllipsisWord;
			CheckListRechte.StateCommon.Item.Content.ShortText.MultiLine = Krypton.Toolkit.InheritBool.False;
			CheckListRechte.StateCommon.Item.Content.ShortText.TextH = Krypton.Toolkit.PaletteRelativeAlign.Near;
			CheckListRechte.StateCommon.Item.Content.ShortText.TextV = Krypton.Toolkit.PaletteRelativeAlign.Near;
			CheckListRechte.TabIndex = 2;
			// 
			// RechteLbl
			// 
			RechteLbl.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			RechteLbl.BackColor = Color.Transparent;
			RechteLbl.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			RechteLbl.Location = new Point(14, 343);
			RechteLbl.Name = "RechteLbl";
			RechteLbl.Size = new Size(120, 22);
			RechteLbl.TabIndex = 7;
			RechteLbl.Text = "Rechte:";
			RechteLbl.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// ScopeLbl
			// 
			ScopeLbl.BackColor = Color.Transparent;
			ScopeLbl.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			ScopeLbl.Location = new Point(14, 25);
			ScopeLbl.Name = "ScopeLbl";
			ScopeLbl.Size = new Size(120, 22);
			ScopeLbl.TabIndex = 6;
			ScopeLbl.Text = "Anwendungsbereich:";
			ScopeLbl.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// CheckListScope
			// 
			CheckListScope.CommonMember = null;
			CheckListScope.DataSource = null;
			CheckListScope.DisplayMember = "";
			CheckListScope.Filter = null;
			CheckListScope.Location = new Point(17, 50);
			CheckListScope.Name = "CheckListScope";
			CheckListScope.ResultDataSource = null;
			CheckListScope.Size = new Size(331, 186);
			CheckListScope.TabIndex = 0;
			// 
			// BtnCancel
			// 
			BtnCancel.DialogResult = DialogResult.Cancel;
			BtnCancel.Location = new Point(768, 46);
			BtnCancel.Name = "BtnCancel";
			BtnCancel.Size = new Size(90, 28);
			BtnCancel.TabIndex = 5;
			BtnCancel.Values.Text = "Abbrechen";
			// 
			// BtnOk
			// 
			BtnOk.DialogResult = DialogResult.OK;
			BtnOk.Location = new Point(768, 12);
			BtnOk.Name = "BtnOk";
			BtnOk.Size = new Size(90, 28);
			BtnOk.TabIndex = 4;
			BtnOk.Values.Text = "OK";
			// 
			// GrpMandanten
			// 
			GrpMandanten.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			GrpMandanten.Controls.Add(CheckListMandanten);
			GrpMandanten.Location = new Point(12, 342);
			GrpMandanten.Name = "GrpMandanten";
			GrpMandanten.Size = new Size(368, 144);
			GrpMandanten.TabIndex = 2;
			GrpMandanten.TabStop = false;
			GrpMandanten.Text = "Mandanten, auf die dieser Benutzer zugreifen kann";
			GrpMandanten.Visible = false;
			// 
			// CheckListMandanten
			// 
			CheckListMandanten.CheckOnClick = true;
			CheckListMandanten.CommonMember = null;
			CheckListMandanten.DataSource = null;
			CheckListMandanten.DisplayMember = "";
			CheckListMandanten.Filter = null;
			CheckListMandanten.Location = new Point(17, 25);
			CheckListMandanten.Name = "CheckListMandanten";
			CheckListMandanten.ResultDataSource = null;
			CheckListMandanten.Size = new Size(331, 104);
			CheckListMandanten.TabIndex = 0;
			// 
			// GrpBenutzerdaten
			// 
			GrpBenutzerdaten.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left)));
			GrpBenutzerdaten.Controls.Add(Signatur);
			GrpBenutzerdaten.Controls.Add(SignaturLbl);
			GrpBenutzerdaten.Controls.Add(NachnameLbl);
			GrpBenutzerdaten.Controls.Add(Nachname);
			GrpBenutzerdaten.Controls.Add(VornameLbl);
			GrpBenutzerdaten.Controls.Add(Vorname);
			GrpBenutzerdaten.Location = new Point(12, 167);
			GrpBenutzerdaten.Name = "GrpBenutzerdaten";
			GrpBenutzerdaten.Size = new Size(368, 168);
			GrpBenutzerdaten.TabIndex = 1;
			GrpBenutzerdaten.TabStop = false;
			GrpBenutzerdaten.Text = "Benutzerdaten";
			GrpBenutzerdaten.Visible = false;
			// 
			// Signatur
			// 
			Signatur.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left)));
			Signatur.Chars_Allowed = "";
			Signatur.Location = new Point(112, 93);
			Signatur.MarkTextOnEnter = false;
			Signatur.Multiline = true;
			Signatur.Name = "Signatur";
			Signatur.ProvidedInfo = "";
			Signatur.Size = new Size(236, 62);
			Signatur.TabIndex = 2;
			Signatur.TabOnEnterKey = true;
			// 
			// SignaturLbl
			// 
			SignaturLbl.BackColor = Color.Transparent;
			SignaturLbl.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			SignaturLbl.Location = new Point(14, 93);
			SignaturLbl.Name = "SignaturLbl";
			SignaturLbl.Size = new Size(92, 23);
			SignaturLbl.TabIndex = 9;
			SignaturLbl.Text = "Signatur:";
			SignaturLbl.TextAlign = ContentAlignment.MiddleRight;
			// 
			// NachnameLbl
			// 
			NachnameLbl.BackColor = Color.Transparent;
			NachnameLbl.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			NachnameLbl.Location = new Point(14, 62);
			NachnameLbl.Name = "NachnameLbl";
			NachnameLbl.Size = new Size(92, 20);
			NachnameLbl.TabIndex = 7;
			NachnameLbl.Text = "Nachname:";
			NachnameLbl.TextAlign = ContentAlignment.MiddleRight;
			// 
			// Nachname
			// 
			Nachname.Chars_Allowed = "";
			Nachname.Location = new Point(112, 62);
			Nachname.MarkTextOnEnter = true;
			Nachname.Name = "Nachname";
			Nachname.ProvidedInfo = "";
			Nachname.Size = new Size(236, 20);
			Nachname.TabIndex = 1;
			Nachname.TabOnEnterKey = true;
			// 
			// VornameLbl
			// 
			VornameLbl.BackColor = Color.Transparent;
			VornameLbl.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			VornameLbl.Location = new Point(14, 34);
			VornameLbl.Name = "VornameLbl";
			VornameLbl.Size = new Size(92, 20);
			VornameLbl.TabIndex = 5;
			VornameLbl.Text = "Vorname:";
			VornameLbl.TextAlign = ContentAlignment.MiddleRight;
			// 
			// Vorname
			// 
			Vorname.Chars_Allowed = "";
			Vorname.Location = new Point(112, 34);
			Vorname.MarkTextOnEnter = true;
			Vorname.Name = "Vorname";
			Vorname.ProvidedInfo = "";
			Vorname.Size = new Size(236, 20);
			Vorname.TabIndex = 0;
			Vorname.TabOnEnterKey = true;
			// 
			// BenutzerDiskret
			// 
			AcceptButton = BtnOk;
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			CancelButton = BtnCancel;
			ClientSize = new Size(871, 736);
			Controls.Add(AnmeldenamenLbl);
			Controls.Add(GrpBenutzerdaten);
			Controls.Add(GrpMandanten);
			Controls.Add(GrpAnmeldedaten);
			Controls.Add(GrpBerechtigungen);
			Controls.Add(BtnCancel);
			Controls.Add(BtnOk);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "BenutzerDiskret";
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Benutzer Einstellungen";
			GrpAnmeldedaten.ResumeLayout(false);
			GrpAnmeldedaten.PerformLayout();
			GrpBerechtigungen.ResumeLayout(false);
			GrpBerechtigungen.PerformLayout();
			GrpMandanten.ResumeLayout(false);
			GrpBenutzerdaten.ResumeLayout(false);
			GrpBenutzerdaten.PerformLayout();
			ResumeLayout(false);
		}
		/// <summary>
		/// Paragraphs are split on line feed alone, so a carriage return before it stays at the end
		/// of the preceding paragraph text.
		/// </summary>
		private static string[] ParagraphSeperators = new string[] { "\n" };
		private static byte[] EmptyBytes = new byte[0];
		/// <summary>
		/// Returns the index of the first Deleted row in the list, or -1. Callers revive that row
		/// instead of adding a new one.
		/// </summary>
		private static int _FindDeletedIndex(List<DataRow> DBFA) {
			return DBFA.FindIndex(a => a.RowState == DataRowState.Deleted);
		}
		#endregion
		/// <summary>
		/// Only stores the arguments and styles the controls; no data is touched until OnShown.
		/// Owner is later asked for the user's rights, and ExistingBenutzer feeds the
		/// duplicate-name check.
		/// </summary>
		public BenutzerDiskret(BenutzerVerwaltung Owner, bool CreateNew, string ExistingBenutzer) {
			_Owner = Owner;
			this.CreateNew = CreateNew;
			this._ExistingBenutzer = ExistingBenutzer;

			// Layout stays suspended across the designer setup so the controls are not laid out
			// repeatedly while they are added.
			SuspendLayout();
			//Diese _ Aufrufmethode ist für den Designer erforderlich.
			InitializeComponent();
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			ResumeLayout(false);
			// Label colours are set after InitializeComponent, so the designer defaults are
			// overridden here.
			AnmeldnamenLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			KenwortLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			KennwortBestaetigenLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			VornameLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			NachnameLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			SignaturLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
			// The description box gets the info colours from the start, because it only displays
			// texts chosen by the code.
			AnwendungsbereichBeschreibung.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);

			// The scope list starts in grey tones while it is being filled; OnShown switches it to
			// blue once binding is done.
			CheckListScope.StateCheckedNormal.Item.Back.Color1 = Color.LightGray;
			CheckListScope.StateCheckedNormal.Item.Back.Color2 = Color.LightGray;
			CheckListScope.StateCheckedNormal.Item.Back.ColorStyle = Krypton.Toolkit.PaletteColorStyle.Solid;
			CheckListScope.StateCheckedNormal.Item.Border.Color1 = Color.LightGray;
			CheckListScope.StateCheckedNormal.Item.Border.Color2 = Color.LightGray;
			CheckListScope.StateCheckedNormal.Item.Border.DrawBorders = Krypton.Toolkit.PaletteDrawBorders.All;
			CheckListScope.StateCommon.Item.Back.Color1 = Color.Gainsboro;
			CheckListScope.StateCommon.Item.Back.Color2 = Color.Gainsboro;
			CheckListScope.StateCommon.Item.Back.ColorStyle = Krypton.Toolkit.PaletteColorStyle.Solid;
			CheckListScope.StateCommon.Item.Border.Color1 = Color.Gainsboro;
			CheckListScope.StateCommon.Item.Border.Color2 = Color.Gainsboro;
			CheckListScope.StateCommon.Item.Border.DrawBorders = Krypton.Toolkit.PaletteDrawBorders.All;

			// The rights list also starts grey; OnShown later sets its active, disabled and item
			// colours.
			CheckListRechte.StateCommon.Back.Color1 = Color.LightGray;
			CheckListRechte.StateCheckedNormal.Item.Back.Color1 = Color.Transparent;
			CheckListRechte.StateCheckedNormal.Item.Back.Color2 = Color.Transparent;
			CheckListRechte.StateCheckedNormal.Item.Back.ColorStyle = Krypton.Toolkit.PaletteColorStyle.Solid;
			CheckListRechte.StateCheckedNormal.Item.Border.Color1 = Color.Transparent;
			CheckListRechte.StateCheckedNormal.Item.Border.Color2 = Color.Transparent;
			CheckListRechte.StateCheckedNormal.Item.Border.DrawBorders = Krypton.Toolkit.PaletteDrawBorders.All;
			CheckListRechte.StateCheckedNormal.Item.Content.LongText.Color1 = Color.DarkBlue;
			CheckListRechte.StateCheckedNormal.Item.Content.LongText.Color2 = Color.DarkBlue;

			CheckListRechte.StateCommon.Item.Back.Color1 = Color.Transparent;
			CheckListRechte.StateCommon.Item.Back.Color2 = Color.Transparent;
			CheckListRechte.StateCommon.Item.Back.ColorStyle = Krypton.Toolkit.PaletteColorStyle.Solid;
			CheckListRechte.StateCommon.Item.Border.Color1 = Color.Transparent;
			CheckListRechte.StateCommon.Item.Border.Color2 = Color.Transparent;
			CheckListRechte.StateCommon.Item.Border.DrawBorders = Krypton.Toolkit.PaletteDrawBorders.All;
			CheckListRechte.StateCommon.Item.Content.LongText.Color1 = Color.DarkBlue;
			CheckListRechte.StateCommon.Item.Content.LongText.Color2 = Color.DarkBlue;

			// Keeps the ladder in SetCheckListRechte_ItemCheck from running while
			// BindFromDataSource sets the stored ticks; OnShown clears it afterwards.
			CheckItem_Look = true;

			// The owner-drawn rights list calls SetRechteContent for every item it paints to fetch
			// its long description text.
			CheckListRechte.SetContent = SetRechteContent;
		}

		/// <summary>
		/// The setter reacts only to a different instance, so assigning the same source twice does
		/// nothing. A non-null source also gets a child binding source over the link-to-rights
		/// relation; null clears that source.
		/// </summary>
		internal OKBindingSource DataSource {
			get {
				return _DataSource;
			}
			set {
				if ( !ReferenceEquals(_DataSource, value) ) {
					_DataSource = value;
					if ( value != null ) {
						RollenDataSource = new OKBindingSource(value, "TAuthentifizierung_TAuthentifizierungRightScope");
					}
					else {
						RollenDataSource = null;
					}
				}
			}
		}


		/// <summary>
		/// Reads DataSource.Current on every access, so it follows the current position. The result
		/// is the parent user row of the current link row, found through the named relation.
		/// </summary>
		private DataRow BenutzerRow {
			get {
				var drv = (DataRowView)DataSource.Current;
				return drv.Row.GetParentRow("TAuthentifizierung_TBenutzer");
			}
		}

		/// <summary>
		/// Each read moves the cached binding source to the row that BenutzerRow currently returns.
		/// Callers therefore always receive it positioned on the current account's user row.
		/// </summary>
		private OKBindingSource BenutzerRowBindingSource {
			get {
				var benutzerRow = BenutzerRow;
				if ( _BenutzerRowBindingSource == null ) {
					var table = benutzerRow.Table;
					_BenutzerRowBindingSource = new OKBindingSource(table, null);
				}
				_BenutzerRowBindingSource.Position = _BenutzerRowBindingSource.GetRowsIndexInBindingSource(benutzerRow);
				return _BenutzerRowBindingSource;
			}
		}



		/// <summary>
		/// Set only by the DataSource setter.
		/// </summary>
		private OKBindingSource RollenDataSource { get; set; }

		protected override void OnShown(EventArgs e) {
			if ( CreateNew ) {
				// A new login needs a user row first; the link row below copies its "Benutzer"
				// key.
				newBenutzerItem = (DataRowView)BenutzerRowBindingSource.AddNew();
				// EndEdit commits the new user row to its table before the link row is created and
				// pointed at it.
				newBenutzerItem.EndEdit();

				newItem = (DataRowView)DataSource.AddNew();
				newItem.EndEdit();

				// Copies the user key into the link row; this is the key that BenutzerRow later
				// follows back to the parent.
				newItem.Row[DataColumnParser.FindColumn("Benutzer", newItem.Row.Table)] = newBenutzerItem.Row[DataColumnParser.FindColumn("Benutzer", newBenutzerItem.Row.Table)];

				// A new account starts with the hash of an empty password, which PWDBinding_Format
				// shows as an empty box.
				newItem.Row[DataColumnParser.FindColumn("PWDHash", newItem.Row.Table)] = CryptingHelpers.CreateSHAHash(string.Empty, CompanyKey);
				// KeyHash holds the hash of CompanyKey alone. The KeyHash setter compares against
				// that same value, so for a new account the password boxes stay enabled.
				newItem.Row[DataColumnParser.FindColumn("KeyHash", newItem.Row.Table)] = CryptingHelpers.CreateSHAHash(CompanyKey);

				// Moves Current to the new row, because BindFromDataSource reads
				// DataSource.Current.
				DataSource.Position = DataSource.IndexOf(newItem);
			}

			// Set once a right level has been applied, so the lower levels below are skipped.
			var abort = false;

			// Runs after Position has been moved, so a new account binds to its own new rows.
			BindFromDataSource();

			if ( CreateNew ) {
				// A new account starts with item 0 (program-wide) selected and ticked.
				// CheckListScope_ItemCheck would force item 0 to ticked in any case, and it posts
				// a refresh of the rights list.
				CheckListScope.SelectedIndex = 0;
				CheckListScope.SetItemChecked(0, true);
				// Posted, so the rights list is selected after BindFromDataSource has refilled it.
				BeginInvoke(new ThreadStart( delegate {
					CheckListRechte.SelectedIndex = 0;
					CheckListRechte.SetItemChecked(0, true);
				}));
				// Applies the ladder from index 0 directly, because CheckItem_Look is still true
				// and the ItemCheck handler would skip it.
				SetCheckListRechte_ItemCheck(new ItemCheckEventArgs(0, CheckState.Checked, CheckState.Unchecked));
			}

			// From here on, clicks in the rights list apply the ladder.
			CheckItem_Look = false;

			// Layout is suspended while groups are shown and styled; the finally block resumes it
			// even if a right check throws.
			SuspendLayout();
			try {
				// The three right levels are tested in order, and the first one that applies wins;
				// abort skips the lower levels.
				if ( _Owner.CheckUserRight(StandardScopes.SysConstants, UserRights.edit_MandAliasLst_Anmelden) ) {
					// The full right shows every group with normal input styling, and focus starts
					// on the login name.
					GrpAnmeldedaten.Visible = true;
					GrpBenutzerdaten.Visible = true;
					GrpBerechtigungen.Visible = true;
					GrpMandanten.Visible = true;
					if ( Anmeldenamen.CanFocus )
						Anmeldenamen.Focus();
					abort = true;
				}
				// Sachbearbeiter darf nur eigene Gruppe ändern
				if ( !abort && _Owner.CheckUserRight(StandardScopes.SysConstants, UserRights.edit_MandByBenutzer) ) {
					// This level shows all groups, but the scope, client and rights lists and the
					// description are drawn in info style.
					GrpAnmeldedaten.Visible = true;
					GrpBenutzerdaten.Visible = true;
					GrpBerechtigungen.Visible = true;
					GrpMandanten.Visible = true;

					ScopeLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
					CheckListScope.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);

					CheckListMandanten.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
					RechteLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;

					AnwendungsbereichBeschreibung.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
					CheckListRechte.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);

					// Without the full right, the logged-on user can still edit their own
					// password; for any other account every field is shown as info only.
					if ( String.Compare(PrincipalAccess.CurrentIdentity.Name, Anmeldenamen.Text) == 0 ) {
						AnmeldnamenLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
						Anmeldenamen.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
						if ( Kennwort.CanFocus )
							Kennwort.Focus();
					}
					else {
						AnmeldnamenLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
						Anmeldenamen.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
						KenwortLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
						Kennwort.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
						KennwortBestaetigenLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
						Kennwort2.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
						VornameLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
						Vorname.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
						NachnameLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
						Nachname.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
						SignaturLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
						Signatur.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
					}
					abort = true;
				}
				// This level shows only the login and personal data groups; the rights and client
				// groups keep the hidden state from InitializeComponent. With none of the three
				// rights, every group stays hidden.
				if ( !abort && _Owner.CheckUserRight(StandardScopes.SysConstants, UserRights.edit_PersonsByBenutzer) ) {
					GrpAnmeldedaten.Visible = true;
					AnmeldnamenLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
					Anmeldenamen.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
					if ( Kennwort.CanFocus )
						Kennwort.Focus();
					GrpBenutzerdaten.Visible = true;
					VornameLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
					Vorname.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
					NachnameLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
					Nachname.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
					SignaturLbl.ForeColor = Wo5Colors.DescriptionLableForeColor;
					Signatur.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
				}
			}
			finally {
				ResumeLayout();
			}
			// Binding is finished, so the scope list switches from its grey build-time colours to
			// blue, with ticked items in sky blue.
			CheckListScope.StateCheckedNormal.Item.Back.Color1 = Color.SkyBlue;
			CheckListScope.StateCheckedNormal.Item.Back.Color2 = Color.SkyBlue;
			CheckListScope.StateCheckedNormal.Item.Back.ColorStyle = Krypton.Toolkit.PaletteColorStyle.Solid;
			CheckListScope.StateCheckedNormal.Item.Border.Color1 = Color.SkyBlue;
			CheckListScope.StateCheckedNormal.Item.Border.Color2 = Color.SkyBlue;
			CheckListScope.StateCheckedNormal.Item.Border.DrawBorders = Krypton.Toolkit.PaletteDrawBorders.All;
			CheckListScope.StateCommon.Item.Back.Color1 = Color.LightBlue;
			CheckListScope.StateCommon.Item.Back.Color2 = Color.LightBlue;
			CheckListScope.StateCommon.Item.Back.ColorStyle = Krypton.Toolkit.PaletteColorStyle.Solid;
			CheckListScope.StateCommon.Item.Border.Color1 = Color.LightBlue;
			CheckListScope.StateCommon.Item.Border.Color2 = Color.LightBlue;
			CheckListScope.StateCommon.Item.Border.DrawBorders = Krypton.Toolkit.PaletteDrawBorders.All;

			// A disabled rights list is drawn grey; CheckListScope_SelectedIndexChanged disables
			// it while an unticked area shows the inherited rights.
			CheckListRechte.StateActive.Back.Color1 = Color.WhiteSmoke;
			CheckListRechte.StateActive.Back.Color2 = Color.WhiteSmoke;

			CheckListRechte.StateDisabled.Back.Color1 = Color.LightGray;
			CheckListRechte.StateDisabled.Back.Color2 = Color.LightGray;

			CheckListRechte.StateCheckedNormal.Item.Back.Color1 = Color.Transparent;
			CheckListRechte.StateCheckedNormal.Item.Back.Color2 = Color.Transparent;
			CheckListRechte.StateCheckedNormal.Item.Back.ColorStyle = Krypton.Toolkit.PaletteColorStyle.Solid;
			CheckListRechte.StateCheckedNormal.Item.Border.Color1 = Color.Transparent;
			CheckListRechte.StateCheckedNormal.Item.Border.Color2 = Color.Transparent;
			CheckListRechte.StateCheckedNormal.Item.Border.DrawBorders = Krypton.Toolkit.PaletteDrawBorders.All;

			CheckListRechte.StateCommon.Item.Back.Color1 = Color.LightBlue;
			CheckListRechte.StateCommon.Item.Back.Color2 = Color.LightBlue;
			CheckListRechte.StateCommon.Item.Back.ColorStyle = Krypton.Toolkit.PaletteColorStyle.Solid;
			CheckListRechte.StateCommon.Item.Border.Color1 = Color.LightBlue;
			CheckListRechte.StateCommon.Item.Border.Color2 = Color.LightBlue;
			CheckListRechte.StateCommon.Item.Border.DrawBorders = Krypton.Toolkit.PaletteDrawBorders.All;

			CheckListMandanten.StateCheckedNormal.Item.Back.Color1 = Color.Transparent;
			CheckListMandanten.StateCheckedNormal.Item.Back.Color2 = Color.Transparent;
			CheckListMandanten.StateCheckedNormal.Item.Back.ColorStyle = Krypton.Toolkit.PaletteColorStyle.Solid;
			CheckListMandanten.StateCheckedNormal.Item.Border.Color1 = Color.Transparent;
			CheckListMandanten.StateCheckedNormal.Item.Border.Color2 = Color.Transparent;
			CheckListMandanten.StateCheckedNormal.Item.Border.DrawBorders = Krypton.Toolkit.PaletteDrawBorders.All;

			CheckListMandanten.StateCommon.Item.Back.Color1 = Color.LightBlue;
			CheckListMandanten.StateCommon.Item.Back.Color2 = Color.LightBlue;
			CheckListMandanten.StateCommon.Item.Back.ColorStyle = Krypton.Toolkit.PaletteColorStyle.Solid;
			CheckListMandanten.StateCommon.Item.Border.Color1 = Color.LightBlue;
			CheckListMandanten.StateCommon.Item.Border.Color2 = Color.LightBlue;
			CheckListMandanten.StateCommon.Item.Border.DrawBorders = Krypton.Toolkit.PaletteDrawBorders.All;
			// An exact, case-sensitive match on the bound name. For that account, the name and all
			// three lists are drawn in info style and the red note explains why.
			if ( Anmeldenamen.Text == "Administrator" ) {
				Anmeldenamen.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
				CheckListRechte.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
				CheckListScope.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
				CheckListMandanten.SetInputControlInfoStyle(Wo5Colors.InfoBackColor, Wo5Colors.InfoForeColor);
				AnmeldenamenLbl.Text = "Der Administrator Anmeldenamen kann nicht verändert werden!\r\n\r\nDie Administratorrechte können nicht eingeschränkt werden.\r\n\r\nJeder Mandant ist automatisch dem Administrator zugeordnet.";
				AnmeldenamenLbl.Visible = true;
			}
			else {
				AnmeldenamenLbl.Visible = false;
			}
			// Lets Shown subscribers run before InitNickName is recorded.
			base.OnShown(e);

			// Stored after binding, so IsValid can tell an unchanged name from a rename; a new
			// account starts from an empty name, so any name is checked for duplicates.
			if ( CreateNew )
				InitNickName = "";
			else
				InitNickName = Anmeldenamen.Text;
		}

		/// <summary>
		/// Makes DR the current link row and t its table, then maps logical column names to real
		/// columns through DataColumnParser. The password flows in two hops. The data column is
		/// bound to this form's PWDHash property, and PWDBinding binds Kennwort.Text to that
		/// property through Format and Parse. The first binding must be added before PWDBinding
		/// reads PWDHash. Clients and rights are bound last because they need DR and t.
		/// </summary>
		private void BindFromDataSource() {
			var dbv = (DataRowView)DataSource.Current;
			DR = dbv.Row;
			t = DR.Table;

			MainMapping = DataColumnParser.GetMappingDictionary(t);

			foreach ( var item in MainMapping ) {
				switch ( item.Key ) {
					case "NickName":
						// The login name column is marked unique, so duplicate names in the table
						// fail at the data level as well.
						item.Value.Unique = true;
						// DataSourceUpdateMode.Never keeps typing from changing the row until
						// BindToDataSource writes the value explicitly.
						Anmeldenamen.DataBindings.Add(new Binding("Text", DataSource, item.Value.ColumnName, false, DataSourceUpdateMode.Never));
						break;
					case "Benutzer":
						BindBenutzer();
						break;
					case "PWDHash":
						// The bindings never update the data on their own; BindToDataSource writes
						// them all explicitly on OK. The null value stands for the empty-password
						// hash.
						DataBindings.Add(new Binding("PWDHash", DataSource, item.Value.ColumnName, true, DataSourceUpdateMode.Never, CryptingHelpers.CreateSHAHash(string.Empty, CompanyKey)));
						break;
					case "KeyHash":
						DataBindings.Add(new Binding("KeyHash", DataSource, item.Value.ColumnName, true, DataSourceUpdateMode.Never, CryptingHelpers.CreateSHAHash(CompanyKey)));
						break;
				}
			}
			// Formatting is enabled so that the Format and Parse handlers run; they turn the byte
			// hash into text for display and text back into a hash.
			PWDBinding = new Binding("Text", this, "PWDHash", true, DataSourceUpdateMode.Never);
			PWDBinding.Format += PWDBinding_Format;
			PWDBinding.Parse += PWDBinding_Parse;
			Kennwort.DataBindings.Add(PWDBinding);
			BindToMandanten();
			BindToBerechtigungen();
		}

		/// <summary>
		/// True only while CheckListScope_SelectedIndexChanged resets the rights list's DataSource,
		/// so the events that reset fires are ignored.
		/// </summary>
		private bool IgnoreCheckListRechteEvents;
		/// <summary>
		/// GUI row of the area whose rights were last shown; null until the first call of
		/// CheckListScope_SelectedIndexChanged, which then has nothing to save.
		/// </summary>
		private DataRow SelectedScope;
		/// <summary>
		/// The link row being edited; set by BindFromDataSource.
		/// </summary>
		private DataRow DR;
		/// <summary>
		/// Detail rows (including Deleted ones) of the area whose rights the list currently
		/// displays; the XOR change flags are computed against this list.
		/// </summary>
		private List<DataRow> R4S;
		private DataTable t;
		private DataColumnParser.ColumnMappingDictionary MainMapping;

		/// <summary>
		/// Both choice tables are taken from the DataSet of the link table. The lists are bound to
		/// generated GUI copies, not to the choice tables themselves.
		/// </summary>
		private void BindChoiceTables() {
			TScope = t.DataSet.Tables["TScope_Choice"];
			TRight = t.DataSet.Tables["TRight_FixedChoice"];

			CreateGUIDS(out TScopeGUI, out TRightGUI, out TRightDescrGUI);

			CheckListScope.DataSource = TScopeGUI;
			CheckListScope.DisplayMember = "Display";

			CheckListRechte.DataSource = TRightGUI;
			CheckListRechte.DisplayMember = "Display";
		}

		/// <summary>
		/// Builds a separate DataSet of three tables. The two list tables hold the ID in column 0,
		/// display text in column 1, the enum helper in column 2 and the source choice row in
		/// column 3. The description table is tied to both by relations, which add foreign-key
		/// constraints. Every right and area therefore has to exist in its parent table before a
		/// description row naming it is added, which is why areas are filled before rights.
		/// </summary>
		private DataSet CreateGUIDS(out DataTable tScope, out DataTable tRight, out DataTable tRightDescr) {
			var res = new DataSet("GUI-DataSet");

			tRight = new DataTable("_TRight-GUI");
			DataColumn c;
			tRight.Columns.AddRange(
				new[] {
					c = new DataColumn("RightID", typeof(int)),
					new DataColumn("Display", typeof(string)),
					new DataColumn("Enum", typeof(DbRightEnumProp)),
					new DataColumn("Row", typeof(DataRow))
				});
			res.Tables.Add(tRight);

			tScope = new DataTable("_TScope-GUI");
			DataColumn s_scope;
			tScope.Columns.AddRange(
				new[] {
					s_scope = new DataColumn("ScopeID", typeof(int)),
					new DataColumn("Display", typeof(string)),
					new DataColumn("Enum", typeof(DbScopeEnumProp)),
					new DataColumn("Row", typeof(DataRow))
				});
			res.Tables.Add(tScope);

			tRightDescr = new DataTable("_TRightDescr-GUI");
			DataColumn r, s;
			tRightDescr.Columns.AddRange(
				new[] {
					r = new DataColumn("RightID", typeof(int)),
					s = new DataColumn("ScopeID", typeof(int)),
					new DataColumn("Description", typeof(string))
				});
			res.Tables.Add(tRightDescr);
			tRightDescr.ParentRelations.Add(c, r);
			tRightDescr.ParentRelations.Add(s_scope, s);

			DataRow row, descriptionRow;

			foreach ( DataRow dataRow in TScope.Select() ) {
				row = tScope.NewRow();

				// Column 0 of each area choice row is cast to int and then to StandardScopesDb, so
				// it must hold the numeric area ID.
				var dbScopeEnumProp = DbScopeEnumProp.Get((StandardScopesDb)(int)dataRow[0]);

				row[0] = dataRow[0];
				row[1] = dbScopeEnumProp.Display;
				row[2] = dbScopeEnumProp;
				row[3] = dataRow;
				tScope.Rows.Add(row);

			}

			foreach ( DataRow item in TRight.Select() ) {
				row = tRight.NewRow();
				// As with areas, column 0 of each right choice row must hold the numeric right ID.
				var dbRightEnumProp = DbRightEnumProp.Get((RightDb)(int)item[0]);

				row[0] = item[0];
				row[1] = dbRightEnumProp.Display;
				row[2] = dbRightEnumProp;
				row[3] = item;
				tRight.Rows.Add(row);
				// Iterates over every StandardScopesDb value, not only those present in
				// TScope_Choice; under the foreign-key constraint each of those values must also
				// exist in tScope.
				foreach ( var scope in (StandardScopesDb[])Enum.GetValues(typeof(StandardScopesDb)) ) {
					descriptionRow = tRightDescr.NewRow();
					descriptionRow[0] = item[0];
					descriptionRow[1] = (int)scope;
					// For each right and each area a pre-wrapped description is stored, giving
					// rights × areas rows.
					descriptionRow[2] = AddWordWrapWithToParagraphs(dbRightEnumProp[scope], ParagraphSeperators);
					tRightDescr.Rows.Add(descriptionRow);
				}
			}
			// Kept for _BindCheckListToSource. Items from a generated table are redirected by
			// _CheckedEntryIndex to their source row's own key.
			TS_PKCol_GUI = s_scope;
			return res;
		}

		/// <summary>
		/// Adds the word wrap with to paragraphs.
		/// </summary>
		/// <param name="ParagraphedText">The paragraphed text.</param>
		/// <param name="ParagraphSeperators">The paragraph seperators.</param>
		/// <returns></returns>
		private string AddWordWrapWithToParagraphs(string ParagraphedText, string[] ParagraphSeperators) {
			// Wraps each paragraph separately and joins them with AppendLine. For example, "A\nB"
			// becomes the wrapped "A", a newline, then the wrapped "B".
			var paragraphs = ParagraphedText.Split(ParagraphSeperators, StringSplitOptions.None);
			if ( paragraphs.Length > 0 ) {
				var wrapped = new StringBuilder();
				AddWordWrap(wrapped, paragraphs[0]);
				for ( int i = 1; i < paragraphs.Length; i++ ) {
					string para = paragraphs[i];
					AddWordWrap(wrapped.AppendLine(), para);
				}
				return wrapped.ToString();
			}
			return string.Empty;
		}

		/// <summary>
		/// Convenience overload that wraps into a fresh builder and returns the text.
		/// </summary>
		private string AddWordWrap(string Text) {
			var wrapped = new StringBuilder();
			return AddWordWrap(wrapped, Text).ToString();
		}

		private StringBuilder AddWordWrap(StringBuilder Wrapped, string Text) {
			// Wraps words by the pixel width the list paints with, less a 20-pixel margin. For
			// example, with a width of 311 and a space of 4, a 150-pixel line plus a 160-pixel
			// word gives 314, so the word starts a new line.
			var width = CheckListRechte.Width - 20;
			// Uses the long-text font from the rights list's palette, the same style its item
			// descriptions are painted with, so the measured widths match the drawing.
			var font = CheckListRechte.GetResolvedPalette().GetContentLongTextFont(IxvoTia.OfficeKit.Krypton.Toolkit.PaletteContentStyle.LabelLongText, IxvoTia.OfficeKit.Krypton.Toolkit.PaletteState.Normal);

			var lines = Text.Split(new[] { ' ' }, StringSplitOptions.None);

			float measuredLength = 0;
			var gfx = CheckListRechte.CreateGraphics();
			try {
				// Each measure is laid out within width, so a single word wider than the list is
				// reported as no wider than that width.
				SizeF size = gfx.MeasureString(" ", font, width);
				float widthOfSpace = size.Width;
				foreach ( var line in lines ) {
					size = gfx.MeasureString(line, font, width);
					// The first word is never wrapped, even when it is wider than the width.
					if ( measuredLength == 0 ) {
						measuredLength = size.Width;
					}
					else {
						float newLength = measuredLength + size.Width + widthOfSpace;
						if ( newLength > width ) {
							measuredLength = size.Width;
							Wrapped.Append("\r\n");
						}
						else {
							Wrapped.Append(" ");
							measuredLength = newLength;
						}
					}
					Wrapped.Append(line);
				}
			}
			finally {
				gfx.Dispose();
			}
			return Wrapped;
		}

		private DataTable TScope;
		private DataTable TScopeGUI;
		private DataRelation Rel_Rollen4Auth;
		private List<DataRow> RFA;
		private DataColumn TRIDCol;
		private DataColumn TR_PKCol;
		/// <summary>
		/// Keyed by the GUI area row; the value holds one flag per rights-list index, telling
		/// whether that right's tick differs from the data.
		/// </summary>
		private readonly Dictionary<DataRow, bool[]> RightsChanged = new Dictionary<DataRow, bool[]>();

		/// <summary>
		/// The order matters. The choice tables must be bound before the relations and key columns
		/// are resolved, the stored ticks must be set before the handlers are attached, and the
		/// final call fills the rights list for the selected area.
		/// </summary>
		private void BindToBerechtigungen() {
			BindChoiceTables();

			Rel_Rollen4Auth = t.ChildRelations["TAuthentifizierung_TAuthentifizierungRightScope"];
			TSIDCol = DataColumnParser.FindColumn("Scope", Rel_Rollen4Auth.ChildTable);
			// TScope and TRight must each have a primary key; index 0 of PrimaryKey is used as the
			// key that link rows point to.
			TS_PKCol = TScope.PrimaryKey[0];

			Rel_Right4Scope = Rel_Rollen4Auth.ChildTable.ChildRelations["TAuthentifizierungRightScope_TAuthentifizierungRightScopeDetail"];
			TRIDCol = DataColumnParser.FindColumn("Right", Rel_Right4Scope.ChildTable);
			TR_PKCol = TRight.PrimaryKey[0];

			// Selects Deleted rows too, so the revive logic in _BindCheckListToSource can reuse
			// them.
			var scopeRows = Rel_Rollen4Auth.ChildTable.Select(
				String.Format("[{0}]={1}"
					, Rel_Rollen4Auth.ChildColumns[0]
					, DR[Rel_Rollen4Auth.ParentColumns[0]])
				, null
				, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent
			);

			// RFA holds this account's area link rows; _BindCheckListToSource later adds to,
			// revives or deletes from it.
			RFA = new List<DataRow>(scopeRows);
			for ( var i = 0; i < CheckListScope.Items.Count; i++ ) {
				var itemRow = CheckListScope.Items[i] as DataRowView;
				var aktRelObj = itemRow.Row;
				var BinDB = _IsChecked(aktRelObj, RFA, TS_PKCol, TSIDCol);
				// Ticks are set while CheckItem_Look is still true, and before the ItemCheck
				// handlers are attached.
				CheckListScope.SetItemChecked(i, BinDB);
			}

			// Removing before adding keeps each handler attached once even if binding runs again.
			CheckListScope.SelectedIndexChanged -= CheckListScope_SelectedIndexChanged;
			CheckListScope.SelectedIndexChanged += CheckListScope_SelectedIndexChanged;

			CheckListRechte.SelectedIndexChanged -= CheckListRechte_SelectedIndexChanged;
			CheckListRechte.SelectedIndexChanged += CheckListRechte_SelectedIndexChanged;

			CheckListRechte.ItemCheck -= CheckListRechte_ItemCheck;
			CheckListRechte.ItemCheck += CheckListRechte_ItemCheck;

			CheckListScope.ItemCheck -= CheckListScope_ItemCheck;
			CheckListScope.ItemCheck += CheckListScope_ItemCheck;

			// Passing nulls is allowed because the handler ignores its arguments. SelectedScope is
			// still null, so nothing is saved, and the rights list is loaded for the area selected
			// now.
			CheckListScope_SelectedIndexChanged(null, null);
		}

		/// <summary>
		/// Rights form a ladder: every item below the clicked index is ticked and every item above
		/// it is unticked. CheckItem_Look stops the SetItemChecked calls from re-entering this
		/// method.
		/// </summary>
		private void SetCheckListRechte_ItemCheck(ItemCheckEventArgs e) {
			CheckItem_Look = true;
			// Worked example: with five rights and a click on index 2, items 0 and 1 are unticked
			// and items 3 and 4 are ticked, while item 2 takes the value the click gives it.
			// Called with index 0, as OnShown does, every item after the first is ticked.
			for ( var i = 0; i < CheckListRechte.Items.Count; i++ ) {
				if ( i < e.Index )
					CheckListRechte.SetItemChecked(i, false);
				else if ( i > e.Index )
					CheckListRechte.SetItemChecked(i, true);
			}
			CheckItem_Look = false;
		}


		private void CheckListRechte_ItemCheck(object sender, ItemCheckEventArgs e) {
			if ( IgnoreCheckListRechteEvents )
				return;

			// CheckItem_Look is true while the dialog is being built and while the ladder is
			// applied, so only real user clicks spread.
			if ( !CheckItem_Look ) {
				// Each real click re-applies the ladder around the clicked index.
				SetCheckListRechte_ItemCheck(e);
			}
		}

		/// <summary>
		/// Called while the list paints. The index chooses a GUI rights row, and column 0 of that
		/// row gives the right ID for the description lookup.
		/// </summary>
		private void SetRechteContent(IxvoTia.OfficeKit.Krypton.Toolkit.ViewDrawButton button, IxvoTia.OfficeKit.Krypton.Toolkit.FixedContentValue content, int index) {
			var dataRow = ((DataRowView)CheckListRechte.Items[index]).Row;
			var rightID = (int)dataRow[0];
			content.LongText = GetRight4ScopeDescription(rightID);
		}

		private string GetRight4ScopeDescription(int RightID) {
			// The description depends on the right and also on the area selected in the scope
			// list, so the same right reads differently per area.
			var scopeID = (int)((DataRowView)CheckListScope.SelectedItem).Row[0];
			// Caches the last description lookup, since SetRechteContent asks for the same right
			// and area many times while painting.
			if ( _lastRightID != RightID || _lastScopeID != scopeID ) {
				// Both IDs are integers written straight into the filter expression.
				var descriptions = TRightDescrGUI.Select(string.Format("[RightID]={0} AND [ScopeID]={1}", RightID, scopeID));
				var result = "<keine Beschreibung Verfügbar>";
				if ( descriptions.Length > 0 ) {
					result = descriptions[0][2] as string;
				}
				_lastRightID = RightID;
				_lastScopeID = scopeID;
				_lastDescr = result;
			}
			return _lastDescr;
		}

		private void CheckListRechte_SelectedIndexChanged(object sender, EventArgs e) {
			if ( IgnoreCheckListRechteEvents )
				return;

			var rightID = (int)((DataRowView)CheckListRechte.SelectedItem).Row[0];

			// Overwrites the area explanation that CheckListScope_SelectedIndexChanged put into
			// the same box.
			AnwendungsbereichBeschreibung.Text = GetRight4ScopeDescription(rightID);
		}

		private void CheckListScope_ItemCheck(object sender, ItemCheckEventArgs e) {
			// Item 0 (program-wide settings) can never be unticked; every other area falls back on
			// it.
			if ( e.Index == 0 )
				e.NewValue = CheckState.Checked;

			// Posted, so the rights list updates after the checkbox has taken its new value;
			// during ItemCheck the old value is still in place.
			BeginInvoke(new EventHandler(CheckListScope_SelectedIndexChanged), new object[] { null, null });
		}

		/// <summary>
		/// Three phases. First the ticks of the area being left are saved as difference flags. Then
		/// the detail rows of the area to display are loaded (its own if ticked, otherwise item
		/// 0's). Finally the list is rebound and re-ticked from the stored state combined with the
		/// remembered flags. BindToDataSource also calls it to save the open area before writing.
		/// </summary>
		private void CheckListScope_SelectedIndexChanged(object sender, EventArgs e) {
			bool[] changes;

			// Edits are saved for the area being left only while the rights list is enabled; a
			// disabled list shows inherited rights, and its ticks are not edits.
			if ( SelectedScope != null
				 && CheckListRechte.Enabled ) {
				if ( !RightsChanged.TryGetValue(SelectedScope, out changes) ) {
					// One flag per rights item, in list order; this assumes the rights list has
					// the same items in every area.
					changes = new bool[CheckListRechte.Items.Count];
					for ( int i = 0; i < changes.Length; i++ ) {
						changes[i] = false;
					}
					RightsChanged[SelectedScope] = changes;
				}
				for ( int i = 0; i < CheckListRechte.Items.Count; i++ ) {
					var itemRow = CheckListRechte.Items[i] as DataRowView;
					var myRight = itemRow.Row;
					var CheckedInDB = _IsChecked(myRight, R4S, TR_PKCol, TRIDCol);
					// Stores, per right, whether the ticked state differs from the data (XOR), so
					// the user's edits survive switching to another area and back.
					changes[i] = (CheckedInDB ^ CheckListRechte.GetItemChecked(i));
				}
			}

			// SelectedItem is a row of the GUI table; the RightsChanged keys and the HandleDetails
			// lookups use these same rows.
			SelectedScope = ((DataRowView)CheckListScope.SelectedItem).Row;

			DataRow rightsScope;
			// A ticked area shows its own rights. An unticked area shows the rights of item 0
			// (program-wide) read-only, since it inherits those.
			if ( CheckListScope.GetItemChecked(CheckListScope.SelectedIndex) ) {
				rightsScope = SelectedScope;
				var dbIndex = _CheckedEntryIndex(SelectedScope, RFA, TS_PKCol, TSIDCol);
				if ( dbIndex >= 0 ) {
					var zeile = RFA[dbIndex];
					// Deleted detail rows are included so HandleDetails can revive them later;
					// _IsChecked ignores them when ticking.
					var detailRows = Rel_Right4Scope.ChildTable.Select(
						String.Format("[{0}]={1}"
							, Rel_Right4Scope.ChildColumns[0]
							, zeile[Rel_Right4Scope.ParentColumns[0]])
						, null
						, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent
					);
					R4S = new List<DataRow>(detailRows);
				}
				else {
					R4S = new List<DataRow>();
				}
				// A ticked area has rights of its own, so its list is editable.
				CheckListRechte.Enabled = true;
				if ( CheckListScope.SelectedIndex == 0 )
					AnwendungsbereichBeschreibung.Text = "Die ausgewählten 'Rechte' werden in allen Anwendungsbereichen gesetzt solange nicht in einem angekreuzten Anwendungsbereich spezielle Rechte gesetzt wurden.";
				else
					AnwendungsbereichBeschreibung.Text = "Die ausgewählten 'Rechte' ersetzten die 'Programmweite Einstellungen' im gewählten Anwendungsbereich. Entfernen Sie das Häkchen um dies zu ändern.";

			}
			else {
				// Row of item 0 (program-wide), whose detail rows are shown for an unticked area.
				rightsScope = ((DataRowView)CheckListScope.Items[0]).Row;
				var dbIndex = _CheckedEntryIndex(rightsScope, RFA, TS_PKCol, TSIDCol);
				if ( dbIndex >= 0 ) {
					var zeile = RFA[dbIndex];
					var detailRows = Rel_Right4Scope.ChildTable.Select(
						String.Format("[{0}]={1}"
							, Rel_Right4Scope.ChildColumns[0]
							, zeile[Rel_Right4Scope.ParentColumns[0]])
						, null
						, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent
					);
					R4S = new List<DataRow>(detailRows);
				}
				else {
					R4S = new List<DataRow>();
				}
				// Disabled, so the inherited ticks shown here are not saved as edits of this area
				// when the user leaves it.
				CheckListRechte.Enabled = false;

				if ( CheckListScope.SelectedIndex == 0 )
					AnwendungsbereichBeschreibung.Text = "Die ausgewählten 'Rechte' werden in allen Anwendungsbereichen gesetzt solange nicht in einem angekreuzten Anwendungsbereich spezielle Rechte gesetzt wurden.";
				else
					AnwendungsbereichBeschreibung.Text = "Die angezeigten 'Rechte' werden von den 'Programmweite Einstellungen' übernommen, solange Sie hier keine speziellen Rechte setzen.";
			}

			if ( !RightsChanged.TryGetValue(rightsScope, out changes) ) {
				changes = new bool[CheckListRechte.Items.Count];
				for ( int i = 0; i < changes.Length; i++ ) {
					changes[i] = false;
				}
				// The new array is filed under SelectedScope, not rightsScope; when the two
				// differ, the inherited area gets an empty change array under its own row.
				RightsChanged[SelectedScope] = changes;
			}

			// Resetting DataSource forces the owner-drawn items to fetch SetRechteContent again
			// for the new area's descriptions; the flag stops the selection and check events that
			// the reset fires from counting as user edits. The reset clears the ticks, so they are set
			// after it.
			bool ab = IgnoreCheckListRechteEvents;
			IgnoreCheckListRechteEvents = true;
			try {
				var ds = CheckListRechte.DataSource;
				var dm = CheckListRechte.DisplayMember;
				CheckListRechte.DataSource = null;
				CheckListRechte.DataSource = ds;
				CheckListRechte.DisplayMember = dm;
			}
			finally {
				IgnoreCheckListRechteEvents = ab;
			}
			for ( var i = 0; i < CheckListRechte.Items.Count; i++ ) {
				var itemRow = CheckListRechte.Items[i] as DataRowView;
				var myRight = itemRow.Row;
				var CheckedInDB = _IsChecked(myRight, R4S, TR_PKCol, TRIDCol);
				// Displayed state = stored state XOR remembered change; for example stored true
				// with change true shows unticked.
				CheckListRechte.SetItemChecked(i, CheckedInDB ^ changes[i]);
			}

			// Forces a repaint, so every item asks SetRechteContent for the description of the
			// newly selected area.
			CheckListRechte.Refresh();
		}

		private List<DataRow> DBFA;
		/// <summary>
		/// TDataBase table; the client list binds to it directly, so its items are the source rows
		/// themselves.
		/// </summary>
		private DataTable TDataBases;
		private DataColumn TDbIDCol;
		private DataColumn TDb_PKCol;
		/// <summary>
		/// Primary key column of TScope_Choice; the area link rows store its value in TSIDCol.
		/// </summary>
		private DataColumn TS_PKCol;
		private DataColumn TS_PKCol_GUI;
		private DataColumn TSIDCol;
		private DataTable TRight;
		private DataTable TRightGUI;
		private DataTable TRightDescrGUI;
		/// <summary>
		/// Answers CheckUserRight for the right levels in OnShown.
		/// </summary>
		private BenutzerVerwaltung _Owner;
		private DataRelation Rel_Mandanten4Auth;
		private DataRelation Rel_Right4Scope;

		/// <summary>
		/// Binds the client list to the client table, then ticks each client that has a live link
		/// row for DR. Deleted link rows are still collected in DBFA so they can be revived on
		/// save.
		/// </summary>
		private void BindToMandanten() {
			TDataBases = t.DataSet.Tables["TDataBase"];
			CheckListMandanten.DataSource = TDataBases;
			// The display column is looked up through the logical name "Bezeichnung", so the real
			// column name may differ.
			CheckListMandanten.DisplayMember = DataColumnParser.FindColumn("Bezeichnung", TDataBases).ColumnName;

			Rel_Mandanten4Auth = t.ChildRelations["TAuthentifizierung_TDataBasesForAuthentifizierung"];
			TDbIDCol = DataColumnParser.FindColumn("DataBase", Rel_Mandanten4Auth.ChildTable);
			TDb_PKCol = TDataBases.PrimaryKey[0];

			var DBFZ = Rel_Mandanten4Auth.ChildTable.Select(
				String.Format("[{0}]={1}"
					, Rel_Mandanten4Auth.ChildColumns[0]
					, DR[Rel_Mandanten4Auth.ParentColumns[0]])
				, null
				, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent
			);

			DBFA = new List<DataRow>(DBFZ);
			for ( var i = 0; i < CheckListMandanten.Items.Count; i++ ) {
				var itemRow = CheckListMandanten.Items[i] as DataRowView;
				var aktRelObj = itemRow.Row;
				var BinDB = _IsChecked(aktRelObj, DBFA, TDb_PKCol, TDbIDCol);
				CheckListMandanten.SetItemChecked(i, BinDB);
			}
		}

		private static bool _IsChecked(DataRow itemRow, List<DataRow> DBFA, DataColumn PKCol, DataColumn DbIDCol) {
			return _CheckedEntryIndex(itemRow, DBFA, PKCol, DbIDCol) >= 0;
		}

		/// <summary>
		/// Returns the position within the given list of the live link row whose key column equals
		/// the item's key, or -1 if there is none.
		/// </summary>
		private static int _CheckedEntryIndex(DataRow itemRow, List<DataRow> DBFA, DataColumn PKCol, DataColumn DbIDCol) {
			// Items from the generated tables (names starting with '_') carry the source choice
			// row in column 3; compare on that row's own primary key, not the key passed in.
			if ( itemRow.Table.TableName[0] == '_' ) {
				itemRow = (DataRow)itemRow[3];
				PKCol = itemRow.Table.PrimaryKey[0];
			}

			// Deleted and detached link rows count as not linked, so a row the user unticked and
			// then ticked again is found as free and not as a match.
			return DBFA.FindIndex(a =>
				(a.RowState != DataRowState.Deleted)
				&& (a.RowState != DataRowState.Detached)
				&& Object.Equals(a[DbIDCol],
				itemRow[PKCol])
			);
		}

		/// <summary>
		/// Binds the three personal-data boxes to the user row through the positioned binding
		/// source. The listed extra columns are skipped explicitly, and any other key falls through
		/// the switch without a binding.
		/// </summary>
		private void BindBenutzer() {
			var benutzerRow = BenutzerRow;

			var TBenutzer = benutzerRow.Table;

			var BenutzerVerwaltungMap = DataColumnParser.GetMappingDictionary(TBenutzer);
			// Read once, so the binding source is repositioned a single time for all three
			// bindings.
			var BenutzerRowBindingSource = this.BenutzerRowBindingSource;
			foreach ( var item in BenutzerVerwaltungMap ) {
				switch ( item.Key ) {
					case "VorName":
						Vorname.DataBindings.Add(new Binding("Text", BenutzerRowBindingSource, item.Value.ColumnName, false, DataSourceUpdateMode.Never));
						break;
					case "Bezeichnung":
						Nachname.DataBindings.Add(new Binding("Text", BenutzerRowBindingSource, item.Value.ColumnName, false, DataSourceUpdateMode.Never));
						break;
					case "Signatur":
						Signatur.DataBindings.Add(new Binding("Text", BenutzerRowBindingSource, item.Value.ColumnName, false, DataSourceUpdateMode.Never));
						break;
					case "Abteilung":
					case "Telefon":
					case "Email":
					case "Geloescht":
						continue;
				}
			}
		}

		private void BindToDataSource() {
			var s1 = CheckListMandanten.Focused;
			var s2 = CheckListMandanten.IsActive;
			var s3 = CheckListMandanten.IsPendingRefresh;

			// Kennwort comes before this form: its Parse turns the text into a hash in PWDHash,
			// and the form's own binding then writes that hash to the data. Reversing the order
			// would store the old hash.
			var boundControls = new Control[] { Kennwort, Anmeldenamen, Vorname, Nachname, Signatur, this };
			foreach ( var c in boundControls ) {
				foreach ( Binding b in c.DataBindings ) {
					// A FormatException thrown from PWDBinding_Parse leaves this loop and reaches
					// the catch in OnClosing, which cancels the close.
					b.WriteValue();
				}
			}

			// Clients have no detail rows, so no handler is passed.
			_BindCheckListToSource(CheckListMandanten, DR, Rel_Mandanten4Auth, DBFA, TDb_PKCol, TDbIDCol, null);
			// Saves the ticks of the area that is open into RightsChanged, so HandleDetails also
			// sees the edits made since the last area switch.
			CheckListScope_SelectedIndexChanged(null, null);
			// Area link rows are written with HandleDetails, which then applies the stored rights
			// flags to each ticked area.
			_BindCheckListToSource(CheckListScope, DR, Rel_Rollen4Auth, RFA, TS_PKCol_GUI, TSIDCol, HandleDetails);
		}

		/// <summary>
		/// For each list item, compares its tick against its live link row and adds, revives or
		/// deletes link rows to match. The detail handler is told about each ticked area, and about
		/// each area that is about to lose its link.
		/// </summary>
		private static void _BindCheckListToSource(OKCheckListBox CheckList, DataRow MainRow, DataRelation ChildRel, List<DataRow> Infos4Main, DataColumn PK, DataColumn ChildKey, DetailHandlerDelegate DetailHandler) {
			for ( var i = 0; i < CheckList.Items.Count; i++ ) {
				var itemRow = CheckList.Items[i] as DataRowView;
				var myType = itemRow.Row;
				var gueltig = CheckList.GetItemChecked(i);
				var locDBFIndex = _CheckedEntryIndex(myType, Infos4Main, PK, ChildKey);
				// A change exists when "linked in the data" differs from "ticked now": no link
				// found (index < 0) while ticked, or a link found while unticked.
				var changed = (locDBFIndex < 0) == gueltig;
				if ( changed ) {
					if ( gueltig ) {
						// A deleted link row is revived with RejectChanges before any new row is
						// added, so untick-then-tick writes back to the row that was there before.
						var delIndex = _FindDeletedIndex(Infos4Main);
						DataRow auth4Person;
						if ( delIndex >= 0 ) {
							auth4Person = Infos4Main[delIndex];
							auth4Person.RejectChanges();
						}
						else {
							// SetParentRow fills the link's parent key from MainRow through the
							// relation before the row is added to its table.
							auth4Person = ChildRel.ChildTable.NewRow();
							auth4Person.SetParentRow(MainRow);
							auth4Person.Table.Rows.Add(auth4Person);
						}
						// The key is assigned only when it differs, so a revived row whose key
						// already matches stays Unchanged after RejectChanges.
						if ( !Equals(auth4Person[ChildKey], myType[PK]) )
							auth4Person[ChildKey] = myType[PK];

						if ( DetailHandler != null ) {
							DetailHandler(true, auth4Person, myType);
						}
					}
					else {
						var auth4Person = Infos4Main[locDBFIndex];
						// The detail handler runs before Delete because it still reads the
						// parent's key to find the detail rows.
						if ( DetailHandler != null )
							DetailHandler(false, auth4Person, myType);
						auth4Person.Delete();
					}
				}
				else if ( gueltig ) {
					if ( DetailHandler != null )
						DetailHandler(true, Infos4Main[locDBFIndex], myType);
				}
			}
		}

		/// <summary>
		/// The return value tells whether any right was toggled; _BindCheckListToSource ignores it.
		/// </summary>
		private delegate bool DetailHandlerDelegate(bool Checked, DataRow Scope4Auth, DataRow Scope);

		/// <summary>
		/// Does nothing and returns false when Checked is false, or when the area was never shown
		/// and so has no entry in RightsChanged.
		/// </summary>
		private bool HandleDetails(bool Checked, DataRow Parent, DataRow Scope_Choice) {
			var RightChanged = false;
			bool[] changes;
			if ( Checked ) {
				if ( RightsChanged.TryGetValue(Scope_Choice, out changes) ) {
					var detailRows = Rel_Right4Scope.ChildTable.Select(
						String.Format("[{0}]={1}"
							, Rel_Right4Scope.ChildColumns[0]
							, Parent[Rel_Right4Scope.ParentColumns[0]])
						, null
						, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent
					);

					var details = new List<DataRow>(detailRows);
					for ( var i = 0; i < CheckListRechte.Items.Count; i++ ) {
						// Only rights that differ from the data are toggled: an existing detail
						// row is deleted, a missing one is revived or created.
						if ( changes[i] ) {
							RightChanged = true;
							var itemRow = CheckListRechte.Items[i] as DataRowView;
							var myRow = itemRow.Row;
							// Column 3 of the GUI row holds the source right row, whose key is
							// stored in the detail row.
							var myRight = myRow[3] as DataRow;
							// The GUI row is passed, and _CheckedEntryIndex redirects it to the
							// source row in column 3.
							var detailIndex = _CheckedEntryIndex(myRow, details, TR_PKCol, TRIDCol);
							if ( detailIndex >= 0 ) {
								details[detailIndex].Delete();
							}
							else {
								DataRow auth4Auth;
								var DelIndex = _FindDeletedIndex(details);
								if ( DelIndex >= 0 ) {
									auth4Auth = details[DelIndex];
									auth4Auth.RejectChanges();
								}
								else {
									auth4Auth = Rel_Right4Scope.ChildTable.NewRow();
									auth4Auth.SetParentRow(Parent);
									auth4Auth.Table.Rows.Add(auth4Auth);
								}
								if ( !Object.Equals(auth4Auth[TRIDCol], myRight[TR_PKCol]) ) {
									auth4Auth[TRIDCol] = myRight[TR_PKCol];
								}
							}
						}
					}
				}
			}
			return RightChanged;
		}

		/// <summary>
		/// Three checks run in order, and the first failure shows a message, focuses the name box
		/// and returns false. The checks are: empty after trimming, containing '|', and a duplicate
		/// name. The checks use the trimmed name, while the binding writes Anmeldenamen.Text as it
		/// stands.
		/// </summary>
		private bool IsValid() {
			bool result = true;

			var nn = Anmeldenamen.Text.Trim();

			if ( nn.Length == 0 ) {
				MessageBox.Show("Der verwendete Anmeldenamen ist nicht ausreichend.\r\n"
					+ "Bitte verwenden Sie einen Anmeldenamen mit mindestens einem Zeichen (kein Leerzeichen).", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				if ( Anmeldenamen.CanFocus )
					Anmeldenamen.Focus();
				return false;
			}
			if ( nn.Contains("|") ) {
				MessageBox.Show("Der verwendete Mandantennamen enthält ungültige Zeichen.\r\n"
					+ "Bitte verwenden Sie einen Mandantennamen ohne das | Zeichen.", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				if ( Anmeldenamen.CanFocus )
					Anmeldenamen.Focus();
				return false;
			}

			if ( CreateNew ) {
				// _ExistingBenutzer is a list of names each ended by '|'; that is why '|' is
				// refused in names. The check matches whole names only, bounded by '|' on both
				// sides.
				if ( ("|" + _ExistingBenutzer).Contains("|" + nn + "|") ) {
					MessageBox.Show("Der verwendete Mandantennamen existiert bereits.\r\n"
						+ "Bitte verwenden Sie einen anderen Mandantennamen.", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					if ( Anmeldenamen.CanFocus )
						Anmeldenamen.Focus();
					return false;
				}
			}
			else {
				// An unchanged name skips the lookup, so an account's own name never counts as a
				// duplicate of itself.
				if ( InitNickName != nn && ("|" + _ExistingBenutzer).Contains("|" + nn + "|") ) {
					MessageBox.Show("Der verwendete Mandantennamen existiert bereits.\r\n"
						+ "Bitte verwenden Sie einen anderen Mandantennamen.", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					if ( Anmeldenamen.CanFocus )
						Anmeldenamen.Focus();
					return false;
				}
			}
			return result;
		}

		/// <summary>
		/// Starts true so the dialog can close when the password boxes were never validated.
		/// </summary>
		private bool pwdValidated = true;

		/// <summary>
		/// Cancel skips the password check. The base class runs first so Closing subscribers can
		/// still cancel. For OK or Yes the name is validated and the bindings and lists are
		/// written, and any exception is shown and cancels the close. Every other result removes
		/// the rows added for a new account.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e) {
			// A password validation that failed last time keeps the dialog open and returns focus
			// to the first box.
			if ( !pwdValidated && DialogResult != DialogResult.Cancel ) {
				e.Cancel = true;
				Kennwort.Focus();
				return;
			}
			base.OnClosing(e);
			if ( !e.Cancel ) {
				switch ( DialogResult ) {
					case DialogResult.OK:
					case DialogResult.Yes:
						try {
							if ( IsValid() ) {
								BindToDataSource();

								// Ends the edits only when proposed values exist, which leaves
								// rows untouched when nothing was entered.
								if ( DR.HasVersion(DataRowVersion.Proposed) )
									DataSource.EndEdit();

								if ( BenutzerRow.HasVersion(DataRowVersion.Proposed) )
									BenutzerRowBindingSource.EndEdit();
							}
							else
								e.Cancel = true;
						}
						catch ( Exception err ) {
							MessageBox.Show(err.Message, "Eingabefehler");
							e.Cancel = true;
						}
						break;
					default:
						// On cancel, the rows added for a new account in OnShown are removed
						// again.
						if ( CreateNew ) {
							// The link row is removed before the user row it points to.
							newItem.Row.Table.Rows.Remove(newItem.Row);
							newBenutzerItem.Row.Table.Rows.Remove(newBenutzerItem.Row);
						}
						break;
				}
			}
		}

		private Binding PWDBinding;

		/// <summary>
		/// Every stored password hash is salted with CompanyKey, so the same password gives
		/// different hashes under different keys.
		/// </summary>
		private byte[] CreatePWDHash(string pwd) {
			return CryptingHelpers.CreateSHAHash(pwd, CompanyKey);
		}

		private void PWDBinding_Parse(object sender, ConvertEventArgs e) {
			// Only conversion to the byte array of PWDHash is handled; other target types keep
			// their value.
			if ( e.DesiredType != typeof(byte[]) )
				return;
			// Runs when Kennwort's binding writes back. A mismatch or a weak password throws a
			// FormatException, which OnClosing shows and then uses to cancel the close.
			if ( !isPwdValid((string)e.Value, Kennwort2.Text) ) {

				throw new FormatException("Kennwort und Kennwort-Wiederholung sind nicht identisch!");
			}
			if ( !ValidateRequiredPasswordStrength((string)e.Value) ) {

				throw new FormatException("Kennwort ist nicht stark genug!");
			}
			// The placeholder means "not touched": the hash already held is kept instead of
			// hashing the placeholder text.
			if ( ReferenceEquals(e.Value, UnknownPassword) || Equals(e.Value as string, UnknownPassword) ) {
				e.Value = PWDHash;
				return;
			}
			// Any other text, including the empty string, is stored as its salted hash.
			e.Value = CreatePWDHash((string)e.Value);
		}

		private bool ValidateRequiredPasswordStrength(string pwd) {
			return true;
		}

		private void PWDBinding_Format(object sender, ConvertEventArgs e) {
			// Only conversion to the text box string is handled here.
			if ( e.DesiredType != typeof(string) )
				return;
			// An empty password is stored as the hash of the empty string with CompanyKey; that
			// hash is shown as empty text, and any other hash as the placeholder, so the real
			// password never appears.
			if ( CryptingHelpers.ByteArraysEqual(e.Value as byte[], CreatePWDHash(string.Empty)) )
				e.Value = string.Empty;
			else
				e.Value = UnknownPassword;
			// Fills the confirmation box the same way, so the two match until the user types.
			Kennwort2.Text = (string)e.Value;
		}

		/// <summary>
		/// Bridges both bindings. The data binding fills it, PWDBinding shows it, Parse replaces it
		/// with a new hash, and BindToDataSource writes it back.
		/// </summary>
		[Bindable(true)]
		public byte[] PWDHash { get; set; }

		/// <summary>
		/// Set by the KeyHash data binding when BindFromDataSource adds it.
		/// </summary>
		private byte[] _KeyHash;
		[Bindable(true)]
		public byte[] KeyHash {
			get {
				return _KeyHash;
			}
			set {
				_KeyHash = value;
				// The password boxes are enabled only when the stored KeyHash equals the hash of
				// the current CompanyKey; hashes made under another key cannot be checked here.
				Kennwort2.Enabled = Kennwort.Enabled =
					CryptingHelpers.ByteArraysEqual(value, CryptingHelpers.CreateSHAHash(CompanyKey));
			}
		}

		private byte[] _CompanyKey;
		/// <summary>
		/// Read whenever a password hash is made, starting in OnShown, so it has to hold the key
		/// before the dialog appears.
		/// </summary>
		public byte[] CompanyKey {
			get {
				// A null KeyHash, or one that matches the current key's hash, returns the key as
				// set; any other KeyHash goes to AskForValidCompanyKey.
				if ( KeyHash == null || CryptingHelpers.ByteArraysEqual(CryptingHelpers.CreateSHAHash(_CompanyKey), KeyHash) )
					return _CompanyKey;
				return _CompanyKey = AskForValidCompanyKey();
			}
			set {
				_CompanyKey = value;
			}
		}

		private byte[] AskForValidCompanyKey() {
			throw new NotImplementedException("Working with multiple CompanyKeys is not supported yet");

		}

		/// <summary>
		/// Worked example: with t1 as the placeholder, t2 "abc" and a stored PWDHash equal to the
		/// salted hash of "abc", the pair is valid even though the texts differ.
		/// </summary>
		private bool isPwdValid(string t1, string t2) {
			// Matches when both texts are equal, or when one side is the placeholder and the other
			// hashes to the stored PWDHash.
			bool isValid = t1.Equals(t2)
				|| (t1.Equals(UnknownPassword) && CryptingHelpers.ByteArraysEqual(PWDHash, CreatePWDHash(t2)))
				|| (t2.Equals(UnknownPassword) && CryptingHelpers.ByteArraysEqual(PWDHash, CreatePWDHash(t1)));
			return isValid;
		}

		private void Kennwort_Validating(object sender, CancelEventArgs e) {
			// Runs for both boxes, and the sender decides which messages appear.
			bool isValid = isPwdValid(Kennwort.Text, Kennwort2.Text);
			// Length 1 is refused, and empty is allowed, which stores the empty-string hash.
			if ( ReferenceEquals(sender, Kennwort) && !string.IsNullOrEmpty(Kennwort.Text) && Kennwort.Text.Length < 2 ) {
				isValid = false;
				MessageBox.Show("Ihr eingegebenes Passwort ist zu kurz. "
					+ "\r\n"
					+ "\r\n"
					+ "Bitte geben Sie ein Passwort mit einer Länge von mindestens 2 Zeichen ein.", "Passwort", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			else {
				// The mismatch message is shown only when leaving the confirmation box, so leaving
				// the first box with a half-typed pair stays quiet.
				if ( !isValid && ReferenceEquals(sender, Kennwort2) )
					MessageBox.Show("Die Wiederholung Ihres Passwortes ist nicht identisch zu der ersten Eingabe. "
						+ "\r\n"
						+ "\r\n"
						+ "Bitte geben Sie die Passwort Wiederholung erneut ein.", "Passwort", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				// Only the first box can cancel validation and hold focus; a mismatch there
				// instead posts focus to the confirmation box.
				if ( ReferenceEquals(sender, Kennwort) ) {
					e.Cancel = !ValidateRequiredPasswordStrength(Kennwort.Text);
					// Posted, so focus moves after the current validation and focus change have
					// finished.
					if ( !isValid )
						BeginInvoke(new Func<bool>(Kennwort2.Focus));
				}
			}
			// OnClosing checks this flag and keeps the dialog open while the last validation
			// failed.
			pwdValidated = isValid;
		}

		/// <summary>
		/// Declared inside the class, so Func&lt;bool&gt; here means this delegate and not the one
		/// in System; it wraps Kennwort2.Focus for BeginInvoke.
		/// </summary>
		private delegate TResult Func<TResult>();
	}
}
