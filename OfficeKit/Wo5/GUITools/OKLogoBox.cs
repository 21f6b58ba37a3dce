/*
 * A PictureBox whose image can also be read and written as encoded bytes through LogoData, or
 * replaced by dropping a single image file or by pasting. _LogoData caches the bytes the getter
 * produces in SaveImageFormat. Every path that replaces the image or changes the format clears
 * that cache and raises LogoDataChanged, so the next read encodes the current image again. Setting
 * LogoData loads a new Image only when the bytes differ from the current encoding.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;

namespace IxvoTia.Wo5.GUITools
{
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.ComponentModel;
    using System.IO;

    public sealed class OKLogoBox : PictureBox
    {
        /// <summary>
        /// PNG by default; the designer check below compares against this same instance.
        /// </summary>
        ImageFormat _SaveImageFormat = ImageFormat.Png;

        /// <summary>
        /// Null means the current image has not been encoded yet, or there is no image.
        /// </summary>
        byte[] _LogoData;
        public OKLogoBox()
        {
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Sets/Gets the Logo in form of a byte[]")]
        [Category("KIT.LateBinding")]
        public byte[] LogoData
        {
            get
            {
                // Encodes lazily. If saving throws, null is returned and nothing is cached, so the
                // next read tries again.
                if (_LogoData == null && this.Image != null)
                {
                    try
                    {
                        using (MemoryStream stream = new MemoryStream())
                        {
                            this.Image.Save(stream, this.SaveImageFormat);
                            _LogoData = stream.ToArray();
                        }
                    }
                    catch { return null; }
                }
                return _LogoData;
            }
            set
            {
                // Compares with the getter's result, which may encode the current image first.
                // Equal bytes cause no reload and no event.
                if (!IxvoTia.OfficeKit.Security.CryptingHelpers.ByteArraysEqual(this.LogoData, value))
                {
                    // The stream is left open, as GDI+ expects the stream of a bitmap to stay open
                    // for the life of the Image (the getter saves it).
                    MemoryStream stream = new MemoryStream(value);
                        try
                        {
                            this.Image = Image.FromStream(stream);
                            // The cache is cleared rather than set to the given bytes, so LogoData
                            // then returns the image encoded in SaveImageFormat. Bytes that are
                            // not an image are ignored: the image stays and no event is raised.
                            _LogoData = null;
                            OnLogoDataChanged(EventArgs.Empty);
                        }
                        catch { }
                }
            }
        }
        public event EventHandler LogoDataChanged;
        private void OnLogoDataChanged(EventArgs e)
        {
            if (LogoDataChanged != null) LogoDataChanged(this, e);
        }
        [Description("ImageFormat to be used for exporting Logo as LogoData")]
        [Category("KIT.Data")]
        public ImageFormat SaveImageFormat
        {
            get { return _SaveImageFormat; }
            set
            {
                // Compared by reference. The cache is dropped and the event raised only when an
                // image exists to encode.
                if (!object.ReferenceEquals(this.SaveImageFormat, value))
                {
                    _SaveImageFormat = value;

                    if (this.Image != null)
                    {
                        _LogoData = null;
                        OnLogoDataChanged(EventArgs.Empty);
                    }
                }
            }
        }
        private bool ShouldSerializeSaveImageFormat()
        {
            // The designer writes the format only when it is not the ImageFormat.Png instance.
            return !object.ReferenceEquals(this._SaveImageFormat, ImageFormat.Png);
        }

        [DefaultValue(false)]
        [Browsable(true)]
        [Category("KIT.Behavior")]
        [Description("Allows dropping Images")]
        public override bool AllowDrop
        {
            get
            {
                return base.AllowDrop;
            }
            set
            {
                base.AllowDrop = value;
            }
        }



        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);

            // Only the Copy effect, which OnDragEnter sets for a loadable single file, loads the
            // dropped file. The load goes through LogoData, so the event fires only for different
            // bytes.
            switch (drgevent.Effect)
            {
                case DragDropEffects.Copy:
                    if (drgevent.Data.GetDataPresent(DataFormats.FileDrop))
                    {
                        Object transferObject = drgevent.Data.GetData(DataFormats.FileDrop);
                        if (transferObject is string[] && ((string[])transferObject).Length == 1)
                        {
                            this.LogoData = File.ReadAllBytes(((string[])transferObject)[0]);
                        }
                    }
                    break;
            }
        }
        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);

            // The effect becomes Copy only for exactly one file that Image.FromFile can open, and
            // None when opening throws; other drags keep the effect the base left.
            List<string> formats = new List<string>(drgevent.Data.GetFormats());
            if (formats.Contains(DataFormats.FileDrop))
            {
                string[] transferObject = drgevent.Data.GetData(DataFormats.FileDrop) as string[];
                if (transferObject != null && transferObject.Length == 1)
                {
                    try
                    {
                        if (Image.FromFile(transferObject[0]) != null)
                            drgevent.Effect = DragDropEffects.Copy;
                    }
                    catch
                    {
                        drgevent.Effect = DragDropEffects.None;
                    }
                }
            }
        }
        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);
        }
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);
        }

        /// <summary>
        /// Has an event-handler signature, so it can be wired to a menu item. Does nothing unless
        /// AllowDrop is set and the clipboard holds an image; Equals on images compares references,
        /// so a newly fetched image counts as a change.
        /// </summary>
        public void PasteFromClipboard(object sender, EventArgs e)
        {
            if (!this.AllowDrop) return;
            if (!Clipboard.ContainsImage()) return;
            Image image = Clipboard.GetImage();
            if (!object.Equals(this.Image, image))
            {
                this.Image = image;
                _LogoData = null;
                OnLogoDataChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Unlike PasteFromClipboard, this ignores AllowDrop and raises LogoDataChanged even for
        /// the image already shown.
        /// </summary>
        public void PasteImage(System.Drawing.Image img)
        {
            this.Image = img;
            // The cached bytes belong to the image before; LogoData encodes the new one.
            _LogoData = null;
            OnLogoDataChanged(EventArgs.Empty);
        }

        public void DeleteImage()
        {
            // With no Image left, the getter then returns null.
            this.Image = null;
            _LogoData = null;
            OnLogoDataChanged(EventArgs.Empty);
        }
    }
}
