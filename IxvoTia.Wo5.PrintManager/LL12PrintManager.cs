using System;
using System.Collections.Generic;
using combit.ListLabel12;
using IxvoTia.OfficeKit.Memento;
using IxvoTia.OfficeKit.Plugin;
using IxvoTia.OfficeKit.Printing;

namespace IxvoTia.Wo5.PrintManager
{
	/// <summary>
	/// The standard print manager (<see cref="IxvoTia.OfficeKit.Plugin.PrintManager.StandardManagerCreationId"/>):
	/// hands out List &amp; Label 12 print sessions (<see cref="LL12PrintAdapter"/>) for the windows.
	/// </summary>
	[ServicePlugin("KIT", "PrintManager", "Default")]
	public sealed class LL12PrintManager : IxvoTia.OfficeKit.Plugin.PrintManager
	{
		private static readonly KitPrintServiceInfos ServiceInfos = new KitPrintServiceInfos("List & Label 12", "Druck, Vorschau, PDF-, Excel- und E-Mail-Ausgabe mit List & Label 12");

		public override KitPrintServiceInfos PrintServiceProvider
		{
			get { return ServiceInfos; }
		}

		protected override MarshalByRefObject CreatePrintAdapter(IntPtr OwnerHandle)
		{
			return new LL12PrintAdapter(this, OwnerHandle);
		}

		/// <summary>
		/// The letter paper (the page reports of lists, cards and labels) is not older than the
		/// version the adapter works with, so it needs no migration.
		/// </summary>
		public bool PagesValid
		{
			get
			{
				foreach (LlProject project in new LlProject[] { LlProject.List, LlProject.Card, LlProject.Label })
				{
					LL12PrintAdapter.ReportContainer page = LL12PrintAdapter.GetPageReport(project);
					if (page != null && page.CompareToLatestVersion() > 0)
						return false;
				}
				return true;
			}
		}

		/// <summary>
		/// The stored report packs whose config names match the pattern (SQL LIKE); with
		/// IncludeUserPacks also the users' own packs ("User" in front of the name).
		/// </summary>
		internal static IEnumerator<ConfigurationAccess<LL12PrintAdapter.ReportContainerPack>> GetReportContainerPackEnumerator(string NamePattern, bool IncludeUserPacks)
		{
			System.Reflection.AssemblyName assembly = typeof(LL12PrintAdapter).Assembly.GetName();
			using (IEnumerator<ConfigurationAccess<LL12PrintAdapter.ReportContainerPack>> packs = ConfigurationAccess<LL12PrintAdapter.ReportContainerPack>.Enumerate(NamePattern, DbConfigLevel.Application, assembly))
			{
				while (packs.MoveNext())
					yield return packs.Current;
			}
			if (IncludeUserPacks)
			{
				using (IEnumerator<ConfigurationAccess<LL12PrintAdapter.ReportContainerPack>> packs = ConfigurationAccess<LL12PrintAdapter.ReportContainerPack>.Enumerate("User" + NamePattern, DbConfigLevel.Application, assembly))
				{
					while (packs.MoveNext())
						yield return packs.Current;
				}
			}
		}
	}
}
