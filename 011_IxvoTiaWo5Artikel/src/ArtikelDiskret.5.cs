using System.Windows.Forms;
using IxvoTia.OfficeKit.DBTyping;
using IxvoTia.OfficeKit.GUIBase;
using IxvoTia.OfficeKit.Business;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Regex;
using IxvoTia.OfficeKit.RemoteClasses;
using IxvoTia.OfficeKit.GUIBase.Controls;
using static IxvoTia.OfficeKit.UserAccessRights;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Business.BusinessObjects;
using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUITools;

namespace IxvoTia.Wo5.Artikel
{
    public static class ConfigIdFragment
    {
        /// <summary>
        /// The constant names are code identifiers, while the values are the stored configuration
        /// keys; changing a value detaches any configuration already saved under the old key.
        /// </summary>
        public const string Artikel = "Einzelartikel";
        public const string Freitext = "Freitext";
        public const string Artikelkombination = "Artikelkombination";
        /// <summary>
        /// The evaluation values leave out the underscore used in the constant name, so the keys
        /// differ from the identifiers.
        /// </summary>
        public const string Artikelauswertung_AusArtikel = "ArtikelauswertungAusArtikel";
        public const string Artikelauswertung_AusBuchhaltung = "ArtikelauswertungAusBuchhaltung";
    }

    // Each plugin entry pairs an action with a kind as "Action+Kind"; the kind after the plus
    // matches a ConfigIdFragment value, so renaming a constant splits entries that share a kind.
    [GUIPlugin("KIT", "ArtikelDiskret", "Bearbeiten+Einzelartikel", "Artikel", "bearbeiten", "Bearbeiten Sie diesen Artikel.", "#A10038")]
    [MenuListedPluginExt("KIT", "ArtikelDiskret", "NeuVonTemplate+Einzelartikel", "Artikel",
        "Neu", "Erstellen Sie einen neuen Artikel.", "#A10038",
        MenuCategorys.NeuXOW, "Artikel (neu)", "KIT0.0001", StandardScopes.Unternehmen_ProMandant, Right._7_ob_neu_alle_ob_gelesen_geliebt_geloescht, "")]
    [MenuListedPluginExt("KIT", "ArtikelDiskret", "Grundeinstellung+Einzelartikel", 
             "Artikel", "Voreinstellungen", "Verändern Sie die Voreinstellungen für neue Artikel.", "#561885",
             MenuCategorys.Grundeinstellungen, "Artikel (Voreinstellungen)", "KIT6.0000", StandardScopes.Unternehmen_ProMandant, Right._7_ob_neu_alle_ob_gelesen_geliebt_geloescht, "")]
    [GUIPlugin("KIT", "ArtikelDiskret", "NeuAlsKopie+Einzelartikel", "Artikel", "Neu", "Erstellen Sie einen neuen Artikel als Kopie eines bestehenden.", "#A10038")]
    [GUIPlugin("KIT", "ArtikelDiskret", "Bearbeiten+Freitext", ConfigIdFragment.Freitext, "bearbeiten", "Bearbeiten Sie diesen Artikelfreitext.", "#A10038")]
    [MenuListedPluginExt("KIT", "ArtikelDiskret", "NeuVonTemplate+Freitext", ConfigIdFragment.Freitext, 
        "Neu", "Erstellen Sie einen neuen Artikelfreitext.", "#A10038",
        MenuCategorys.NeuXOW, "Freitext (neu)", "KIT1.0001", StandardScopes.Unternehmen_ProMandant, Right._7_ob_neu_alle_ob_gelesen_geliebt_geloescht, "")]
    [MenuListedPluginExt("KIT", "ArtikelDiskret", "Grundeinstellung+Freitext", 
             "Freitext", "Grundeinstellungen", "Verändern Sie die Voreinstellungen für neue Artikelfreitexte.", "#561885",
             MenuCategorys.Grundeinstellungen, "Freitexte (Voreinstellungen)", "KIT6.0001", StandardScopes.Unternehmen_ProMandant, Right._7_ob_neu_alle_ob_gelesen_geliebt_geloescht, "")]
    [GUIPlugin("KIT", "ArtikelDiskret", "NeuAlsKopie+Freitext", ConfigIdFragment.Freitext, "Neu", "Erstellen Sie einen neuen Artikelfreitext als Kopie eines bestehenden.", "#A10038")]

    public sealed class ArtikelDiskret : Wo5MaskOnlyInputWindow
    {
        // Separate business classes for items and free texts give each kind its own business type.
        public class ArtikelBusinessClass : BusinessClassBase
        {
            public ArtikelBusinessClass()
            {
            }
        }

        public class FreitextBusinessClass : BusinessClassBase
        {
            public FreitextBusinessClass()
            {
            }
        }

        // Context menu choices for price calculation: every price, or only the calculated ones.
        enum Local_PreiseBerechnenContextMenuIdentifiers
        {
            Alle,
            Berechnete
        }
    }
}
