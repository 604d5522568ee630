/*
 * Gives late-bound access to the MSHTML document object model through reflection. CreateInstance
 * resolves three COM types from their class ids once and stores them in static fields. Every other
 * member calls InvokeMember on those types, so CreateInstance must run first.
 * MSHTML_HTMLDocumentClass creates or wraps a document, writes HTML into it and exposes its root
 * element. mshtml_IHTMLElement wraps each node reached from there, with tag name, inner HTML,
 * child and sibling navigation, attribute reads, a slash-separated path lookup and a bracket
 * filter test.
 */
using System;
using System.Reflection;
using System.Globalization;
using System.Runtime.InteropServices;
using log4net;

namespace OsaSimulator.Utility
{
    /// <summary>
    /// Provides a partial container that allows late-bound use of mshtml.dll.
    /// </summary>
    public class MshtmlContainer
    {
        /// <summary>
        /// These strings are parsed with new Guid in CreateInstance, so they must stay in braced
        /// registry format.
        /// </summary>
        internal const string guid_HTMLDocumentClass = "{25336920-03F9-11CF-8FD0-00AA00686F13}";
        internal const string guid_IHTMLElement = "{3050F1FF-98B5-11CF-BB82-00AA00BDCE0B}";
        internal const string guid_IHTMLDocument2 = "{332C4425-26CB-11D0-B483-00C04FD90119}";

        #region static fields

        /// <summary>
        /// Null until CreateInstance runs; calling any wrapper member before then dereferences
        /// null.
        /// </summary>
        internal static Type typeHTMLDocumentClass = null;
        internal static Type typeIHTMLElement = null;
        internal static Type typeIHTMLDocument2 = null;
        /// <summary>
        /// Set only after all three lookups return, so the types are resolved at most once.
        /// </summary>
        private static bool initialized = false;

        #endregion static fields

        /// <summary>
        /// Resolves the COM types of the native MSHTML.dll from their class ids.
        /// </summary>
        /// <returns></returns>
        public static bool CreateInstance()
        {
            if (log.IsInfoEnabled) log.Info("MshtmlContainer::CreateInstance() Begin ");

            // Repeated calls return true at once without resolving the types again.
            if(initialized)
            {
                if (log.IsInfoEnabled) log.Info("MshtmlContainer::CreateInstance() End ");
                return true;
            }

            typeHTMLDocumentClass = Type.GetTypeFromCLSID(new Guid(guid_HTMLDocumentClass));
            typeIHTMLElement = Type.GetTypeFromCLSID(new Guid(guid_IHTMLElement));
            typeIHTMLDocument2 = Type.GetTypeFromCLSID(new Guid(guid_IHTMLDocument2));

            initialized = true;
            if (log.IsInfoEnabled) log.Info("MshtmlContainer::CreateInstance() End ");
            // Always true when reached; the method has no false return.
            return initialized;
        }
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }

    /// <summary>
    /// Provides a partial container for the MSHTML_HTMLDocumentClass COM object
    /// registered in the native MSHTML.dll file.
    /// </summary>
    public class MSHTML_HTMLDocumentClass
    {
        #region private fields

        /// <summary>
        /// The raw COM document object, passed as the InvokeMember target on every call.
        /// </summary>
        private object htmlDocumentClass;

        #endregion private fields

