// Stand-in for the Krypton toolkit (IxvoTia.OfficeKit.Krypton.Toolkit): palettes and the palette manager.
// The only built-in palette is the system one (system colours and the default font); a KryptonPalette
// stores its base palette name and round-trips it through a small XML document of its own.
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace IxvoTia.OfficeKit.Krypton.Toolkit
{
    /// <summary>Gives the colours and fonts of a palette by style and state.</summary>
    public interface IPalette
    {
        Color GetBackColor1(PaletteBackStyle style, PaletteState state);
        Color GetContentShortTextColor1(PaletteContentStyle style, PaletteState state);
        Font GetContentLongTextFont(PaletteContentStyle style, PaletteState state);
    }

    /// <summary>A control that resolves its palette (PaletteMode / Palette) to the palette it draws with.</summary>
    /// <remarks>An interface here, so that controls built on different WinForms controls can share it.</remarks>
    public interface VisualControlBase
    {
        IPalette GetResolvedPalette();
    }

    /// <summary>The palette of system colours and the default dialog font.</summary>
    internal sealed class PaletteSystem : IPalette
    {
        internal static readonly PaletteSystem Instance = new PaletteSystem();

        public Color GetBackColor1(PaletteBackStyle style, PaletteState state)
        {
            if (state == PaletteState.Disabled)
                return SystemColors.Control;
            switch (style)
            {
                case PaletteBackStyle.ControlToolTip:
                case PaletteBackStyle.GroupToolTip:
                    return SystemColors.Info;
                case PaletteBackStyle.InputControlStandalone:
                case PaletteBackStyle.InputControlRibbon:
                case PaletteBackStyle.InputControlCustom1:
                case PaletteBackStyle.GridBackgroundList:
                case PaletteBackStyle.GridBackgroundSheet:
                    return SystemColors.Window;
                default:
                    return SystemColors.Control;
            }
        }

        public Color GetContentShortTextColor1(PaletteContentStyle style, PaletteState state)
        {
            if (state == PaletteState.Disabled)
                return SystemColors.GrayText;
            return style == PaletteContentStyle.InputControlStandalone ? SystemColors.WindowText : SystemColors.ControlText;
        }

        public Font GetContentLongTextFont(PaletteContentStyle style, PaletteState state)
        {
            return style == PaletteContentStyle.LabelSmallBold ? new Font(Control.DefaultFont, FontStyle.Bold) : Control.DefaultFont;
        }
    }

    /// <summary>Gives the palette of a palette mode.</summary>
    [ToolboxItem(false)]
    public class KryptonManager : Component
    {
        /// <summary>Palette used for the given mode; every mode draws with the system palette.</summary>
        public static IPalette GetPaletteForMode(PaletteMode mode)
        {
            return PaletteSystem.Instance;
        }

        /// <summary>Palette a control with the given mode and own palette draws with.</summary>
        internal static IPalette Resolve(PaletteMode mode, IPalette own)
        {
            if (mode == PaletteMode.Custom && own != null)
                return own;
            return GetPaletteForMode(mode);
        }
    }

    /// <summary>A palette based on another palette, exported and imported as XML.</summary>
    [ToolboxItem(false)]
    public class KryptonPalette : Component, IPalette
    {
        private const string RootName = "KryptonPalette";

        /// <summary>Palette this one takes its values from.</summary>
        public IPalette BasePalette { get; set; }

        /// <summary>Name of the base palette mode written by Export.</summary>
        private string _baseName = PaletteMode.ProfessionalSystem.ToString();

        /// <summary>Takes the base palette's values as this palette's own.</summary>
        public void PopulateFromBase(bool silent)
        {
            _baseName = PaletteMode.ProfessionalSystem.ToString();
        }

        /// <summary>Palette contents as XML bytes.</summary>
        public byte[] Export(bool silent)
        {
            var sb = new StringBuilder();
            using (var w = XmlWriter.Create(sb, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
            {
                w.WriteStartElement(RootName);
                w.WriteAttributeString("Version", "1");
                w.WriteElementString("Base", _baseName);
                w.WriteEndElement();
            }
            return Encoding.UTF8.GetBytes(sb.ToString());
        }

        /// <summary>Resets to the default (system) palette.</summary>
        public void Import()
        {
            _baseName = PaletteMode.ProfessionalSystem.ToString();
        }

        /// <summary>Imports a palette file written by Export.</summary>
        public void Import(string filename)
        {
            Import(File.ReadAllBytes(filename));
        }

        /// <summary>Imports palette bytes written by Export; throws when they are no palette.</summary>
        public void Import(byte[] data)
        {
            var doc = new XmlDocument();
            using (var ms = new MemoryStream(data))
                doc.Load(ms);
            if (doc.DocumentElement == null || doc.DocumentElement.Name != RootName)
                throw new ArgumentException("Keine Palette.");
            var b = doc.DocumentElement["Base"];
            _baseName = b != null && !string.IsNullOrEmpty(b.InnerText) ? b.InnerText : PaletteMode.ProfessionalSystem.ToString();
        }

        private IPalette Resolved
        {
            get { return BasePalette ?? PaletteSystem.Instance; }
        }

        public Color GetBackColor1(PaletteBackStyle style, PaletteState state)
        {
            return Resolved.GetBackColor1(style, state);
        }

        public Color GetContentShortTextColor1(PaletteContentStyle style, PaletteState state)
        {
            return Resolved.GetContentShortTextColor1(style, state);
        }

        public Font GetContentLongTextFont(PaletteContentStyle style, PaletteState state)
        {
            return Resolved.GetContentLongTextFont(style, state);
        }
    }
}
