/*
 * Wraps one restore file. A set Archive attribute means the file has not been restored yet.
 * Clearing it marks the file as restored, and GetBytes returns null once the file is gone.
 */
using System;
using System.IO;

namespace IxvoTia.OfficeKit.ErrorHandling
{
	class WiederherstellungsInfo
	{
		FileInfo File;

		public WiederherstellungsInfo(string Path)
		{
			this.File = new FileInfo(Path);
		}

		public DateTime Erstellt
		{
			get
			{
				return File.LastWriteTime;
			}
		}
		public bool GetWiederhergestellt()
		{
			return !((File.Attributes & FileAttributes.Archive) == FileAttributes.Archive);
		}
		public byte[] GetBytes()
		{
			if (File.Exists)
			{
                return System.IO.File.ReadAllBytes(File.FullName);
			}
			else
			{
				return null;
			}
		}

		internal void AlsWiederhergestelltMarkieren()
		{
			// Flag entfernen
			File.Attributes = File.Attributes & ~FileAttributes.Archive;
		}
	}
}