        /// <summary>
        /// Default constructor initialize the htmlDocumentClass as a new object
        /// </summary>
        /// <remarks>
        /// Uses the type indicated in <see cref="MshtmlContainer.typeHTMLDocumentClass"/> to create
        /// a new instance.
        /// </remarks>
        public MSHTML_HTMLDocumentClass()
        {
            // Creates a new COM document object with no constructor arguments; it needs
            // typeHTMLDocumentClass from CreateInstance.
            htmlDocumentClass = MshtmlContainer.typeHTMLDocumentClass.InvokeMember("HTMLDocumentClass",
                    BindingFlags.CreateInstance, null, null, null, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reference htmlDocumentClass to an on openned object
        /// </summary>
        /// <param name="obj">An object reference to the MSHTML_HTMLDocumentClass COM object.</param>
        public MSHTML_HTMLDocumentClass(object obj)
        {
            // Wraps an existing document object as is, with no type check; a wrong or null object
            // fails only at the first InvokeMember.
            htmlDocumentClass = obj;
        }


        /// <summary>
        /// Writes one or more HTML expressions to a Web document.
        /// </summary>
        /// <param name="bodyString">The string or strings to be written section of the document's HTML code.</param>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="bodyString"/> is null.
        /// </exception>
        public void IHTMLDocument2_write(string bodyString)
        {
            if (log.IsInfoEnabled) log.Info("MshtmlContainer::IHTMLDocument2_write() Begin ");
            // Only null is rejected; empty strings are passed on.
            if (bodyString == null) throw new ArgumentNullException();

            object[] args = new object[] { bodyString };
            // The call is dispatched through the IHTMLDocument2 type against the document object,
            // with the string as the single argument.
            MshtmlContainer.typeIHTMLDocument2.InvokeMember("write",
                    BindingFlags.InvokeMethod, null, htmlDocumentClass, args, CultureInfo.InvariantCulture);
            
            if (log.IsInfoEnabled) log.Info("MshtmlContainer::IHTMLDocument2_write() End ");
        }

        /// <summary>
        /// Retrieves a reference to the document object.
        /// </summary>
        /// <returns>If the document element is not empty, returns a new mshtml_IHTMLElement, otherwise return null.</returns>
        public mshtml_IHTMLElement documentElement
        {
            get
            {
                try
                {
                    // A COMException is logged and yields null, just like a missing root; other
                    // exception types are not caught.
                    object obj = MshtmlContainer.typeHTMLDocumentClass.InvokeMember("documentElement",
                            BindingFlags.GetProperty, null, htmlDocumentClass, null, CultureInfo.InvariantCulture);
                    // A fresh wrapper is created on each read, so two reads return distinct
                    // wrapper objects.
                    if (obj != null)
                        return new mshtml_IHTMLElement(obj);
                }
                catch (COMException e)
                {
                    // 80070008: Not enough storage is available to complete this operation
                    if (log.IsErrorEnabled)
                        log.Error(e.Message, e);
                }
                return null;
            }
        }

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }

    /// <summary>
    /// Provides a partial container mshtml_IHTMLElement
    /// </summary>
    public class mshtml_IHTMLElement
    {
        #region private fields

        /// <summary>
        /// The wrapped COM element. The constructor is internal, so outside code gets wrappers only
        /// from documentElement, firstChild and nextSibling.
        /// </summary>
        private object IHTMLElement;

        #endregion private fields

        /// <summary>
        /// mshtml_IHTMLElement Constructor
        /// </summary>
        /// <param name="originalObject"></param>
        internal mshtml_IHTMLElement(object originalObject)
        {
            IHTMLElement = originalObject;
        }

        /// <summary>
        /// Sets or retrieves the name of the element.
        /// </summary>
        /// <returns>
        /// If the tag name object is not null, returns the element tag name, otherwise
        /// returns null.
        /// </returns>
        /// <remarks>Used in <see cref="mshtml_IHTMLElement.IsApplicable"/></remarks>
        public string tagName
        {
            get
            {
                try
                {
                    // Each read is a new COM call and nothing is cached, so SelectSingleNode's
                    // repeated reads of child.tagName query the object each time.
                    object obj = MshtmlContainer.typeIHTMLElement.InvokeMember("tagName",
                            BindingFlags.GetProperty, null, IHTMLElement, null, CultureInfo.InvariantCulture);
                    if (obj != null)
                        return obj.ToString();
                }
                catch (COMException e)
                {
                    if (log.IsErrorEnabled)
                        log.Error(e.Message, e);
                }
                return null;
            }
        }

        /// <summary>
        ///  Sets or retrieves the markup and text of all children of the element.
        /// </summary>
        /// <returns>If the innerHTML is not empty, returns the innerHTML, otherwise returns null.</returns>
        public string innerHTML
        {
            get
            {
                try
                {
                    // Follows the same pattern as tagName: null for a missing value or a
                    // COMException.
                    object obj = MshtmlContainer.typeIHTMLElement.InvokeMember("innerHTML",
                            BindingFlags.GetProperty, null, IHTMLElement, null, CultureInfo.InvariantCulture);
                    if (obj != null)
                        return obj.ToString();
                }
                catch (COMException e)
                {
                    if (log.IsErrorEnabled)
                        log.Error(e.Message, e);
                }
                return null;
            }
        }

        /// <summary>
        /// Retrieves a reference to the first child object of an object.
        /// </summary>
        /// <returns>If the child object is not empty, returns a new mshtml_IHTMLElement, otherwise return null.</returns>
        public mshtml_IHTMLElement firstChild
        {
            get
            {
                try
                {
                    // Returns null for a node without children, which ends the walk in
                    // SelectSingleNode.
                    object obj = MshtmlContainer.typeIHTMLElement.InvokeMember("firstChild",
                            BindingFlags.GetProperty, null, IHTMLElement, null, CultureInfo.InvariantCulture);
                    if (obj != null)
                        return new mshtml_IHTMLElement(obj);
                }
                catch (COMException e)
                {
                    if (log.IsErrorEnabled)
                        log.Error(e.Message, e);
                }
                return null;
            }
        }

        /// <summary>
        /// Retrieves a reference to the next sibling of an object.
        /// </summary>
        /// <returns>If the sibling object is not empty, returns a new mshtml_IHTMLElement, otherwise return null.</returns>
        public mshtml_IHTMLElement nextSibling
        {
            get
            {
                try
                {
                    // Null after the last sibling; this is what ends the do-while in
                    // SelectSingleNode.
                    object obj = MshtmlContainer.typeIHTMLElement.InvokeMember("nextSibling",
                            BindingFlags.GetProperty, null, IHTMLElement, null, CultureInfo.InvariantCulture);
                    if (obj != null)
                        return new mshtml_IHTMLElement(obj);
                }
                catch (COMException e)
                {
                    if (log.IsErrorEnabled)
                        log.Error(e.Message, e);
                }
                return null;
            }
        }

        /// <summary>
        /// Retrieves the value of the specified attribute.
        /// </summary>
        /// <param name="attributeName">The name of the attribute to retrieve.</param>
        /// <param name="flags">The first letter is not case-sensitive.</param>
        /// <returns>If the specified attribute is not empty, returns the attribute, otherwise returns an empty string.</returns>
        /// <remarks>Used in <see cref="mshtml_IHTMLElement.IsApplicable"/></remarks>
        public string getAttribute(string attributeName, int flags)
        {
            if (log.IsInfoEnabled) log.Info("mshtml_IHTMLElement::getAttribute() Begin");
            try
            {
                // flags is passed to the COM method unchanged; IsApplicable passes 0.
                object[] args = new object[] { attributeName, flags };
                object obj = MshtmlContainer.typeIHTMLElement.InvokeMember("getAttribute",
                        BindingFlags.InvokeMethod, null, IHTMLElement, args, CultureInfo.InvariantCulture);
                if (obj != null)
                {
                    if (log.IsInfoEnabled) log.Info("mshtml_IHTMLElement::getAttribute() End");
                    return obj.ToString();
                }
            }
            catch (COMException e)
            {
                if (log.IsErrorEnabled)
                    log.Error(e.Message, e);
            }
            if (log.IsInfoEnabled) log.Info("mshtml_IHTMLElement::getAttribute() End");
            // Unlike the property getters, a missing attribute or a COM error yields an empty
            // string, not null.
            return string.Empty;
        }

        /// <summary>
        ///  Retrieves the first node that matches the specified pattern.
        /// </summary>
        /// <param name="path">The pattern for querying, a plain path of tag names separated by slashes.</param>
        /// <returns>
        /// If the trimmed <paramref name="path"/> is not empty and does not contain a colon,
        /// quote or opening bracket, returns the first element reached by following the tag
        /// names from child to child; otherwise returns null.
        /// </returns>
        public mshtml_IHTMLElement SelectSingleNode(string path)
        {
            if (log.IsInfoEnabled) log.Info("mshtml_IHTMLElement::SelectSingleNode() Begin");
            if (path == null) throw new ArgumentNullException();

            // Outer spaces, quotes and slashes are removed, so " /html/body/ " becomes
            // "html/body".
            string strPath = path.Trim(new char[] { ' ', '\'', '"', '/', '\\' });
            if (string.IsNullOrEmpty(strPath))
            {
                if (log.IsInfoEnabled) log.Info("mshtml_IHTMLElement::SelectSingleNode() End");
                return null;
            }

            // Colons, inner quotes and brackets are rejected, so namespace prefixes, axes and
            // predicates give null rather than a partial match.
            if (0 <= strPath.IndexOfAny(new char[] { ':', '\'', '"', '[' }))
            {
                if (log.IsInfoEnabled) log.Info("mshtml_IHTMLElement::SelectSingleNode() End");
                return null;
            }

            // Both slash kinds separate steps, so "html\body" splits the same way as "html/body".
            string[] tagNames = strPath.Split('/', '\\');
            // The search starts at this element's children, so the first segment names a child,
            // not this element itself.
            mshtml_IHTMLElement iHTMLElement = this;
            
            foreach (string tagName in tagNames)
            {
                if (iHTMLElement == null)
                    break;

                // An empty segment, as in "html//body", or a node with no children ends the walk
                // with null.
                mshtml_IHTMLElement child = iHTMLElement.firstChild;
                if (string.IsNullOrEmpty(tagName) || child == null)
                {
                    iHTMLElement = null;
                    break;
                }

				mshtml_IHTMLElement tmp = null;
                do
                {
					// Nodes with no tag name are skipped. A continue in a do-while jumps to the
					// while test, so the loop still ends when nextSibling is null.
					if(string.IsNullOrEmpty(child.tagName))
					{
						child = child.nextSibling;
						continue;
					}
                    // Tag names compare without case, so "body" matches "BODY"; only the first
                    // matching sibling is taken.
                    if (string.Compare(tagName, child.tagName, true, CultureInfo.InvariantCulture) == 0)
                    {
                        tmp = child;
                        break;
                    }
                    child = child.nextSibling;
                } while (child != null);

                // Null when no sibling matched; the next iteration then breaks at the null check,
                // and null is returned.
                iHTMLElement = tmp;
            }
            if (log.IsInfoEnabled) log.Info("mshtml_IHTMLElement::SelectSingleNode() End");
            return iHTMLElement;
        }

        /// <summary>
        /// Queries whether the XPath is applicable to the current element.
        /// </summary>
        /// <param name="xpath">The query string used to evaluate the XPath object.</param>
        /// <returns>If the tag name preceding the first opening bracket is not equal
        /// to the current tag name, returns false; if the filter attribute matches,
        /// returns true</returns>
        public bool IsApplicable(string xpath)
        {
            if (log.IsInfoEnabled) log.Info("mshtml_IHTMLElement::IsApplicable() Begin");
            if (xpath == null) throw new ArgumentNullException();

            // Splitting on the bracket, at sign, quotes, equals sign and closing bracket turns
            // "input[@type='text']" into "input", "type", "text".
            string[] tokens = xpath.Split(new string[] { "[", "@", "'", "\"", "=", "]" }, StringSplitOptions.RemoveEmptyEntries);
            // Needs at least one token: an empty xpath, or one made only of separator characters,
            // throws IndexOutOfRangeException here. A null tagName compares as unequal.
            int i = string.Compare(tokens[0], this.tagName, true, CultureInfo.InvariantCulture);
            // When the leading name differs from this element's tag name, ignoring case, the
            // result is false without looking at attributes; a DIV element given
            // "input[@type='text']" returns false.
            if (i != 0)
            {
                if (log.IsInfoEnabled) log.Info("mshtml_IHTMLElement::IsApplicable() End");
                return false;
            }

            bool boo = false;
            // Without a bracket the result stays false. With one, tokens[1] is the attribute name,
            // so "div[]" throws IndexOutOfRangeException.
            if (0 <= xpath.IndexOf("["))
            {
                string attributeName = tokens[1];
                string attributeValue = string.Empty;
                if (tokens.Length > 2)
                {
                    attributeValue = tokens[2];
                }
                // An empty result from getAttribute means the attribute is absent, which leaves
                // the result false.
                string tmp = getAttribute(attributeName, 0);
                if (!string.IsNullOrEmpty(tmp))
                {
                    string s = tmp;
                    // With no value given, as in "a[@href]", any non-empty attribute matches.
                    // Otherwise the value must equal the attribute ignoring case, so "text"
                    // matches "TEXT".
                    if (!string.IsNullOrEmpty(attributeValue))
                    {
                        if (string.Compare(attributeValue, s, true, CultureInfo.InvariantCulture) == 0)
                        {
                            boo = true;
                        }
                    }
                    else
                    {
                        boo = true;
                    }
                }
            }
            if (log.IsInfoEnabled) log.Info("mshtml_IHTMLElement::IsApplicable() End");
            return boo;
        }
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }

    /// <summary>
    /// Provides convenient container for class members
    /// </summary>
    public class Pair
    {
        #region private member datum
        private object _a;
        private object _b;
        #endregion private member datum

        /// <summary>
        /// Pair Constructor
        /// </summary>
        /// <param name="a">object</param>
        /// <param name="b">object</param>
        public Pair(object a, object b)
        {
            // Both values are stored as given, null included; with no setters, a Pair never
            // changes after construction.
            _a = a;
            _b = b;
        }

        /// <summary>
        /// Get the object a
        /// </summary>
        public object A
        {
            get { return _a; }
        }

        /// <summary>
        /// Get the object b
        /// </summary>
        public object B
        {
            get { return _b; }
        }
    }

}
