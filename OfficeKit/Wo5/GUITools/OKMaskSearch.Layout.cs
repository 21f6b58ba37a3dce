/*
 * Lays out the customer search and input mask so that it matches ShowMode, ViewMode and
 * OrientationMode, then sets the control's own Height to the bottom edge of the last panel it
 * placed. Each pass starts from a reset: it hides the four data panels, shows the customer number
 * and VAT ID rows again and undoes any row shift left by an earlier StammdatenEigen pass. It then
 * places the search panel and runs one switch case per view, which shows and positions its panels
 * and tints their fields. Three pieces of state tie the calls together: InsideAdjustLayout blocks
 * re-entry, needsLayout records a request made before initialization, and stammdatenEigenShift
 * remembers how far rows were moved. Vertical orientation stacks panels below the search panel,
 * while horizontal orientation gives the search panel the left half and puts the data panels in
 * the right half.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IxvoTia.OfficeKit.Business;
using IxvoTia.OfficeKit.Krypton.Toolkit;
using IxvoTia.OfficeKit.Krypton.Navigator;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.Wo5.Constants;

#pragma warning disable 1591

namespace IxvoTia.Wo5.GUITools
{
	/// <summary>
	/// Eigene Eingabemaske
	/// </summary>
	public sealed partial class OKMaskSearch : UserControl , ISupportInitialize, IGUIPropertyAccessProvider, IGUIEventAccessProvider, IGUIAccessorProvider, IMementoOwner
	{
		#region "private"

		// Distance by which the master data rows are currently moved up for View.StammdatenEigen.
		private int stammdatenEigenShift;

        /// <summary>
        /// Rebuilds the layout from scratch on each call rather than adjusting the previous one, so
        /// the order matters: visibility reset and row restore first, then the search panel, then
        /// the view-specific case that reads Suche.Height and Suche.Width. The result is written to
        /// Height only at the end, after every panel position is known.
        /// </summary>
        private void AdjustLayout()
		{
			// Verhindert eine zyklische Rekursion
			//
			if (InsideAdjustLayout == true) return;
			InsideAdjustLayout = true;

			// The outer try pairs with the finally at the bottom, so InsideAdjustLayout is cleared
			// on every exit path, including the early return for an uninitialized control and any
			// exception thrown during layout.
			try
			{
                // Before initialization has completed, the call does no layout at all and only
                // records in needsLayout that a layout is still owed; the outer finally still
                // clears the re-entry flag.
                if (Initialized == false)
                {
                    needsLayout = true;
                    return;
                }

				// Cleared before the work starts, so a pass that throws partway still counts as
				// done and does not leave the request pending.
				needsLayout = false;

				// Suspending layout keeps the many Top, Left, Width and Visible changes below from
				// each starting a layout pass of their own; the matching ResumeLayout sits in the
				// inner finally.
				SuspendLayout();
				try
				{
					// Layout errechnen
					//

					Color infoBackColor, InfoForeColor;
					// useInfoColor and the two colors are decided once here and passed unchanged
					// to every SetInputControlInfoStyle call in the switch, so all shown fields of
					// one pass get the same styling.
					bool useInfoColor;
					Color st = OKPaletteAccess.GetBackColor1(dummy, PaletteBackStyle.ControlToolTip, PaletteState.Normal);		// Farbe für Standard Tooltip-Hintergrund
					Color sTm = OKPaletteAccess.GetContentShortTextColor1(dummy, PaletteContentStyle.LabelSmallBold, PaletteState.Normal);		// Farbe für Standard Tooltip-Schriftschnitt Monospace


					// Top collects the bottom edge of the lowest placed panel and becomes the
					// control's Height at the end; if ViewMode matches none of the cases, it stays
					// 0 and the control collapses to zero height.
					int Top = 0;
					// vsbp is the gap between the search panel and the first data panel, twice the
					// gap used between data panels; for example, a spacing of 4 gives vsbp 8 here
					// and 4 between stacked panels.
					int vsbp = 2 * cVerticalSpaceBetweenPanels;				// Vertikaler Platz zwischen den einzelnen Panels

					// The info styling is chosen for the three not-editable search modes and for
					// only_Information; every other mode, including input and both editable search
					// modes, uses the palette colors.
					bool bInfo = false;
					if (ShowMode == Mode.search_not_editable_with_editbutton || ShowMode == Mode.search_not_editable_with_clearbutton || ShowMode == Mode.search_not_editable_without_editbutton || ShowMode == Mode.only_Information)
						bInfo = true;
					if (bInfo == true)
					{
						useInfoColor = true;							// Bei nicht getrennten Feldern auf des InfoBGColor umschalten
						infoBackColor = Wo5Colors.InfoBackColor;			// Feldfarben einstellen
						InfoForeColor = Wo5Colors.InfoForeColor;
					}
					else
					{
						useInfoColor = false;							// Bei getrennten Feldern brauchen die Standardfarben verwendet werden
						infoBackColor = st;								// Grau	- Farben zurücksetzen
						InfoForeColor = sTm;
					}

					// The container is sized to the control first because every panel width below
					// is derived from PanelContainer.Width, directly or through another panel's
					// width.
					PanelContainer.Width = Width;
					PanelContainer.Height = Height;

					// Alles auf sichtbar = false setzen
					//
					Info.Visible = false;
					// Each switch case shows only its own panels, so hiding all four here keeps
					// panels of a previous view from staying visible.
					Stammdaten.Visible = false;
					LieferAnschrift.Visible = false;
					Konto.Visible = false;
					Kommunikation.Visible = false;

                    // StammdatenEigen hides these two rows; showing them here lets every other
                    // view display them without having to restore them itself.
                    KundennummerLbl.Visible = true;
					_Kundennummer.Visible = true;
                    UStIdLbl.Visible = true;
					_UStId.Visible = true;

                    // Rows moved up by View.StammdatenEigen are put back to their original positions.
                    if (stammdatenEigenShift != 0)
                    {
                        // Moves each row back down by the stored distance, reversing the
                        // subtraction in StammdatenEigen. This must happen before the switch:
                        // otherwise a repeated StammdatenEigen pass would find _Anrede already
                        // level with _Kundennummer, measure a diff of 0, store 0 and lose the way
                        // back. For example, a stored shift of 30 moves _Anrede from 30 back to
                        // 60.
                        AnredeTitelLbl.Top += stammdatenEigenShift;
                        _Anrede.Top += stammdatenEigenShift;
                        _Titel.Top += stammdatenEigenShift;
                        VornameLbl.Top += stammdatenEigenShift;
                        _Vorname.Top += stammdatenEigenShift;
                        NachnameLbl.Top += stammdatenEigenShift;
                        _Nachname.Top += stammdatenEigenShift;
                        FirmaLbl.Top += stammdatenEigenShift;
                        _Firma.Top += stammdatenEigenShift;
                        Zusatz1Lbl.Top += stammdatenEigenShift;
                        _Zusatz1.Top += stammdatenEigenShift;
                        Zusatz2Lbl.Top += stammdatenEigenShift;
                        _Zusatz2.Top += stammdatenEigenShift;
                        StrasseLbl.Top += stammdatenEigenShift;
                        _Strasse.Top += stammdatenEigenShift;
                        LandPLZOrtLbl.Top += stammdatenEigenShift;
                        _Land.Top += stammdatenEigenShift;
                        _PLZ.Top += stammdatenEigenShift;
                        _Ort.Top += stammdatenEigenShift;
                        // Zeroing the shift makes the restore happen once per StammdatenEigen pass
                        // and not again on later calls.
                        stammdatenEigenShift = 0;
                    }

                    // The count check guards against a field with no button specs; when one
                    // exists, the first is shown only in input mode.
                    if (_Kundennummer.ButtonSpecs.Count > 0)
    					_Kundennummer.ButtonSpecs[0].Visible = (ShowMode == Mode.input);

					// The search panel is hidden in input and only_Information modes; Edit shows
					// in the two modes named with an edit button, and ClearAll in the clear-button
					// mode alone.
					Suche.Visible = (ShowMode != Mode.only_Information && ShowMode != Mode.input);
					Edit.Visible = (ShowMode == Mode.search_editable_with_editbutton || ShowMode == Mode.search_not_editable_with_editbutton);
					ClearAll.Visible = ShowMode == Mode.search_not_editable_with_clearbutton;

					// In input mode, a zero search height and zero vsbp let the first panel start
					// at Top 0; in other modes, a panel placed below the search starts at
					// cSucheHeight + vsbp.
					if (ShowMode == Mode.input)
                    {
						// Nur die Eingabezeile, keine Abstände
                        Suche.Height = 0;
                        vsbp = 0;
                    }
					else
    					Suche.Height = cSucheHeight;

                    // Vertical orientation docks the search panel across the top; horizontal
                    // orientation pins it to the top-left half, leaving the right half for the
                    // data panels.
                    if(OrientationMode == Orientation.vertical)
                        Suche.Dock = DockStyle.Top;
                    else             
                    {
                        Suche.Top = 0;
                        Suche.Left = 0;
                        // Integer arithmetic; for example, a container width of 600 with a
                        // horizontal spacing of 10 gives 600 / 2 - 10 / 2 - 1 = 294.
                        Suche.Width = PanelContainer.Width / 2 - cHorizontalSpaceBetweenPanels / 2 - 1;
                        Suche.Anchor = AnchorStyles.Top |AnchorStyles.Left | AnchorStyles.Right;
                    }


                    // Each case shows its panels, sets their tab order and positions, advances Top
                    // to the lowest bottom edge, and styles only the fields of the panels it
                    // shows.
                    switch (ViewMode)
					{
						// The Info view ignores OrientationMode: the panel always goes below the
						// search panel at full width, and no fields are styled.
						case View.Info:
							Info.Visible = true;
							Info.Left = 0;
							Info.Top = Suche.Height + vsbp;
							// Subtracting the container's right padding keeps the anchored panel
							// inside the padded area.
							Info.Width = PanelContainer.Width - PanelContainer.Padding.Right;
							Info.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
							Info.TabIndex = 1;
							Top = Info.Top + Info.Height;
							break;
						// Stacks three panels below the search panel in either orientation. For
						// example, with Suche 40, vsbp 8, Stammdaten 200, spacing 4 and
						// LieferAnschrift 150, Konto starts at 40 + 8 + 200 + 4 + 150 + 4 = 406.
						case View.All:
							Stammdaten.Visible = true;
							Stammdaten.Left = 0;
							Stammdaten.Top = Suche.Height + vsbp;
							Stammdaten.Width = PanelContainer.Width - PanelContainer.Padding.Right;
							Stammdaten.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
							Stammdaten.TabIndex = 1;
							Stammdaten.Enabled = true;
							LieferAnschrift.Visible = true;
							LieferAnschrift.Left = 0;
							LieferAnschrift.Top = Suche.Height + vsbp + Stammdaten.Height + cVerticalSpaceBetweenPanels;
							LieferAnschrift.Width = PanelContainer.Width - PanelContainer.Padding.Right;
							LieferAnschrift.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
							LieferAnschrift.TabIndex = 2;
							LieferAnschrift.Enabled = true;
							Konto.Visible = true;
							Konto.Left = 0;
							Konto.Top = Suche.Height + vsbp + Stammdaten.Height + cVerticalSpaceBetweenPanels + LieferAnschrift.Height + cVerticalSpaceBetweenPanels;
							Konto.Width = PanelContainer.Width - PanelContainer.Padding.Right;
							Konto.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
							Konto.TabIndex = 3;
							Konto.Enabled = true;
							Top = Konto.Top + Konto.Height;

							// Styles every input field of all three shown panels, including the
							// customer number and VAT ID.
							GUIHelpers.SetInputControlInfoStyle(_Kundennummer, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_UStId, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Anrede, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Titel, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Vorname, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Nachname, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Firma, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Zusatz1, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Zusatz2, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Strasse, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Land, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_PLZ, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Ort, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferAnrede, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferTitel, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferVorname, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferNachname, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferFirma, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferZusatz1, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferZusatz2, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferStrasse, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferLand, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferPLZ, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferOrt, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Beschreibung, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Inhaber, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_BLZ, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Bank, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Kontonummer, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_IBAN, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_BIC, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_MandatsrefNr, infoBackColor, InfoForeColor, useInfoColor);
							break;
						// Shows only the master data panel, without its customer number and VAT ID
						// rows, and pulls the remaining rows up to close the gap.
						case View.StammdatenEigen:
                            KundennummerLbl.Visible = false;
				            _Kundennummer.Visible = false;
                            UStIdLbl.Visible = false;
				            _UStId.Visible = false;

                            // The shift is the distance between the Anrede row and the hidden
                            // customer number row; for example, 60 - 30 = 30 moves every following
                            // row up by 30.
                            int diff = _Anrede.Top - _Kundennummer.Top;

                            AnredeTitelLbl.Top -= diff;
                            _Anrede.Top -= diff;
                            _Titel.Top -= diff;
                            VornameLbl.Top -= diff;
                            _Vorname.Top -= diff;
                            NachnameLbl.Top -= diff;
                            _Nachname.Top -= diff;
                            FirmaLbl.Top -= diff;
                            _Firma.Top -= diff;
                            Zusatz1Lbl.Top -= diff;
                            _Zusatz1.Top -= diff;
                            Zusatz2Lbl.Top -= diff;
                            _Zusatz2.Top -= diff;
                            StrasseLbl.Top -= diff;
                            _Strasse.Top -= diff;
                            LandPLZOrtLbl.Top -= diff;
                            _Land.Top -= diff;
                            _PLZ.Top -= diff;
                            _Ort.Top -= diff;
                            // Stored so that the restore at the top of the next pass can move the
                            // rows back down.
                            stammdatenEigenShift = diff;

							Stammdaten.Visible = true;
							Stammdaten.Left = 0;
							// The panel starts at 0 in this view, regardless of the search panel's
							// height.
							Stammdaten.Top = 0;
							Stammdaten.Width = PanelContainer.Width - PanelContainer.Padding.Right;
							Stammdaten.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
							Stammdaten.TabIndex = 1;
							Stammdaten.Enabled = true;

                            // The panel's own height still includes the space freed by the moved
                            // rows, so the control's bottom edge is placed diff above the panel's
                            // bottom edge; for example, a height of 200 with a diff of 30 gives
                            // 170.
                            Top = Stammdaten.Top + Stammdaten.Height - diff;

							// The hidden customer number and VAT ID fields are left out of the
							// styling here.
							GUIHelpers.SetInputControlInfoStyle(_Anrede, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Titel, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Vorname, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Nachname, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Firma, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Zusatz1, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Zusatz2, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Strasse, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Land, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_PLZ, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Ort, infoBackColor, InfoForeColor, useInfoColor);
							break;
						// Shows the master data panel alone; the Top assigned just below is
						// replaced in both orientation branches.
						case View.Stammdaten:
							Stammdaten.Visible = true;
							Stammdaten.Left = 0;
							Stammdaten.Top = 0;
							Stammdaten.Width = PanelContainer.Width - PanelContainer.Padding.Right;
							Stammdaten.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
							Stammdaten.TabIndex = 1;
							Stammdaten.Enabled = true;

							if(OrientationMode == Orientation.vertical)
							{
								// In vertical orientation, the panel goes below the search panel;
								// when the fields are not info-styled, AsNew is set below it,
								// right-aligned, and Top advances by vsbp.
								Stammdaten.Top = Suche.Height + vsbp;
								Top = Stammdaten.Top + Stammdaten.Height;

								if (useInfoColor == false)
								{
									AsNew.Top = Top + vsbp;
									AsNew.Left = Stammdaten.Width - AsNew.Width;
									AsNew.Anchor = AnchorStyles.Top | AnchorStyles.Right;
									Top += vsbp;
								}
							}
							else
							{
								// In horizontal orientation, the panel fills the right half beside
								// the search panel; for example, a search width of 294 and a
								// spacing of 10 give Left 304, with the same half width minus
								// right padding.
								Stammdaten.Left = Suche.Width + cHorizontalSpaceBetweenPanels;
								Stammdaten.Top = 0;
								Stammdaten.Width = PanelContainer.Width / 2 - cHorizontalSpaceBetweenPanels / 2 - 1 - PanelContainer.Padding.Right;
								Stammdaten.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
								Stammdaten.TabIndex = 1;
								Stammdaten.Enabled = true;
								Top = Stammdaten.Top + Stammdaten.Height;
							}
							GUIHelpers.SetInputControlInfoStyle(_Kundennummer, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_UStId, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Anrede, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Titel, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Vorname, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Nachname, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Firma, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Zusatz1, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Zusatz2, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Strasse, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Land, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_PLZ, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Ort, infoBackColor, InfoForeColor, useInfoColor);
							break;
						// Stacks Info and the delivery address below the search panel in either
						// orientation, and only the delivery fields are styled.
						case View.Info_LieferAnschrift:
							Info.Visible = true;
							Info.Left = 0;
							Info.Top = Suche.Height + vsbp;
							Info.Width = PanelContainer.Width - PanelContainer.Padding.Right;
							Info.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

							Info.TabIndex = 1;
							LieferAnschrift.Visible = true;
							LieferAnschrift.Left = 0;
							LieferAnschrift.Top = Suche.Height + vsbp + Info.Height + cVerticalSpaceBetweenPanels;
							LieferAnschrift.Width = PanelContainer.Width - PanelContainer.Padding.Right;
							LieferAnschrift.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
							LieferAnschrift.TabIndex = 2;
							LieferAnschrift.Enabled = true;
							Top = LieferAnschrift.Top + LieferAnschrift.Height;
							GUIHelpers.SetInputControlInfoStyle(_LieferAnrede, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferTitel, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferVorname, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferNachname, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferFirma, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferZusatz1, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferZusatz2, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferStrasse, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferLand, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferPLZ, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferOrt, infoBackColor, InfoForeColor, useInfoColor);
							break;
						// The delivery address panel alone: below the search panel in vertical
						// orientation, or at the top of the right half in horizontal orientation;
						// it keeps TabIndex 2 in both.
						case View.LieferAnschrift:
							if (OrientationMode == Orientation.vertical)
							{
								LieferAnschrift.Visible = true;
								LieferAnschrift.Left = 0;
								LieferAnschrift.Top = Suche.Height + vsbp ;
								LieferAnschrift.Width = PanelContainer.Width - PanelContainer.Padding.Right;
								LieferAnschrift.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
								LieferAnschrift.TabIndex = 2;
								LieferAnschrift.Enabled = true;
								Top = LieferAnschrift.Top + LieferAnschrift.Height;
							}
							else
							{
								LieferAnschrift.Visible = true;
								LieferAnschrift.Left = Suche.Width + cHorizontalSpaceBetweenPanels;
								LieferAnschrift.Top = 0;
								LieferAnschrift.Width = PanelContainer.Width / 2 - cHorizontalSpaceBetweenPanels / 2 - 1- PanelContainer.Padding.Right;
								LieferAnschrift.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
								LieferAnschrift.TabIndex = 2;
								LieferAnschrift.Enabled = true;
								Top = LieferAnschrift.Top + LieferAnschrift.Height;
							}
							GUIHelpers.SetInputControlInfoStyle(_LieferAnrede, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferTitel, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferVorname, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferNachname, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferFirma, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferZusatz1, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferZusatz2, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferStrasse, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferLand, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferPLZ, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_LieferOrt, infoBackColor, InfoForeColor, useInfoColor);
							break;
						// Info and Kommunikation: in vertical orientation, both are stacked below
						// the search panel; in horizontal orientation, both share the right
						// column, with Kommunikation directly under Info.
						case View.Info_Kommunikation:

							if (OrientationMode == Orientation.vertical)
							{
								Info.Visible = true;
								Info.Left = 0;
								Info.Top = Suche.Height + vsbp;
								Info.Width = PanelContainer.Width - PanelContainer.Padding.Right;
								Info.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

								Info.TabIndex = 1;
								Kommunikation.Visible = true;
								Kommunikation.Left = 0;
								Kommunikation.Top = Suche.Height + vsbp + Info.Height + cVerticalSpaceBetweenPanels;
								Kommunikation.Width = PanelContainer.Width - PanelContainer.Padding.Right;
								Kommunikation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
								Kommunikation.TabIndex = 2;
								Kommunikation.Enabled = true;
								Top = Kommunikation.Top + Kommunikation.Height;
							}
							else
							{
								Info.Visible = true;
								Info.Left = Suche.Width + cHorizontalSpaceBetweenPanels;
								Info.Top = 0;
								Info.Width = PanelContainer.Width / 2 - cHorizontalSpaceBetweenPanels / 2 - 1 - PanelContainer.Padding.Right;
								Info.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
								;
								Info.TabIndex = 1;
								Kommunikation.Visible = true;
								Kommunikation.Left = Info.Left;
								// Info sits at Top 0 in this branch, so Info.Height plus the
								// spacing is the bottom of Info plus the gap.
								Kommunikation.Top = Info.Height + cVerticalSpaceBetweenPanels;
								Kommunikation.Width = Info.Width;
								Kommunikation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
								// The half-width panel leaves the fax box, made narrower than the e-mail box for the edit
								// button at the fax row's end, no width: it takes the e-mail box's, the button the left column.
								_Fax.Width = _EMail.Width;
								// Edit moves left of the panel by its own width plus the spacing;
								// for example, Left 304, Edit width 80 and spacing 10 give 214.
								// Its Top is left as it was.
								Edit.Left = Kommunikation.Left - Edit.Width - cHorizontalSpaceBetweenPanels;

								Kommunikation.TabIndex = 2;
								Kommunikation.Enabled = true;
								Top = Kommunikation.Top + Kommunikation.Height;
							}
							// Only the fax and e-mail fields are styled in this view.
							GUIHelpers.SetInputControlInfoStyle(_Fax, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_EMail, infoBackColor, InfoForeColor, useInfoColor);
							break;
						// Three account views share this case; the differences are the hidden
						// description row in Info_Konto_Fremd and the rearranged SEPA rows, both
						// applied only in vertical orientation.
						case View.Info_Konto:
						case View.Info_Konto_Fremd:
						case View.Info_Konto_SEPA_Fremd:
							if (OrientationMode == Orientation.vertical)
							{
							    if(ViewMode == View.Info_Konto_Fremd)
                                {
								    // Nothing in this method makes these two controls visible
								    // again; the reset at the top covers only the panels and the
								    // customer number and VAT ID rows.
								    BeschreibungLbl.Visible = false;
								    _Beschreibung.Visible = false;
                                }

								Info.Visible = true;
								Info.Left = 0;
								Info.Top = Suche.Height + vsbp;
								Info.Width = PanelContainer.Width - PanelContainer.Padding.Right;
								Info.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

								Info.TabIndex = 1;
								Konto.Visible = true;
								Konto.Left = 0;
								Konto.Top = Suche.Height + vsbp + Info.Height + cVerticalSpaceBetweenPanels;
								Konto.Width = PanelContainer.Width - PanelContainer.Padding.Right;
								Konto.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
								Konto.TabIndex = 2;
								Konto.Enabled = true;

								// In this SEPA variant, IBAN and BIC move into the positions of
								// bank code and bank name, and the reference number field takes
								// the former IBAN position. The old IBAN coordinates are saved
								// before they are overwritten; the names of the saved variables do
								// not match what they hold. A later pass finds IBAN already in the
								// bank code's place and leaves the rows where they are.
								if (ViewMode == View.Info_Konto_SEPA_Fremd && _IBAN.Top != _BLZ.Top)
								{
									// SEPA: BIC, IBAN,
									int _1left = _IBAN.Left, _1ktop = _IBAN.Top, _2ktop = IBANLbl.Left, _3ktop = IBANLbl.Top;
									// These assignments must follow the saves on the line above,
									// because they overwrite the IBAN coordinates that the
									// reference number row takes next.
									BLZLbl.Visible = false;
									BtnSpcIBANInfo.Visible = false;
									IBANLbl.Left = BLZLbl.Left;
									IBANLbl.Top = BLZLbl.Top;
									_IBAN.Left = _BLZ.Left;
									_IBAN.Top = _BLZ.Top;

									BankLbl.Visible = false;
									BtnSpcBICInfo.Visible = false;
									BICLbl.Left = BankLbl.Left;
									BICLbl.Top = BankLbl.Top;
									_BIC.Left = _Bank.Left;
									_BIC.Top = _Bank.Top;

									// For example, with IBANLbl at (10, 90) and _IBAN at (120,
									// 90), the reference label goes to (10, 90) and its box to
									// (120, 90).
									MandatsrefNrLbl.Visible = true;
									MandatsrefNrLbl.Left = _2ktop;
									MandatsrefNrLbl.Top = _3ktop;
									_MandatsrefNr.Left = _1left;
									_MandatsrefNr.Top = _1ktop;

									// The account number row is hidden because the SEPA layout has
									// no slot for it.
									KontonummerLbl.Visible = false;
									_Kontonummer.Visible = false;
								}

								Top = Konto.Top + Konto.Height;
							}
							else
							{
								// In horizontal orientation, Info and Konto share the right
								// column, with Konto directly under Info; the SEPA rearrangement
								// is not applied in this branch.
								Info.Visible = true;
								Info.Left = Suche.Width + cHorizontalSpaceBetweenPanels;
								Info.Top = 0;
								Info.Width = PanelContainer.Width / 2 - cHorizontalSpaceBetweenPanels / 2 - 1 - PanelContainer.Padding.Right;
								Info.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
								;
								Info.TabIndex = 1;
								Konto.Visible = true;
								Konto.Left = Info.Left;
								Konto.Top = Info.Height + cVerticalSpaceBetweenPanels;
								Konto.Width = Info.Width;
								Konto.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
								// The half-width panel leaves the BLZ, account number and BIC boxes, made narrower than the
								// IBAN box, no width: they take the IBAN box's, the edit button the free left column.
								_BLZ.Width = _Kontonummer.Width = _BIC.Width = _IBAN.Width;
								// Edit is placed left of the Konto panel in the same way as in the
								// Kommunikation view.
								Edit.Left = Konto.Left - Edit.Width - cHorizontalSpaceBetweenPanels;

								Konto.TabIndex = 2;
								Konto.Enabled = true;
								Top = Konto.Top + Konto.Height;
							}
							// The reference number field is styled in all three account views,
							// even where its row is not shown.
							GUIHelpers.SetInputControlInfoStyle(_Beschreibung, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Inhaber, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_BLZ, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Bank, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Kontonummer, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_IBAN, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_BIC, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_MandatsrefNr, infoBackColor, InfoForeColor, useInfoColor);
							break;
						// The Konto view ignores OrientationMode and places the panel at full
						// width below the search panel.
						case View.Konto:
							Konto.Visible = true;
							Konto.Left = 0;
							Konto.Top = Suche.Height + vsbp;
							Konto.Width = PanelContainer.Width - PanelContainer.Padding.Right;
							Konto.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
							Konto.TabIndex = 1;
							Konto.Enabled = true;
							Top = Konto.Top + Konto.Height;
							GUIHelpers.SetInputControlInfoStyle(_Beschreibung, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Inhaber, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_BLZ, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Bank, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Kontonummer, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_IBAN, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_BIC, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_MandatsrefNr, infoBackColor, InfoForeColor, useInfoColor);
							break;
						// Master data and account data: in vertical orientation, they are stacked
						// below the search panel; in horizontal orientation, Konto goes below the
						// search panel in the left column and Stammdaten at the top of the right
						// column, which swaps their tab order.
						case View.Stammdaten_Konto:
							if (OrientationMode == Orientation.vertical)
							{
								Stammdaten.Visible = true;
								Stammdaten.Left = 0;
								Stammdaten.Top = Suche.Height + vsbp;
								Stammdaten.Width = PanelContainer.Width - PanelContainer.Padding.Right;
								Stammdaten.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

								Stammdaten.TabIndex = 1;
								Stammdaten.Enabled = true;
								Konto.Visible = true;
								Konto.Left = 0;
								Konto.Top = Suche.Height + vsbp + Stammdaten.Height + cVerticalSpaceBetweenPanels;
								Konto.Width = PanelContainer.Width - PanelContainer.Padding.Right;
								Konto.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
								Konto.TabIndex = 2;
								Konto.Enabled = true;
								Top = Konto.Top + Konto.Height;
							}
							else
							{
								Konto.Visible = true;
								Konto.Left = 0;
								Konto.Top = Suche.Height + vsbp;
								Konto.Width = PanelContainer.Width / 2 - cHorizontalSpaceBetweenPanels / 2 - 1 - PanelContainer.Padding.Right;
								Konto.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
								Konto.TabIndex = 1;
								Konto.Enabled = true;
								Stammdaten.Visible = true;
								Stammdaten.Left = Suche.Width + cHorizontalSpaceBetweenPanels;
								Stammdaten.Top = 0;
								Stammdaten.Width = Konto.Width;
								Stammdaten.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
								Stammdaten.TabIndex = 2;
								Stammdaten.Enabled = true;
								// Top follows Konto's bottom alone, so Height here does not depend
								// on Stammdaten's height; for example, Suche 40, vsbp 8 and Konto
								// 150 give 198.
								Top = Konto.Top + Konto.Height;
							}
							GUIHelpers.SetInputControlInfoStyle(_Kundennummer, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_UStId, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Anrede, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Titel, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Vorname, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Nachname, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Firma, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Zusatz1, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Zusatz2, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Strasse, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Land, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_PLZ, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Ort, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Beschreibung, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Inhaber, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_BLZ, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Bank, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_Kontonummer, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_IBAN, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_BIC, infoBackColor, InfoForeColor, useInfoColor);
							GUIHelpers.SetInputControlInfoStyle(_MandatsrefNr, infoBackColor, InfoForeColor, useInfoColor);
							break;
					}

					// Height is set while InsideAdjustLayout is still true, so any AdjustLayout
					// call that this resize sets off returns at the guard.
					Height = Top;
				}
				finally
				{
					// Resuming in the finally keeps layout from staying suspended after an
					// exception; passing true performs the layout that is still pending.
					ResumeLayout(true);
				}
			}
			finally
			{
				// Clearing the flag here lets the next call run even after the early return for an
				// uninitialized control.
				InsideAdjustLayout = false;
			}

		}
		#endregion
	}
#pragma warning restore 1591
}
