/*
 * Event handlers and helpers for a form that edits a person's own data. It renders the selected
 * bank account row as rich text and keeps the standard-account checkbox in step with the account
 * id stored in ZahlungsverkehrKontoID. It builds a one-line address from Stammdaten. It manages a
 * logo image with its DPI and printed size in centimetres, and warns about unusual sizes. It edits
 * mail settings through an Internetzugang dialog and switches the setup panel. The two password
 * fields are exposed as serialized byte arrays, and subscribers to the password change event are
 * forwarded to the SMTP text box's TextChanged.
 */
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Remoting;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUIBase;
using IxvoTia.Wo5.GUITools;
using SimmoTech.Utils.Serialization;
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
namespace IxvoTia.Wo5.Personen
{
    public sealed partial class PersonEigen : Wo5MaskOnlyInputWindow
    {
        /// <summary>
        /// Rebuilds the account detail text for the row selected in Konten, then shows and sets
        /// ChIsStandard for that row.
        /// </summary>
        private void Konten_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            DataRowView drv = Konten.SelectedItem as DataRowView;

            // With no selection, or an item that is not a DataRowView, the detail is cleared and
            // the method returns before the checkbox code, so ChIsStandard keeps its current
            // state.
            if (drv is null)
            {
                KontoDetail.Rtf = string.Empty;
                return;
            }
            DataTable dataTable = drv.Row.Table;
            DataRow dataRow = drv.Row;
            string strTmp = string.Empty;

            StringBuilder sb = new StringBuilder();

            // Everything appended between StartDoc and EndDoc forms the text later assigned to
            // KontoDetail.Rtf, so each Add and Tab call must stay inside that pair.
            IDH.StartDoc(sb);

            IDH.AddParagraph(sb, IDH.GetVal(ColumnName_Bezeichnung, dataRow), FontStyle.Bold, EmptyRendering.AsSingleEmptyParagraph);
            IDH.AddParagraph(sb, EmptyRendering.Always);

            IDH.AddSingleText(sb, "Kontoinhaber:", System.Drawing.FontStyle.Regular, _Color.LightGray);
            IDH.Tab(sb, 1);

            // An empty account holder falls back to the person's surname. A row with no holder for
            // a person whose Nachname is "N" shows "N" after the label.
            strTmp = IDH.GetStr(ColumnName_Inhaber, dataRow);
            if (string.IsNullOrEmpty(strTmp))
            {
                IDH.AddParagraph(sb, Stammdaten.Nachname, EmptyRendering.Show);
            }
            else
            {
                IDH.AddParagraph(sb, strTmp, EmptyRendering.Show);
            }

            // BLZ, Bank and Konto are always written with EmptyRendering.Show, even when empty,
            // while IBAN and BIC below are written only when they have text.
            IDH.AddSingleText(sb, "BLZ:", System.Drawing.FontStyle.Regular, _Color.LightGray);
            IDH.Tab(sb, 2);
            IDH.AddParagraph(sb, IDH.GetVal(ColumnName_BLZ, dataRow), EmptyRendering.Show);

            IDH.AddSingleText(sb, "Bank:", System.Drawing.FontStyle.Regular, _Color.LightGray);
            IDH.Tab(sb, 2);
            IDH.AddParagraph(sb, IDH.GetVal(ColumnName_Bank, dataRow), EmptyRendering.Show);

            IDH.AddSingleText(sb, "Konto:", System.Drawing.FontStyle.Regular, _Color.LightGray);
            IDH.Tab(sb, 2);
            IDH.AddParagraph(sb, IDH.GetVal(ColumnName_Konto, dataRow), EmptyRendering.Show);

            strTmp = IDH.GetStr(ColumnName_IBAN, dataRow);
            if (!string.IsNullOrEmpty(strTmp))
            {
                IDH.AddSingleText(sb, "IBAN:", System.Drawing.FontStyle.Regular, _Color.LightGray);
                IDH.Tab(sb, 2);
                IDH.AddParagraph(sb, strTmp, EmptyRendering.Show);
            }

