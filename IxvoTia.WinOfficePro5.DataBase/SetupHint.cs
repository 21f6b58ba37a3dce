/*
 * Saves and loads a set of setup hint strings and bool flags as XML through XmlSerializer, where
 * Read builds an instance from a file and Write saves the current one.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace IxvoTia.WinOfficePro5.DataBase
{
	[global::System.Serializable()]
	public class SetupHint
	{
		/// <summary>
		/// Returns null on any failure, such as a missing or locked file or malformed XML, so
		/// callers must test for null.
		/// </summary>
		public static SetupHint Read(String Path)
		{
			try
			{
				using (System.IO.FileStream fs = new System.IO.FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					XmlSerializer ser = new XmlSerializer(typeof(SetupHint));
					var res = (SetupHint)ser.Deserialize(fs);
					fs.Close();
					return res;
				}
			}
			catch (System.Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// StreamWriter creates or overwrites the file; unlike Read, exceptions reach the caller.
		/// </summary>
		public void Write(String Path)
		{

			using (System.IO.TextWriter tw = new System.IO.StreamWriter(Path))
			{
				XmlSerializer ser = new XmlSerializer(typeof(SetupHint));
				ser.Serialize(tw, this);
				tw.Close();
			}
		}

		/// <summary>
		/// XmlSerializer handles these public read-write properties, which form three groups
		/// (Version, Einsatz, Migration) of two strings and a flag each.
		/// </summary>
		public string VersionHinweis { get; set; }
		public string VersionPre { get; set; }
		public bool VersionVis { get; set; }
		public string EinsatzHinweis { get; set; }
		public string EinsatzPre { get; set; }
		public bool EinsatzVis { get; set; }
		public string MigrationHinweis { get; set; }
		public string MigrationPre { get; set; }
		public bool MigrationVis { get; set; }
	}

}
