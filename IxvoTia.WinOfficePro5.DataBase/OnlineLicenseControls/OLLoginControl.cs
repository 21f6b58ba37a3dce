/*
 * Collects a user name and password for a license account login. Init reads the command key, a
 * preset user name and a message from the array by position; Exit returns the key with both
 * entered values, or null and false when either field is empty.
 */
using System.Windows.Forms;
using IxvoTia.OfficeKit.Remoting;

namespace IxvoTia.WinOfficePro5.DataBase.OnlineLicenseControls
{
    public partial class OLLoginControl : UserControl, IOLControl
    {
        private string cmdKey;

        public OLLoginControl()
        {
            InitializeComponent();
           
        }

        public bool Init(string[] command)
        {
            // Shorter arrays just leave later values unset; an empty array changes nothing.
            if (command.Length > 0)
            {
                this.cmdKey =   command[0];
                if (command.Length > 1)
                {
                    this.tbxUser.Text = command[1];
                    if (command.Length > 2)
                        this.GUI_Message = command[2];
                }
            }
            return true;
        }

        public bool Exit(out string[] message)
        {
            if (!string.IsNullOrEmpty(this.tbxUser.Text) && !string.IsNullOrEmpty(this.tbxPassword.Text))
            {
               message = new string[] { this.cmdKey, this.tbxUser.Text, this.tbxPassword.Text };
               return true;
            }
            message = null;
            return false;
        }

        public string GUI_Message { get; set; }
    }
}
