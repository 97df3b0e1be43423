using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Evritra.Modern.Contracts.KBDManager
{
    class CapabilityXMLConstant
    {
        public const string tagCapabilityList = "CapabilityList";
        public const string tagCapability = "Capability";
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public partial class CapabilityResponse
    {
        [System.Xml.Serialization.XmlElement(CapabilityXMLConstant.tagCapabilityList, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public CapabilityList List { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class CapabilityList
    {
        public CapabilityList()
        {
            Items = new List<Capability>();
        }
        [System.Xml.Serialization.XmlElement(CapabilityXMLConstant.tagCapability, Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public List<Capability> Items { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class Capability
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string key { get; set; }
        [System.Xml.Serialization.XmlTextAttribute()]
        public string value { get; set; }

    }
}
