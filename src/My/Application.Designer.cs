using System;
using System.Xml.Linq;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.ComponentModel;
using System.CodeDom.Compiler;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace AmedasDownloader4Cmd.My
{
    [GeneratedCode("MyTemplate", "10.0.0.0"), EditorBrowsable(EditorBrowsableState.Never)]
    internal class MyApplication : Microsoft.VisualBasic.ApplicationServices.ConsoleApplicationBase
    {
        [DebuggerNonUserCode()]
        public MyApplication() : base()
        {
        }
    }

}

namespace AmedasDownloader4Cmd.My
{
    [GeneratedCode("MyTemplate", "10.0.0.0"), EditorBrowsable(EditorBrowsableState.Never)]
    internal class MyComputer : Microsoft.VisualBasic.Devices.Computer
    {
        [DebuggerHidden()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public MyComputer() : base()
        {
        }
    }

}
namespace AmedasDownloader4Cmd
{
    [DebuggerNonUserCode(), EditorBrowsable(EditorBrowsableState.Never)]
    sealed partial class InternalXmlHelper
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        private InternalXmlHelper() : base()
        {
        }
        public static string get_Value(IEnumerable<XElement> source)
        {
            using (var enumerator = source.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    return enumerator.Current.Value;
                }
            }
            return null;
        }

        public static void set_Value(IEnumerable<XElement> source, string value)
        {
            using (var enumerator = source.GetEnumerator()) {
                if (enumerator.MoveNext())
                    enumerator.Current.Value = value;
            }
        }

        public static string get_AttributeValue(IEnumerable<XElement> source, XName name)
        {
            using (var enumerator = source.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    return (string)enumerator.Current.Attribute(name);
                }
            }
            return null;
        }

        public static void set_AttributeValue(IEnumerable<XElement> source, XName name, string value)
        {
            using (var enumerator = source.GetEnumerator()) {
                if (enumerator.MoveNext())
                    enumerator.Current.SetAttributeValue(name, value);
            }
        }

        public static string get_AttributeValue(XElement source, XName name)
        {
            return (string)source.Attribute(name);
        }

        public static void set_AttributeValue(XElement source, XName name, string value)
        {
            source.SetAttributeValue(name, value);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static XAttribute CreateAttribute(XName name, object value)
        {
            if (value == null)
                return null;
            else
                return new XAttribute(name, RuntimeHelpers.GetObjectValue(value));
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static XAttribute CreateNamespaceAttribute(XName name, XNamespace ns)
        {
            XAttribute attr = new XAttribute(name, ns.NamespaceName);
            attr.AddAnnotation(ns);
            return attr;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static object RemoveNamespaceAttributes(string[] inScopePrefixes, XNamespace[] inScopeNs, List<XAttribute> attributes, object obj)
        {
            if (obj != null) {
                XElement elem = obj as XElement;
                if (elem != null)
                    return InternalXmlHelper.RemoveNamespaceAttributes(inScopePrefixes, inScopeNs, attributes, elem);
                var enumerable = obj as System.Collections.IEnumerable;
                if (enumerable != null)
                    return InternalXmlHelper.RemoveNamespaceAttributes(inScopePrefixes, inScopeNs, attributes, enumerable);
            }
            return obj;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static XElement RemoveNamespaceAttributes(string[] inScopePrefixes, XNamespace[] inScopeNs, List<XAttribute> attributes, XElement e)
        {
            if (e != null) {
                var attr = e.FirstAttribute;
                while (attr != null) {
                    var nextAttr = attr.NextAttribute;
                    if (attr.IsNamespaceDeclaration) {
                        var attrNs = attr.Annotation<XNamespace>();
                        var attrPrefix = attr.Name.LocalName;
                        if (attrNs != null) {
                            if ((inScopePrefixes != null && inScopeNs != null)) {
                                var max = inScopePrefixes.Length - 1;
                                for (int i = 0; i <= max; i++) {
                                    var prefix = inScopePrefixes[i];
                                    var ns = inScopeNs[i];
                                    if (attrPrefix.Equals(prefix)) {
                                        if (attrNs == ns)
                                            attr.Remove();
                                        attr = null;
                                        break;
                                    }
                                }
                            }
                            if (attr != null) {
                                if (attributes != null) {
                                    var max = attributes.Count - 1;
                                    for (int i = 0; i <= max; i++) {
                                        var attribute = attributes[i];
                                        var attributeLocalName = attribute.Name.LocalName;
                                        var attributeNs = attribute.Annotation<XNamespace>();
                                        if (attributeNs != null) {
                                            if (attrPrefix.Equals(attributeLocalName)) {
                                                if (attrNs == attributeNs)
                                                    attr.Remove();
                                                attr = null;
                                                break;
                                            }
                                        }
                                    }
                                }
                                if (attr != null) {
                                    attr.Remove();
                                    attributes.Add(attr);
                                }
                            }
                        }
                    }
                    attr = nextAttr;
                }
            }
            return e;
        }

        [DebuggerNonUserCode(), EditorBrowsable(EditorBrowsableState.Never)]
        sealed class RemoveNamespaceAttributesClosure
        {

            private readonly string[] m_inScopePrefixes;
            private readonly XNamespace[] m_inScopeNs;
            private readonly List<XAttribute> m_attributes;
            [EditorBrowsable(EditorBrowsableState.Never)]
            internal RemoveNamespaceAttributesClosure(string[] inScopePrefixes, XNamespace[] inScopeNs, List<XAttribute> attributes)
            {
                m_inScopePrefixes = inScopePrefixes;
                m_inScopeNs = inScopeNs;
                m_attributes = attributes;
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            internal XElement ProcessXElement(XElement elem)
            {
                return InternalXmlHelper.RemoveNamespaceAttributes(m_inScopePrefixes, m_inScopeNs, m_attributes, elem);
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            internal object ProcessObject(object obj)
            {
                XElement elem = obj as XElement;
                if (elem != null)
                    return InternalXmlHelper.RemoveNamespaceAttributes(m_inScopePrefixes, m_inScopeNs, m_attributes, elem);
                return obj;
            }
        }
    }

}
