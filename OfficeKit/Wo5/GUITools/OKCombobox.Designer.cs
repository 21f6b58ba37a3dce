using System.ComponentModel;


namespace IxvoTia.Wo5.GUITools
{
    using System.Windows.Forms;

    using IxvoTia.Wo5.Constants;
    using IxvoTia.OfficeKit.Shared;
    using IxvoTia.OfficeKit.Business;
    using IxvoTia.OfficeKit.Krypton.Toolkit;

    public partial class OKCombobox
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }            
            base.Dispose(disposing);
        }
        
        #region "Component Designer generated code"

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();            
        }
        #endregion
    }//EoC OKCombobox
}//EoN IxvoTia.Wo5.GUITools
