/*
 * Supports XML literal code: the get_ and set_ helpers read or write the value or an attribute of
 * the first element in a sequence, and CreateNamespaceAttribute builds xmlns attributes tagged
 * with an XNamespace annotation. RemoveNamespaceAttributes uses that annotation to find such
 * declarations on an element and either drops them when an in-scope prefix or an already collected
 * one binds the same namespace, or moves them into the shared attributes list.
 * RemoveNamespaceAttributesClosure holds the three lookup arguments so one element or object can
 * be processed through a single-argument method.
 */
namespace BTSData.My;

using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Linq;

[EditorBrowsable(EditorBrowsableState.Never)]
[DebuggerNonUserCode]
internal sealed partial class InternalXmlHelper
{
    /// <summary>
    /// Private, so no instance can be created outside the class and the static helpers are used
    /// directly.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    private InternalXmlHelper()
    {
    }

    /// <summary>
    /// Returns the first element's Value and ignores the rest; an empty sequence gives null.
    /// </summary>
    public static string get_Value(IEnumerable<XElement> source)
    {
        foreach (var e in source)
        {
            return e.Value;
        }
        return null;
    }

    /// <summary>
    /// Writes only the first element; an empty sequence is left unchanged with no error.
    /// </summary>
    public static void set_Value(IEnumerable<XElement> source, string value)
    {
        foreach (var e in source)
        {
            e.Value = value;
            break;
        }
    }

    /// <summary>
    /// The string cast on XAttribute yields null when the first element lacks the attribute, and an
    /// empty sequence also gives null.
    /// </summary>
    public static string get_AttributeValue(IEnumerable<XElement> source, XName name)
    {
        foreach (var e in source)
        {
            return (string)e.Attribute(name);
        }
        return null;
    }

    /// <summary>
    /// Sets the attribute on the first element only; a null value removes the attribute.
    /// </summary>
    public static void set_AttributeValue(IEnumerable<XElement> source, XName name, string value)
    {
        foreach (var e in source)
        {
            e.SetAttributeValue(name, value);
            break;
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

    /// <summary>
    /// A null value gives no attribute rather than an empty one, so an optional value drops out of
    /// the output.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static XAttribute CreateAttribute(XName name, object value) => value is not null ? new XAttribute(name, value) : null;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static XAttribute CreateNamespaceAttribute(XName name, XNamespace ns)
    {
        // The annotation is what RemoveNamespaceAttributes looks for; xmlns attributes built
        // without it are never removed or moved.
        var attr = new XAttribute(name, ns.NamespaceName);
        attr.AddAnnotation(ns);
        return attr;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static object RemoveNamespaceAttributes(string[] inScopePrefixes, XNamespace[] inScopeNs, List<XAttribute> attributes, object obj)
    {
        // Elements and other enumerables are handed to the matching overload; any other value
        // comes back as it is, and null gives null.
        if (obj is not null)
        {
            var elem = obj as XElement;
            if (elem is not null)
                return RemoveNamespaceAttributes(inScopePrefixes, inScopeNs, attributes, elem);

            if (obj is IEnumerable objects)
                return RemoveNamespaceAttributes(inScopePrefixes, inScopeNs, attributes, objects);

            return obj;
        }

        return null;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static XElement RemoveNamespaceAttributes(string[] inScopePrefixes, XNamespace[] inScopeNs, List<XAttribute> attributes, XElement e)
    {
        if (e is not null)
        {
            var attr = e.FirstAttribute;
            while (attr is not null)
            {
                // NextAttribute is read before any Remove, because a removed attribute is detached
                // and no longer leads to the rest of this element's attributes.
                var nextAttr = attr.NextAttribute;
                if (attr.IsNamespaceDeclaration)
                {
                    var ns = attr.Annotation<XNamespace>();
                    var localName = attr.Name.LocalName;

                    // is the attribute declaring a namespace, and with an annotation?
                    if (ns is not null)
                    {
                        // check whether the namespace can be declared in a parent
                        // and is bound to the same namespace
                        if (inScopePrefixes is not null && inScopeNs is not null)
                        {
                            // inScopePrefixes and inScopeNs are parallel arrays indexed together,
                            // so inScopeNs must be at least as long. Example: prefixes ["p"] with
                            // namespaces [urn:a] remove xmlns:p="urn:a" but keep xmlns:p="urn:b".
                            var last = checked(inScopePrefixes.Length - 1);
                            var i = 0;
                            while (i <= last)
                            {
                                var inScopePrefix = inScopePrefixes[i];
                                var inScopeNamespace = inScopeNs[i];
                                // A prefix match ends the search either way; setting attr to null
                                // also skips the outer check below, so a rebound prefix stays on
                                // the element.
                                if (localName.Equals(inScopePrefix))
                                {
                                    // bind to the same namespace? Then remove
                                    if (ns == inScopeNamespace)
                                        attr.Remove();

                                    // -> leave inner loop
                                    attr = null;
                                    break;
                                }
                                else
                                {
                                    i = checked(i + 1);
                                }
                            }
                        }

                        // check whether the namespace can be declared in an outer xml file
                        // and is bound to the same namespace
                        if (attr is not null)
                        {
                            if (attributes is not null)
                            {
                                var last = checked(attributes.Count - 1);
                                var i = 0;
                                while (i <= last)
                                {
                                    var declaredAttr = attributes[i];
                                    var declaredAttrName = declaredAttr.Name.LocalName;
                                    // Only collected attributes carrying an annotation count, so
                                    // plain entries in the list never cause a removal.
                                    var declaredAttrNS = declaredAttr.Annotation<XNamespace>();
                                    if (declaredAttrNS is not null)
                                    {
                                        if (localName.Equals(declaredAttrName))
                                        {
                                            // bound to the same namespace? remove
                                            if (ns == declaredAttrNS)
                                                attr.Remove();

                                            // -> leave inner loop
                                            attr = null;
                                            break;
                                        }
                                    }

                                    i = checked(i + 1);
                                }
                            }

                            // Reached when the prefix is neither in scope nor already collected;
                            // e.g. xmlns:q="urn:c" moves into the list, and a later element with
                            // the same declaration then has it removed.
                            if (attr is not null)
                            {
                                // remember current namespace definition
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

    /// <summary>
    /// Captures the three arguments once so ProcessXElement and ProcessObject fit a
    /// single-parameter delegate.
    /// </summary>
    [DebuggerNonUserCode]
    [EditorBrowsable(EditorBrowsableState.Never)]
    private sealed class RemoveNamespaceAttributesClosure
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
            // Unlike the static object overload, non-element values, sequences included, are
            // returned unchanged.
            var elem = obj as XElement;
            if (elem is not null)
                return InternalXmlHelper.RemoveNamespaceAttributes(m_inScopePrefixes, m_inScopeNs, m_attributes, elem);

            return obj;
        }
    }
}
