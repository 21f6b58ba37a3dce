namespace IxvoTia.Wo5.Vorgang.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::IxvoTia.Wo5.GUITools.Properties.PlaceholderResourceManager("IxvoTia.Wo5.Vorgang.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static global::System.Drawing.Bitmap Add_16
        {
            get
            {
                object obj = ResourceManager.GetObject("Add_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap CbBox_16
        {
            get
            {
                object obj = ResourceManager.GetObject("CbBox_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap Copy_16
        {
            get
            {
                object obj = ResourceManager.GetObject("Copy_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap Delete_16
        {
            get
            {
                object obj = ResourceManager.GetObject("Delete_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap DownBlue_16
        {
            get
            {
                object obj = ResourceManager.GetObject("DownBlue_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap DropDown_16
        {
            get
            {
                object obj = ResourceManager.GetObject("DropDown_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap DropDown_161
        {
            get
            {
                object obj = ResourceManager.GetObject("DropDown_161", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap Edit_16
        {
            get
            {
                object obj = ResourceManager.GetObject("Edit_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap EditButton_16
        {
            get
            {
                object obj = ResourceManager.GetObject("EditButton_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap ExcelExport_16
        {
            get
            {
                object obj = ResourceManager.GetObject("ExcelExport_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap FileNew_16
        {
            get
            {
                object obj = ResourceManager.GetObject("FileNew_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap Good_16
        {
            get
            {
                object obj = ResourceManager.GetObject("Good_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap InfoVista_16
        {
            get
            {
                object obj = ResourceManager.GetObject("InfoVista_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap KryptonRibbonGroupCheckBox
        {
            get
            {
                object obj = ResourceManager.GetObject("KryptonRibbonGroupCheckBox", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap Pdf_16
        {
            get
            {
                object obj = ResourceManager.GetObject("Pdf_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap POS_16
        {
            get
            {
                object obj = ResourceManager.GetObject("POS_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap Print_16
        {
            get
            {
                object obj = ResourceManager.GetObject("Print_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap RefreshVista_16
        {
            get
            {
                object obj = ResourceManager.GetObject("RefreshVista_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap Search_16
        {
            get
            {
                object obj = ResourceManager.GetObject("Search_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap SendMail_16
        {
            get
            {
                object obj = ResourceManager.GetObject("SendMail_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap Stop_16
        {
            get
            {
                object obj = ResourceManager.GetObject("Stop_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap UpBlue_16
        {
            get
            {
                object obj = ResourceManager.GetObject("UpBlue_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap User_Check_16
        {
            get
            {
                object obj = ResourceManager.GetObject("User_Check_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static global::System.Drawing.Bitmap Warning_16
        {
            get
            {
                object obj = ResourceManager.GetObject("Warning_16", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
    }
}
