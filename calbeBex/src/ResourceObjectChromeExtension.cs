using System;
using System.Xml.Serialization;

namespace calbeBex
{
	[Serializable]
	public sealed class ResourceObjectChromeExtension
	{
		/// <summary>
		/// XmlSerializer needs a public parameterless constructor to rebuild instances, so keep
		/// this even though it is empty.
		/// </summary>
		public ResourceObjectChromeExtension ()
		{
			
		}
		
		/// <summary>
		/// Fills all three fields; any may be null, since nothing is checked here.
		/// </summary>
		public ResourceObjectChromeExtension (String Path, String Name, String ManifestPath)
		{
			this.Path = Path;
			this.Name = Name;
			this.ManifestPath = ManifestPath;
		}
		
		
		public String Path;
		public String Name;
		public String ManifestPath;
		public String ID = "";
	} // End of ResourceObjectChromeExtension
} // End of namespace