            strTmp = IDH.GetStr(ColumnName_BIC, dataRow);
            if (!string.IsNullOrEmpty(strTmp))
            {
                IDH.AddSingleText(sb, "BIC:", System.Drawing.FontStyle.Regular, _Color.LightGray);
                IDH.Tab(sb, 2);
                IDH.AddParagraph(sb, strTmp, EmptyRendering.Show);
            }
            
            IDH.AddParagraph(sb, EmptyRendering.Always);

            // Only the first child row reached through DataRelation_KontoZusaetze is used; further
            // child rows are ignored, and each of its two fields appears only when it is
            // non-empty.
            DataRow[] drows = dataRow.GetChildRows(DataRelation_KontoZusaetze);
            if (drows.Length > 0)
            {
                DataRow drowsChild = drows[0];

                strTmp = IDH.GetStr(ColumnName_VScheckNr, drowsChild);
                if (!string.IsNullOrEmpty(strTmp))
                {
                    IDH.AddSingleText(sb, "VScheckNr: ", System.Drawing.FontStyle.Regular, _Color.LightGray);
                    IDH.AddParagraph(sb, strTmp, EmptyRendering.Show);
                }

                strTmp = IDH.GetStr(ColumnName_TxtSchluessel, drowsChild);
                if (!string.IsNullOrEmpty(strTmp))
                {
                    IDH.AddSingleText(sb, "Textschlüssel für Scheckeinreicher: ", System.Drawing.FontStyle.Regular, _Color.LightGray);
                    IDH.AddParagraph(sb, strTmp, EmptyRendering.Show);
                }
            }

            IDH.EndDoc(sb);

            KontoDetail.Rtf = sb.ToString();

            // The box is checked only when the row's id equals the integer in
            // ZahlungsverkehrKontoID, so that text must be empty or parse as an integer. For
            // example, row id 7 with text "7" is checked, while row id 7 with text "-1" is
            // unchecked.
            if (Konten.SelectedIndex >= 0)
            {
                ChIsStandard.Visible = true;
                DataRow dr;
                DataRowView drv2;
                drv2 = (DataRowView)Konten.SelectedItem;
                dr = drv2.Row;

                if (!string.IsNullOrEmpty(ZahlungsverkehrKontoID.Text))
                {
                    if ((int)dr[FieldName_ZahlungsverkehrKontoID] == System.Convert.ToInt32(ZahlungsverkehrKontoID.Text))
                    {
                        ChIsStandard.Checked = true;
                    }
                    else
                    {
                        ChIsStandard.Checked = false;
                    }
                }
                else
                {
                    ChIsStandard.Checked = false;
                }

                // A checked box is disabled, so the standard account cannot be cleared by
                // unchecking it here; another account becomes standard by selecting it and
                // checking its box.
                ChIsStandard.Enabled = !ChIsStandard.Checked;
            }
            else
            {
                ChIsStandard.Visible = false;
            }
        }

        /// <summary>
        /// Writes the selected row's id into ZahlungsverkehrKontoID when checked, or "-1" when
        /// unchecked. The cast requires Konten to have a selected DataRowView.
        /// </summary>
        private void ChIsStandard_Click(object sender, EventArgs e)
        {
            DataRow dr;
            DataRowView drv;
            drv = (DataRowView)Konten.SelectedItem;
            dr = drv.Row;

            if (ChIsStandard.Checked)
            {
                ZahlungsverkehrKontoID.Text = dr[FieldName_ZahlungsverkehrKontoID].ToString();
                // Locks the box again, matching the rule set in Konten_SelectedIndexChanged that
                // the current standard account cannot be unchecked.
                ChIsStandard.Enabled = false;
            }
            else
            {
                // After "-1" is written, the id comparison in Konten_SelectedIndexChanged leaves
                // every row with another id unchecked.
                ZahlungsverkehrKontoID.Text = "-1";
                ChIsStandard.Enabled = true;
            }
        }

