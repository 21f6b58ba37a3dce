/*
 * Adapts the import framework's session for this import. The constructor keeps the caller's
 * persisted global settings. A fixed-title ArtikelImportMapping is created as the mapping
 * infrastructure, and Mapping re-exposes the base mapping with that type. The other overrides only
 * call their base versions.
 */
using System.Data;

using IxvoTia.OfficeKit.Krypton;
using IxvoTia.OfficeKit.Plugin;
using static IxvoTia.OfficeKit.Plugin.SettingsManager;

using IxvoTia.OfficeKit.ImportFramework;

using IxvoTia.Wo5.Constants;
using IxvoTia.Wo5.GUIBase;

namespace IxvoTia.Wo5.Vorgang.ArtikelImport {
  public sealed class ArtikelImportSession: ImportSession {

    public ArtikelImportSession(TargetAccess TargetAccess, SettingsDictionaryContainer PersistedGlobalSettings) : base(TargetAccess) {
      GlobalSettings = PersistedGlobalSettings;
    }

    protected override bool UseImportDataSetColumn4Mapping(DataColumn Column) {
      return base.UseImportDataSetColumn4Mapping(Column);
    }

    protected override ImportMapping CreateMappingInfrastructure() {
      // Mapping casts base.Mapping to ArtikelImportMapping, so returning another type here could
      // make that cast fail.
      return new ArtikelImportMapping(this, "WINOFFICE PRO 5.2 - IMPORTMAPPING VORGANG DETAIL");
    }

    protected override void CreateExtraImportColumns() {
      base.CreateExtraImportColumns();
    }

    protected override void PublishTablesAndFields(bool IsRefresh) {
      base.PublishTablesAndFields(IsRefresh);
    }

    /// <summary>
    /// These are plain values with no logic here. MWSt stays 0 and Einheit stays null until a
    /// caller sets them.
    /// </summary>
    public decimal MWSt { get; set; }
    public string Einheit { get; set; }

    public SettingsDictionaryContainer GlobalSettings { get; private set; }
    /// <summary>
    /// The new modifier hides the base property. A null base.Mapping passes through as null, and
    /// any other type throws InvalidCastException.
    /// </summary>
    public new ArtikelImportMapping Mapping { get {return (ArtikelImportMapping)base.Mapping;} }

  }

}
