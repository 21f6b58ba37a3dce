/*
 * The constructor builds the whole form in code: From, To and Subject rows, a read-only body box,
 * an attachment list with a remove button, and Send and Cancel buttons. Send copies the edited
 * fields back into the MailMessage through TakeInput. TrySend then attaches the bytes, writes the
 * message into OutboxFolder and detaches them again. Success sets DialogResult.OK. Failure shows a
 * message box and sets DialogResult.Retry, which also closes a modal dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Helpers;
using IxvoTia.Wo5.Constants;
using static IxvoTia.OfficeKit.Plugin.SettingsManager;

namespace IxvoTia.Wo5.PrintManager
{
	/// <summary>
	/// Shows a printed document as e-mail (receivers, subject, body, attachments) and sends it. The
	/// mail is delivered as an .eml file into the outbox folder of the program's data folder; no
	/// mail server is contacted.
	/// </summary>
	internal sealed class EmailDialog : IxvoTia.OfficeKit.Krypton.Toolkit.KryptonForm
	{
		private readonly MailMessage Message;
		private readonly string BodyFile;
		private readonly SettingsDictionaryContainer GlobalSettings;
		private readonly Dictionary<string, byte[]> Attachments;
		private readonly TextBox FromBox = new TextBox();
		private readonly TextBox ToBox = new TextBox();
		private readonly TextBox SubjectBox = new TextBox();
		private readonly TextBox BodyBox = new TextBox();
		private readonly ListBox AttachmentList = new ListBox();

		/// <param name="Message">The message; the dialog sets its receivers, subject and attachments.</param>
		/// <param name="BodyFile">The file the body was read from.</param>
		/// <param name="Attachments">Attachments by file name; the dialog may remove some.</param>
		/// <param name="Preview">The body is shown for checking before it is sent.</param>
		public EmailDialog(MailMessage Message, string BodyFile, SettingsDictionaryContainer GlobalSettings, Dictionary<string, byte[]> Attachments, bool Preview)
		{
			this.Message = Message;
			this.BodyFile = BodyFile;
			this.GlobalSettings = GlobalSettings;
			// The dictionary that is passed in is used directly, so attachments removed in the
			// dialog are also gone from the caller's dictionary. A null argument is replaced by a
			// private empty dictionary.
			this.Attachments = Attachments ?? new Dictionary<string, byte[]>();

			Button removeButton = new Button();
			Button sendButton = new Button();
			Button cancelButton = new Button();
			SuspendLayout();

			// A missing sender shows as an empty box. The To collection's ToString puts all
			// receivers on one line, which TakeInput later parses back.
			AddRow("Von:", FromBox, 12, Message.From == null ? string.Empty : Message.From.ToString());
			AddRow("An:", ToBox, 40, Message.To.ToString());
			AddRow("Betreff:", SubjectBox, 68, Message.Subject ?? string.Empty);

			BodyBox.Multiline = true;
			BodyBox.ReadOnly = true;
			BodyBox.ScrollBars = ScrollBars.Both;
			BodyBox.Location = new System.Drawing.Point(12, 98);
			// With Preview the body box is 220 pixels high instead of 80. Everything below it is
			// placed from its Bottom: 98 + 80 + 8 puts the list at 186, and with Preview at 326.
			BodyBox.Size = new System.Drawing.Size(460, Preview ? 220 : 80);
			BodyBox.Text = Message.Body ?? string.Empty;

			int y = BodyBox.Bottom + 8;
			AttachmentList.Location = new System.Drawing.Point(12, y);
			AttachmentList.Size = new System.Drawing.Size(360, 60);
			foreach (string name in this.Attachments.Keys)
				AttachmentList.Items.Add(name);
			removeButton.Location = new System.Drawing.Point(380, y);
			removeButton.Size = new System.Drawing.Size(92, 26);
			removeButton.Text = "Entfernen";
			removeButton.Click += delegate
			{
				// SelectedItem is null when nothing is selected, and the click then does nothing.
				// The name is removed from both the dictionary and the list so the two stay in
				// step.
				string name = AttachmentList.SelectedItem as string;
				if (name != null)
				{
					this.Attachments.Remove(name);
					AttachmentList.Items.Remove(name);
				}
			};

			y = AttachmentList.Bottom + 10;
			sendButton.Location = new System.Drawing.Point(292, y);
			sendButton.Size = new System.Drawing.Size(85, 26);
			sendButton.Text = "Senden";
			sendButton.Click += delegate
			{
				TakeInput();
				if (TrySend())
				{
					DialogResult = DialogResult.OK;
				}
				else
				{
					MessageBox.Show(this, "Die E-Mail konnte nicht versendet werden. Bitte prüfen Sie Absender und Empfänger.", "Email-Versand");
					// Retry, like OK, closes the dialog. It tells the caller that sending failed
					// rather than being cancelled.
					DialogResult = DialogResult.Retry;
				}
			};
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Location = new System.Drawing.Point(387, y);
			cancelButton.Size = new System.Drawing.Size(85, 26);
			cancelButton.Text = "Abbrechen";

			CancelButton = cancelButton;
			// The height adds the 26-pixel button row and a 12-pixel margin to y.
			ClientSize = new System.Drawing.Size(484, y + 38);
			// Labels and the three header text boxes are already added by AddRow.
			Controls.AddRange(new Control[] { BodyBox, AttachmentList, removeButton, sendButton, cancelButton });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "E-Mail versenden";
			ResumeLayout(false);
			PerformLayout();
		}

		private void AddRow(string Caption, TextBox Box, int Y, string Value)
		{
			Label label = new Label();
			label.AutoSize = true;
			label.Location = new System.Drawing.Point(12, Y + 3);
			label.Text = Caption;
			Box.Location = new System.Drawing.Point(80, Y);
			Box.Size = new System.Drawing.Size(392, 20);
			Box.Text = Value;
			Controls.Add(label);
			Controls.Add(Box);
		}

		private void TakeInput()
		{
			try
			{
				// If the sender text cannot be parsed, the MailAddress constructor throws before
				// the assignment, so the previous From stays unchanged.
				Message.From = string.IsNullOrEmpty(FromBox.Text.Trim()) ? null : new MailAddress(FromBox.Text.Trim());
			}
			catch (FormatException) { }
			// Clearing first makes the typed text replace the old receivers instead of adding to
			// them. An empty box leaves To empty, and TrySend then returns false.
			Message.To.Clear();
			try
			{
				if (!string.IsNullOrEmpty(ToBox.Text.Trim()))
					Message.To.Add(ToBox.Text.Trim());
			}
			catch (FormatException) { }
			Message.Subject = SubjectBox.Text;
		}

		/// <summary>
		/// The folder the sent mails are written to.
		/// </summary>
		internal static string OutboxFolder
		{
			// The folder is "Postausgang" under the application data path that OfficeKitHelpers
			// returns for Wo5Consts.PrgSectionBase.
			get { return Path.Combine(OfficeKitHelpers.GetApplicationDataPath(Wo5Consts.PrgSectionBase), "Postausgang"); }
		}

		/// <summary>
		/// Sends the message with its attachments as .eml file into the outbox; false when it has no
		/// sender or no receiver or cannot be written.
		/// </summary>
		internal bool TrySend()
		{
			// This check runs before anything is attached, so an early return leaves the message
			// untouched.
			if (Message.From == null || Message.To.Count == 0)
				return false;
			List<Attachment> added = new List<Attachment>();
			try
			{
				foreach (KeyValuePair<string, byte[]> item in Attachments)
				{
					// A null byte array becomes an empty attachment. The MemoryStream belongs to
					// the Attachment and is disposed with it in the finally block.
					Attachment attachment = new Attachment(new MemoryStream(item.Value ?? new byte[0]), item.Key);
					Message.Attachments.Add(attachment);
					added.Add(attachment);
				}
				// Does nothing if the folder exists. The pickup folder has to exist before Send
				// writes into it.
				Directory.CreateDirectory(OutboxFolder);
				using (SmtpClient client = new SmtpClient())
				{
					// In pickup-directory mode SmtpClient writes the message as an .eml file with
					// a generated name into that folder instead of opening a network connection.
					client.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
					client.PickupDirectoryLocation = OutboxFolder;
					client.Send(Message);
				}
				return true;
			}
			catch (Exception ex) when (ex is SmtpException || ex is IOException || ex is InvalidOperationException || ex is UnauthorizedAccessException)
			{
				return false;
			}
			finally
			{
				// Removing and disposing the attachments restores the message's earlier attachment
				// list. A later send attempt after Retry therefore adds fresh streams rather than
				// reusing disposed ones.
				foreach (Attachment attachment in added)
				{
					Message.Attachments.Remove(attachment);
					attachment.Dispose();
				}
			}
		}
	}
}