        /// <summary>
        /// Joins Firma, Vorname Nachname, Strasse and PLZ Ort into one comma-separated line. With
        /// Firma "F", Vorname "V", Nachname "N", Strasse "S", PLZ "P" and Ort "O", the result is
        /// "F, V N, S, P O".
        /// </summary>
        private void CreateAnrede_Click(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();

            if (Stammdaten.Firma.Length > 0)
            {
                sb.Append(Stammdaten.Firma);
            }

            // The first name is added only when a surname is present as well, so a first name on
            // its own is dropped.
            if (Stammdaten.Vorname.Length > 0 && Stammdaten.Nachname.Length > 0)
            {
                if (sb.ToString().Length > 0 && Stammdaten.Firma.Length > 0)
                {
                    sb.Append(", ");
                }

                sb.Append(Stammdaten.Vorname);
            }
            if (Stammdaten.Nachname.Length > 0)
            {
                // A comma comes before the surname only when there is no first name; otherwise a
                // space joins first name and surname. With an empty builder this appends a leading
                // space, and the Trim below removes it, so a surname alone gives "N".
                if (sb.ToString().Length > 0 && Stammdaten.Vorname.Length == 0)
                {
                    sb.Append(", ");
                }
                else
                {
                    sb.Append(" ");
                }
                sb.Append(Stammdaten.Nachname);
            }

            if (Stammdaten.Strasse.Length > 0)
            {
                if (sb.ToString().Length > 0 && (Stammdaten.Strasse.Length > 0 || Stammdaten.PLZ.Length > 0 || Stammdaten.Ort.Length > 0))
                {
                    sb.Append(", ");
                }
                sb.Append(Stammdaten.Strasse);
            }

            if (Stammdaten.PLZ.Length > 0 || Stammdaten.Ort.Length > 0)
            {
                if (sb.ToString().Length > 0)
                {
                    sb.Append(", ");
                }
                // PLZ is always followed by a space, and that space is left trailing when Ort is
                // empty.
                if (Stammdaten.PLZ.Length > 0)
                {
                    sb.Append(Stammdaten.PLZ);
                    sb.Append(" ");
                }
                if (Stammdaten.Ort.Length > 0)
                {
                    sb.Append(Stammdaten.Ort);
                }
            }

            // Trim removes the leading space from the surname-only case and the trailing space
            // after a PLZ without Ort.
            EigeneAnschriftInAdr.Text = sb.ToString().Trim();
            // Focus is requested only when the box can take it, for example when it is visible and
            // enabled.
            if (EigeneAnschriftInAdr.CanFocus)
            {
                EigeneAnschriftInAdr.Focus();
            }
        }

