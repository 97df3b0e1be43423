/*
 * These types are the building blocks of the settings XML. A Setting is a key attribute plus a
 * text value, and both SettingList and FileList hold repeated Setting elements. UDKTypeList groups
 * UDKType entries, and each of those pairs a SettingList with a FileList.
 * KBDManagerSettingsResponse is the root, carrying a SettingList and a UDKTypeList, which are the
 * same shapes the request uses.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Evritra.Modern.Contracts.KBDManager
{
    [XmlType(AnonymousType = true)]
    public sealed class Setting
    {
        /// <summary>
        /// Both properties start as empty strings rather than null, so an unset Setting still
        /// serializes, with key="" and no text.
        /// </summary>
        public Setting()
        {
            this.key = string.Empty;
            this.value = string.Empty;
        }

        [XmlAttribute]
        public string key { get; set; }

        [XmlText]
        public string value { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public sealed class SettingList
    {
        public SettingList()
        {
            // The list is created up front so items can be added at once. Because XmlElement is
            // applied to a List, each item is written as a Setting element directly under the
            // parent, with no wrapper element.
            this.Items = new List<Setting>();
        }

        [XmlElement("Setting", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public List<Setting> Items { get; set; }
    }
	
	[XmlType(AnonymousType = true)]
    public sealed class FileList
    {
        public FileList()
        {
            this.Items = new List<Setting>();
        }

        [XmlElement("Setting", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public List<Setting> Items { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public sealed class UDKTypeList
    {
        public UDKTypeList()
        {
            this.Items = new List<UDKType>();
        }

        [XmlElement("UDKType", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public List<UDKType> Items { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public sealed class UDKType
    {
        [XmlElement("SettingList", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SettingList UDKSettingsList { get; set; }

        [XmlElement("FileList", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public FileList UDKFileList { get; set; }
    }

    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class KBDManagerSettingsResponse
    {
        [XmlElement("SettingList", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public SettingList List { get; set; }

        [XmlElement("UDKTypeList", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public UDKTypeList UDKTypeList { get; set; }
    }
}
