/*
 * XML-serializable request payloads for the keyboard-manager commands. The settings request can
 * carry up to three lists. The start and end special-key monitor requests each carry a single
 * string element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evritra.Modern.Contracts.KBDManager
{
    /// <summary>
    /// XmlRoot has no ElementName, so the class name becomes the root element; list properties left
    /// null are written with no element.
    /// </summary>
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class KBDManagerSettingsRequest
    {
        [XmlElement("SettingList", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SettingList List { get; set; }

        [XmlElement("RequestList", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SettingList RequestList { get; set; }

        [XmlElement("UDKTypeList", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public UDKTypeList UDKTypeList { get; set; }
    }

    [XmlRoot(ElementName = "EndSpecialKeyMonitorRequest", Namespace = null)]
    public sealed class EndSpecialKeyMonitorRequest
    {
        [XmlElement(ElementName = "ProcessID")]
        public string ProcessID { get; set; }
    }

    [XmlRoot(ElementName = "StartSpecialKeyMonitorRequest", Namespace = null)]
    public sealed class StartSpecialKeyMonitorRequest
    {
        [XmlElement(ElementName = "Path")]
        public string Path { get; set; }
    }
}
