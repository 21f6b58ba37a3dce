/*
 * Extends the Krypton list box with a focus colour and automatic sorting of a bound list. On
 * entering, the active background takes the input-highlight colour; on leaving, it is set back
 * from the common state. When DisplayMember or DataSource changes and DoSortingByDisplayMember is
 * on, a BindingSource data source that supports sorting is sorted by the display member.
 */
namespace IxvoTia.Wo5.GUITools {
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using IxvoTia.OfficeKit.Krypton.Toolkit;
    using IxvoTia.Wo5.Constants;
    
    public sealed class OKListBox : KryptonListBox {
        private IContainer components;
        private bool _DoSortingByDisplayMember = true;

        /// <summary>
        /// Initializes a new instance of the OKListBox class.
        /// </summary>
        public OKListBox() {
            this.InitializeComponent();
        }

        protected override void OnEnter(EventArgs e) {
            this.StateActive.Back.Color1 = Wo5Colors.InputControlActiveBack;
            base.OnEnter(e);
        }

        protected override void OnLeave(EventArgs e) {
            // StateCommon is cast to PaletteDoubleRedirect to reach its back colour, so the active
            // look returns to the colour used when the control is not focused.
            this.StateActive.Back.Color1 = ((PaletteDoubleRedirect)this.StateCommon).Back.Color1;
            base.OnLeave(e);
        }

        [DefaultValue(true)]
        [Category("KIT.Behavior")]
        public bool DoSortingByDisplayMember {
            get { return _DoSortingByDisplayMember; }
            set { _DoSortingByDisplayMember = value; }
        }

        protected override void OnDisplayMemberChanged(EventArgs e) {
            base.OnDisplayMemberChanged(e);
            SetSortingByDisplayMember();
        }

        private void SetSortingByDisplayMember() {
            // Sorting is applied only when all four conditions hold. For example, DisplayMember
            // "Name" on a sortable BindingSource sets its Sort to "Name", which sorts ascending; a
            // plain list or DataTable as DataSource is left unsorted.
            if (this._DoSortingByDisplayMember && !string.IsNullOrEmpty(this.DisplayMember) && this.DataSource is BindingSource && ((BindingSource)this.DataSource).SupportsSorting) {
                ((BindingSource)this.DataSource).Sort = this.DisplayMember;
            }
        }

        protected override void OnDataSourceChanged(EventArgs e) {
            // Sorting runs before the base raises DataSourceChanged, so handlers of that event
            // already see the sorted source. For DisplayMember changes it runs after the base
            // call.
            SetSortingByDisplayMember();
            base.OnDataSourceChanged(e);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new Container();
        }
    }
}
