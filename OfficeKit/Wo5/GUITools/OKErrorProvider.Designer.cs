using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

namespace IxvoTia.Wo5.GUITools
{
    partial class OKErrorProvider
    {
        private System.ComponentModel.IContainer components = null;

        private InnerErrorProvider errorProvider1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new IxvoTia.Wo5.GUITools.Properties.PlaceholderComponentResourceManager(typeof(OKErrorProvider));
            this.errorProvider1 = new InnerErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.errorProvider1.ErrorInfoType_Error = ((System.Reflection.PropertyInfo)(resources.GetObject("errorProvider1.ErrorInfoType_Error")));
            this.errorProvider1.ItemsField = ((System.Reflection.FieldInfo)(resources.GetObject("errorProvider1.ItemsField")));
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
        }

        private sealed class InnerErrorProvider : ErrorProvider
        {
            /// <summary>
            /// Provides access to this items
            /// </summary>
            public System.Collections.Hashtable items
            {
                get
                {
                    if (null == ItemsField)
                    {
                        ItemsField = typeof(ErrorProvider).GetField("items", BindingFlags.Instance | BindingFlags.NonPublic);
                        if (null == ItemsField)
                            if (Debugger.IsAttached)
                                Debugger.Break();
                    }

                    return (Hashtable)ItemsField.GetValue(this);
                }
            }

            private FieldInfo _ItemsField;
            /// <summary>
            /// Can be used to indicate to the Errorpprovider that the Member called 'items' does not Exists
            /// </summary>
            [DefaultValue(null)]
            [Category("KIT.ReflectionInheritance")]
            public System.Reflection.FieldInfo ItemsField
            {
                get { return _ItemsField; }
                set { _ItemsField = value; }
            }

            private Type _ErrorInfoType;
            /// <summary>
            /// Not Dsigned to set Manually
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [DefaultValue(null)]
            [Category("KIT.ReflectionInheritance")]
            public System.Type ErrorInfoType
            {
                get { return _ErrorInfoType; }
                set { _ErrorInfoType = value; }
            }

            private PropertyInfo _ErrorInfoType_Error;
            /// <summary>
            /// Must be sey to the Errorproperty-Property of the Hashtable-Item-Type
            /// </summary>
            [RefreshProperties(RefreshProperties.All)]
            [DefaultValue(null)]
            [Category("KIT.ReflectionInheritance")]
            public PropertyInfo ErrorInfoType_Error
            {
                get
                {
                    return _ErrorInfoType_Error;
                }
                set
                {
                    _ErrorInfoType_Error = value;
                    if (this.DesignMode)
                    {
                        var changeService = (System.ComponentModel.Design.IComponentChangeService)this.GetService(typeof(System.ComponentModel.Design.IComponentChangeService));
                        if (null != changeService)
                        {
                            changeService.OnComponentChanged(this, System.ComponentModel.TypeDescriptor.GetProperties(this)["ErrorInfoType_Error"], null, value);
                        }

                    }


                }
            }

            /// <summary>
            /// Ensures that the Error-Collection of the Base-Class is accessable.
            /// </summary>
            /// <exception cref="NullReferenceException">Thre was no ItenInfo-Entry avaliable to get the Item-Type throug. Normaly, this is listed as internal private class ItemInfo.</exception>
            private void EnsureItemAccess()
            {
                if (null == ErrorInfoType)
                {
                    var testControl = new Control();
                    SetError(testControl, "Test");
                    foreach (System.Collections.DictionaryEntry val in items)
                    {
                        if (val.Value != null)
                        {
                            ErrorInfoType = ((System.Collections.DictionaryEntry)val).Value.GetType();
                            break;
                        }
                    }

                    var testItem = items[testControl];
                    var testItemDispose = null == testItem ? null : testItem.GetType().GetMethod("Dispose", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    if (null != testItemDispose)
                        testItemDispose.Invoke(testItem, null);
                    items.Remove(testControl);
                    testControl.Dispose();

                    if (null == ErrorInfoType)
                        if (Debugger.IsAttached)
                            Debugger.Break();

                    ErrorInfoType_Error = ErrorInfoType.GetProperty("Error");
                    if (null == ErrorInfoType_Error)
                        if (Debugger.IsAttached)
                            Debugger.Break();
                }
            }

            public InnerErrorProvider()
                : base()
            {

            }
            public InnerErrorProvider(System.ComponentModel.IContainer container)
                : base(container)
            {
            }

            public InnerErrorProvider(ContainerControl parentControl)
                : base(parentControl)
            {
            }

            public bool HasErrors
            {
                get
                {
                    EnsureItemAccess();
                    foreach (var val in items)
                    {
                        var entry = (System.Collections.DictionaryEntry)val;
                        if (entry.Value != null)
                            if (!string.IsNullOrEmpty((string)ErrorInfoType_Error.GetValue(entry.Value, null)))
                                return true;
                    }
                    return false;
                }
            }
        }
    }
}
