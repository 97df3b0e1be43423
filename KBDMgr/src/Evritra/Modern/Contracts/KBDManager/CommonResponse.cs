/*
 * Maps a CommonResponse XML element to an error code, a reboot flag and a result string for XML
 * serialization.
 */
using System.Xml.Serialization;

namespace Evritra.Modern.Contracts.KBDManager
{
	[XmlRoot(ElementName = "CommonResponse", Namespace = null)]
	public sealed class CommonResponse
	{
		[XmlElement(ElementName = "ErrorCode")]
		public string ErrorCode { get; set; }

		/// <summary>
		/// XmlSerializer reads this as an xsd:boolean, so the element text must be true, false, 1
		/// or 0.
		/// </summary>
		[XmlElement(ElementName = "RebootRequired")]
		public bool RebootRequired { get; set; }

		[XmlElement(ElementName = "Result")]
		public string Result { get; set; }
	}
}