        /// <summary>
        /// Collects one label line and one hint line for each out-of-range measure, then shows a
        /// single message only if at least one check applied. The limits are DPI under 200, width
        /// over 17 or under 2 cm, and height over 8 or under 2 cm. A logo 18 cm wide and 1.5 cm
        /// high produces two entries.
        /// </summary>
        private void Logo_CheckPlausibility()
        {
            StringBuilder logoHinweis = new StringBuilder();
            bool logoHinweisVisible = false;

            logoHinweis.Append("Bitte prüfen Sie Ihre Logo, da das eingefügte Logo ungewöhnliche Druckmaße hat:");
            logoHinweis.Append(Environment.NewLine);
            logoHinweis.Append(Environment.NewLine);

            if (Logo_DPI.Value < 200M)
            {
                // Auflösung zu gering...
                logoHinweisVisible = true;
                logoHinweis.Append("Auflösung (DPI): ");
                logoHinweis.Append(Logo_DPI.Value);
                logoHinweis.Append(Environment.NewLine);
                logoHinweis.Append("-> Das Logo sollte für den Ausdruck eine Auflösung von mindestens 300 DPI haben.");
                logoHinweis.Append(Environment.NewLine);
            }

            // ValueText holds the centimetre values computed in Update_LogoDruckSize, so these
            // checks read the size derived from the current DPI.
            if ((decimal)Logo_DruckBreite.ValueText > 17M)
            {
                // Breite zu hoch..
                logoHinweisVisible = true;
                logoHinweis.Append("Breite (cm): ");
                logoHinweis.Append(Logo_DruckBreite.Text);
                logoHinweis.Append(Environment.NewLine);
                logoHinweis.Append("-> Das eingefügte Logo ist sehr breit und könnte über den bedruckbaren Bereich herausragen.");
                logoHinweis.Append(Environment.NewLine);
            }

            if ((decimal)Logo_DruckBreite.ValueText < 2M)
            {
                // Breite zu niedrig..
                logoHinweisVisible = true;
                logoHinweis.Append("Breite (cm): ");
                logoHinweis.Append(Logo_DruckBreite.Text);
                logoHinweis.Append(Environment.NewLine);
                logoHinweis.Append("-> Das eingefügte Logo ist sehr schmal.");
                logoHinweis.Append(Environment.NewLine);
            }

            if ((decimal)Logo_DruckHoehe.ValueText > 8M)
            {
                // Höhe zu hoch.
                logoHinweisVisible = true;
                logoHinweis.Append("Höhe (cm): ");
                logoHinweis.Append(Logo_DruckHoehe.Text);
                logoHinweis.Append(Environment.NewLine);
                logoHinweis.Append("-> Das eingefügte Logo ist sehr hoch.");
                logoHinweis.Append(Environment.NewLine);
            }

            if ((decimal)Logo_DruckHoehe.ValueText < 2M)
            {
                // Höhe zu niedrig.
                logoHinweisVisible = true;
                logoHinweis.Append("Höhe (cm): ");
                logoHinweis.Append(Logo_DruckHoehe.Text);
                logoHinweis.Append(Environment.NewLine);
                logoHinweis.Append("-> Das eingefügte Logo ist sehr niedrig.");
                logoHinweis.Append(Environment.NewLine);
            }

            if (logoHinweisVisible)
            {
                MessageBox.Show(logoHinweis.ToString(), "Bitte Logo überprüfen!", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Reacts to a change of the logo image by updating the DPI, the print size and the
        /// test-print flag.
        /// </summary>
        private void Logo_LogoDataChanged(object sender, EventArgs e)
        {
            // Nothing below runs while WorkingDataSet_IsInsideUpdate is set, so no values change,
            // no messages appear and the flag is not touched.
            if (WorkingDataSet_IsInsideUpdate)
            {
                return;
            }

            if (Logo.Image != null)
            {
                // With a null sender only the print size is recalculated. DPI adoption, the
                // plausibility message and the test-print flag need a non-null sender.
                if (sender is not null)
                {
                    // The horizontal resolution is truncated to an integer and then clamped into
                    // Logo_DPI's Minimum and Maximum range before assignment. For example, 96.7
                    // becomes 96.
                    decimal LogoDPI = (int)Logo.Image.HorizontalResolution;
                    Logo_DPI.Value = Math.Min(Math.Max(LogoDPI, Logo_DPI.Minimum), Logo_DPI.Maximum);
                    // If the image's DPI lay outside the range, the warning shows the unclamped
                    // value even though the clamped one is now set.
                    if (!(LogoDPI >= Logo_DPI.Minimum) || !(LogoDPI <= Logo_DPI.Maximum))
                    {
                        _ = MessageBox.Show("Das von Ihnen eingefügte Logo hat eine Auflösung von " + LogoDPI.ToString() + ". Bitte fügen Sie ein Logo in einer sinnvollen Auflösung ein. (300 DPI)", "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                Update_LogoDruckSize();
                if (sender is not null)
                {
                    Logo_CheckPlausibility();
                    TestdruckAfterLogoInsertNeeded = true;
                }
            }
            else
            {
                // Without an image the DPI returns to 300, both sizes drop to 0 and no test print
                // is pending.
                Logo_DPI.Value = 300;
                Update_LogoDruckSize();
                TestdruckAfterLogoInsertNeeded = false;
            }
        }

        /// <summary>
        /// Converts pixels to centimetres as pixels divided by DPI, multiplied by 2.54. A width of
        /// 1181 px at 300 DPI gives 3.9367 inches, which is about 10.0 cm. Logo_DPI.Value must not
        /// be zero, because decimal division by zero throws.
        /// </summary>
        private void Update_LogoDruckSize()
        {
            if (Logo.Image is not null)
            {
                Logo_DruckBreite.ValueText = (Logo.Image.Width / Logo_DPI.Value) * (decimal)2.54;
                Logo_DruckHoehe.ValueText = (Logo.Image.Height / Logo_DPI.Value) * (decimal)2.54;
            }
            else
            {
                Logo_DruckBreite.ValueText = 0;
                Logo_DruckHoehe.ValueText = 0;
            }
        }

        private void Logo_DPI_ValueChanged(object sender, EventArgs e)
        {
            Update_LogoDruckSize();
        }

        /// <summary>
        /// Pastes only when the clipboard holds an image; otherwise the click does nothing.
        /// </summary>
        private void BtnLogoAusZW_Click(object sender, EventArgs e)
        {
            if (Clipboard.ContainsImage())
            {
                Logo.PasteFromClipboard(sender, e);
            }
        }

        /// <summary>
        /// Lets the user pick any file and loads it as an image. A file that cannot be read or
        /// decoded makes Image.FromFile throw, which is caught and reported, and the logo stays
        /// unchanged.
        /// </summary>
        private void BtnLogoFromFile_Click(object sender, EventArgs e)
        {
            var FileName = string.Empty;

            using var OpenFileDialog1 = new OpenFileDialog();
            OpenFileDialog1.RestoreDirectory = true;
            OpenFileDialog1.Multiselect = false;
            OpenFileDialog1.Title = "Wählen Sie Ihre Logo Datei.";
            OpenFileDialog1.Filter = "Alle Dateien (*.*)|*.*";
            OpenFileDialog1.CheckFileExists = true;

            if (DialogResult.OK == OpenFileDialog1.ShowDialog())
            {
                FileName = OpenFileDialog1.FileName;
                try
                {
                    Image Img = Image.FromFile(FileName);
                    if (Img is not null)
                    {
                        Logo.PasteImage(Img);
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("Die von Ihnen ausgewählte Datei kann nicht eingefügt werden. Bitte prüfen Sie, ob es sich um eine Bildatei handelt.", "WinOffice pro 5.3", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
            }
        }

        private void BtnLogoLeeren_Click(object sender, EventArgs e)
        {
            Logo.DeleteImage();
        }

        /// <summary>
        /// With accounts present the box follows the same rule as in Konten_SelectedIndexChanged,
        /// where checked means disabled. With no accounts it is forced unchecked and disabled.
        /// </summary>
        private void UpdateGUI_ChIsStandard()
        {
            if (Konten.Items.Count > 0)
            {
                ChIsStandard.Enabled = !ChIsStandard.Checked;
            }
            else
            {
                ChIsStandard.Enabled = false;
                ChIsStandard.Checked = false;
            }
        }

        /// <summary>
        /// Checking Standarddaten forces the fax option on and locks it. Unchecking only unlocks it
        /// and leaves the fax option checked.
        /// </summary>
        private void ChBxStandarddaten_CheckedChanged(object sender, EventArgs e)
        {
            if (ChBxStandarddaten.Checked)
            {
                ChBxStandarddatenFax.Checked = true;
                ChBxStandarddatenFax.Enabled = false;
            }
            else
            {
                ChBxStandarddatenFax.Enabled = true;
            }
        }



        /// <summary>
        /// Runs the same dialog as the internet-access button, passing a null sender.
        /// </summary>
        private void BtnSpcWizardAusfuehren_Click(object sender, EventArgs e)
        {
            BtnInternetzugang_Click(null, new EventArgs());
        }

        /// <summary>
        /// Copies the mail fields into an Internetzugang dialog, using 25 for an empty SMTP port
        /// and 110 for an empty POP port, and copies the values back only when the dialog returns
        /// OK.
        /// </summary>
        private void BtnInternetzugang_Click(object sender, EventArgs e)
        {
            using var Internetzugang = new Internetzugang();
            Internetzugang.EMailAdresse.Text = EMail.Text;
            Internetzugang.EMailAdresse.Text = EMail1.Text;
            Internetzugang.EMailAnzeigeName.Text = EMailAnzeigeName.Text;
            Internetzugang.SmtpServer.Text = SmtpServer.Text;
            if (string.IsNullOrEmpty(SmtpPort.Text))
            {
                Internetzugang.SmtpPort.Text = "25";
            }
            else
            {
                Internetzugang.SmtpPort.Text = SmtpPort.Text;
            }
            Internetzugang.SmtpUser.Text = SmtpUser.Text;
            Internetzugang.SmtpPassword.Text = SmtpPassword.Text;
            Internetzugang.SmtpSSL.Checked = SmtpSSL.Checked;
            Internetzugang.PopBeforeSmtp.Checked = PopBeforeSmtp.Checked;
            Internetzugang.PopServer.Text = PopServer.Text;
            if (string.IsNullOrEmpty(PopPort.Text))
            {
                Internetzugang.PopPort.Text = "110";
            }
            else
            {
                Internetzugang.PopPort.Text = PopPort.Text;
            }
            Internetzugang.PopSSL.Checked = PopSSL.Checked;
            if (Internetzugang.ShowDialog(this) == DialogResult.OK)
            {
                EMail1.Text = Internetzugang.EMailAdresse.Text;
                EMailAnzeigeName.Text = Internetzugang.EMailAnzeigeName.Text;
                SmtpServer.Text = Internetzugang.SmtpServer.Text;
                SmtpPort.Text = Internetzugang.SmtpPort.Text;
                SmtpUser.Text = Internetzugang.SmtpUser.Text;
                SmtpPassword.Text = Internetzugang.SmtpPassword.Text;
                SmtpSSL.Checked = Internetzugang.SmtpSSL.Checked;
                PopBeforeSmtp.Checked = Internetzugang.PopBeforeSmtp.Checked;
                PopServer.Text = Internetzugang.PopServer.Text;
                PopPort.Text = Internetzugang.PopPort.Text;
                PopSSL.Checked = Internetzugang.PopSSL.Checked;

                // When POP-before-SMTP and KontoNameGleich are both checked, the POP user and
                // password are taken from the SMTP fields instead of the dialog's POP fields.
                if (Internetzugang.PopBeforeSmtp.Checked && Internetzugang.KontoNameGleich.Checked)
                {
                    PopUser.Text = Internetzugang.SmtpUser.Text;
                    PopPassword.Text = Internetzugang.SmtpPassword.Text;
                }
                else
                {
                    PopUser.Text = Internetzugang.PopUser.Text;
                    PopPassword.Text = Internetzugang.PopPassword.Text;
                }

                Internetzugang.Dispose();
                // Refreshes panel and group visibility from the values just copied back.
                SetInternetzugangGUI();
            }
            else
            {
                Internetzugang.Dispose();
            }
        }

        /// <summary>
        /// Shows the setup panel filling the form only while the display name and all four SMTP
        /// fields are empty, and hides the wizard button in that state. Once any of them has text,
        /// the panel is hidden and the wizard button is shown.
        /// </summary>
        private void SetInternetzugangGUI()
        {
            if (string.IsNullOrEmpty(EMailAnzeigeName.Text) && string.IsNullOrEmpty(SmtpServer.Text) && string.IsNullOrEmpty(SmtpPort.Text) && string.IsNullOrEmpty(SmtpUser.Text) && string.IsNullOrEmpty(SmtpPassword.Text))
            {
                PanelInternetzugang.Dock = DockStyle.Fill;
                PanelInternetzugang.Visible = true;
                PanelInternetzugang.BringToFront();
                BtnSpcWizardAusfuehren.Visible = false;
            }
            else
            {
                PanelInternetzugang.Visible = false;
                BtnSpcWizardAusfuehren.Visible = true;
            }

            // The POP3 group is visible only when POP-before-SMTP is checked.
            HGrpEMailPOP3.Visible = PopBeforeSmtp.Checked;

        }

        private void PopBeforeSmtp_CheckedChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(EMail.Text))
            { GUIHelpers.IsEmailValid(EMail.Text); }
            // The change marks the form dirty and reapplies the visibility rules so the POP3 group
            // follows the checkbox.
            IsDirty = true;
            SetInternetzugangGUI();
        }
        private void EMail_Leave(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(EMail.Text))
            { GUIHelpers.IsEmailValid(EMail.Text); }
            SetInternetzugangGUI();
        }

        /// <summary>
        /// Marks the form dirty and shows or clears an error marker on the address box.
        /// </summary>
        private void EMail_TextChanged(object sender, EventArgs e)
        {
            IsDirty = true;

            if (!string.IsNullOrEmpty(EMail.Text) && EMail.Text.Length > 6)
            {
                if (!GUIHelpers.IsEmailValid(EMail.Text))
                {
                    // The negative padding draws the error icon over the edge of the box rather
                    // than beside it.
                    ErrProvider.SetIconPadding(EMail, -20);
                    ErrProvider.SetError(EMail, "Bitte prüfen Sie die EMailadresse, da diese sehr wahrscheinlich noch nicht korrekt ist!");
                }
                else
                {
                    // Passing an empty string to SetError clears the error icon.
                    ErrProvider.SetError(EMail, string.Empty);
                }
            }
            else
            {
                ErrProvider.SetError(EMail, string.Empty);
            }
        }




        /// <summary>
        /// The password travels as bytes made by SerializationWriter.WriteOptimized, and an empty
        /// password yields null. The setter reads the string back; null or unreadable bytes leave
        /// an empty password.
        /// </summary>
        public byte[] SmtpPasswordBytes
        {
            get
            {
                if (string.IsNullOrEmpty(SmtpPassword.Text))
                {
                    return null;
                }
                else
                {
                    using var serializationWriter = new SerializationWriter();
                    serializationWriter.WriteOptimized(SmtpPassword.Text);
                    return serializationWriter.ToArray();
                }
            }
            set
            {
                var strTmp = string.Empty;
                if (value is not null)
                {
                    try
                    {
                        using var serializationReader = new SerializationReader(value);

                        strTmp = serializationReader.ReadOptimizedString();
                    }
                    catch
                    {
                    }
                }
                // The text is assigned only when it differs, so setting an equal value does not
                // raise TextChanged and therefore does not raise SmtpPasswordBytesChanged.
                if (!string.Equals(SmtpPassword.Text, strTmp))
                {
                    SmtpPassword.Text = strTmp;
                }
            }
        }

        /// <summary>
        /// Forwards subscribers to SmtpPassword.TextChanged, so every edit of the text is reported
        /// as a change of SmtpPasswordBytes, following the PropertyNameChanged naming pattern.
        /// </summary>
        public event EventHandler SmtpPasswordBytesChanged
        {
            add
            {
                SmtpPassword.TextChanged += value;
            }

            remove
            {
                SmtpPassword.TextChanged -= value;
            }
        }

        /// <summary>
        /// Applies the same byte encoding, null handling and change-only assignment to the POP
        /// password as SmtpPasswordBytes does for SMTP.
        /// </summary>
        public byte[] PopPasswordBytes
        {
            get
            {
                if (string.IsNullOrEmpty(PopPassword.Text))
                {
                    return null;
                }
                else
                {
                    using var serializationWriter = new SerializationWriter();
                    serializationWriter.WriteOptimized(PopPassword.Text);
                    return serializationWriter.ToArray();
                }
            }
            set
            {
                var strTmp = string.Empty;
                if (value is not null)
                {
                    try
                    {
                        using var serializationReader = new SerializationReader(value);

                        strTmp = serializationReader.ReadOptimizedString();
                    }
                    catch
                    {

                    }
                }
                if (!string.Equals(PopPassword.Text, strTmp))
                {
                    PopPassword.Text = strTmp;
                }
            }
        }
    }
}
