/*
 * Sets, checks and converts values in nested settings and capability documents addressed by
 * slash-separated paths, and also loads an XML file as text and splits a brace-delimited text into
 * a string dictionary. The path methods split the path into a linked list and consume its first
 * name at each level. They start below the document's first complex and match child properties and
 * complexes by case-insensitive name. Validation walks the description tree the same way, then
 * checks the value against the matched property's type and constraints. Conversion copies names
 * and values into a settings tree of the same shape.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;

namespace OsaSimulator.Utility {

    using OSARemotableTypes;

    internal class UtilityFunctions {
        /// <summary>
        /// Sets the property at a slash-separated path. For example, "scan/resolution" descends
        /// into the child complex "scan" of the document's first complex, then sets the property
        /// "resolution" inside it. The first name is matched against the children of complex[0],
        /// not complex[0] itself.
        /// </summary>
        public static void SET_SetPropertyValue(
            ref XML_DOC_SET_TYPE doc,
            String path,
            String val) {
            LinkedList<String> nameList = new LinkedList<String>();
            String[] names = path.Split(new Char[] {'/'});
            foreach (String name in names) {
                nameList.AddLast(name);
            }
            SET_SetPropertyValue(ref doc.complex[0], nameList, val);
        }
        /// <summary>
        /// Takes the first name off the shared list and compares it with every property and child
        /// complex of this node. A matching property receives the value, and a matching complex is
        /// descended with the remaining names. The loops do not stop at a match, so each same-named
        /// property at this level is set.
        /// </summary>
        private static void SET_SetPropertyValue(
            ref COMPLEX_SET_TYPE complex,
            LinkedList<String> nameList,
            String val) {
            String name = nameList.First.Value;
            nameList.RemoveFirst();
            PROPERTY_SET_TYPE[] properties = complex.property;
            if (properties != null) {
                for (int j = 0; j < properties.Length; j++) {
                    // Passing true ignores case, so "Resolution" matches "resolution".
                    if (String.Compare(
                        properties[j].sysname,
                        name,
                        true) == 0) {
                        SET_SetPropertyValue(ref properties[j], val);
                    }
                }
            }
            COMPLEX_SET_TYPE[] complexes = complex.complex;
            if (complexes != null) {
                for (int j = 0; j < complexes.Length; j++) {
                    if (String.Compare(
                                    complexes[j].sysname,
                                    name,
                                    true) == 0) {
                        SET_SetPropertyValue(ref complexes[j], nameList, val);
                    }
                }
            }
        }
        private static void SET_SetPropertyValue(
            ref PROPERTY_SET_TYPE property,
            String val) {
            property.Value = val;
        }
        /// <summary>
        /// Passing a null value makes the property check succeed as soon as the property is found,
        /// so the result depends only on whether the path resolves.
        /// </summary>
        public static bool DSC_HasProperty(XML_DOC_DSC_TYPE xmlDocDsc, String path) {
            return DSC_IsAllowableValue(xmlDocDsc, path, null);
        }
        public static bool DSC_IsAllowableValue(
            XML_DOC_DSC_TYPE xmlDocDsc,
            String path,
            String val) {
            LinkedList<String> nameList = new LinkedList<String>();
            String[] names = path.Split(new Char[] {'/'});
            foreach (String name in names) {
                nameList.AddLast(name);
            }
            return DSC_IsAllowableValue(xmlDocDsc.complex[0], nameList, val);
        }
        /// <summary>
        /// Properties are tried before child complexes, and the first match ends the search.
        /// Running out of names before reaching a property returns false, so a path that stops at a
        /// complex, such as "scan", is not a property.
        /// </summary>
        private static bool DSC_IsAllowableValue(
            COMPLEX_DSC_TYPE complex,
            LinkedList<String> nameList,
            String val) {
            if (nameList.First == null) {
                return false;
            }
            String name = nameList.First.Value;
            nameList.RemoveFirst();
            PROPERTY_DSC_TYPE[] properties = complex.property;
            if (properties != null) {
                foreach (PROPERTY_DSC_TYPE property in properties) {
                    if (String.Compare(property.sysname, name, true) == 0) {
                        return DSC_IsAllowableValue(property, val);
                    }
                }
            }
            COMPLEX_DSC_TYPE[] complexes = complex.complex;
            if (complexes != null) {
                foreach (COMPLEX_DSC_TYPE node in complexes) {
                    if (String.Compare(node.sysname, name, true) == 0) {
                        return DSC_IsAllowableValue(node, nameList, val);
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Integer and string checks use appInfo and enum checks use allowedValueList without null
        /// checks, so a description lacking them throws. An integer value that is not a number
        /// returns false.
        /// </summary>
        private static bool DSC_IsAllowableValue(PROPERTY_DSC_TYPE prop, String value) {
            // A null value asks only whether the property exists, as DSC_HasProperty does.
            if (value == null) {
                return true;
            }
            ELEMENT_VALUE_TYPE_TYPE type = prop.isType;
            // Only the exact lowercase words pass; "True" or "1" returns false.
            if (type == ELEMENT_VALUE_TYPE_TYPE.@bool) {
                return value == "true" || value == "false";
            } else if (type == ELEMENT_VALUE_TYPE_TYPE.integer) {
                int val;
                if (!Int32.TryParse(value, out val)) {
                    return false;
                }
                // Limits are inclusive, and constraints with other names are ignored. With
                // minValue 1 and maxValue 99, "0" and "100" fail while "1" and "99" pass.
                foreach (ELEMENT_CONSTRAINT_TYPE constraint in prop.appInfo) {
                    if (constraint.name ==
                        ELEMENT_CONSTRAINT_ATTR_TYPE.minValue &&
                        val < Int32.Parse(constraint.Value)) {
                        return false;
                    }
                    if (constraint.name ==
                        ELEMENT_CONSTRAINT_ATTR_TYPE.maxValue &&
                        val > Int32.Parse(constraint.Value)) {
                        return false;
                    }
                }
                return true;
            } else if (type == ELEMENT_VALUE_TYPE_TYPE.@string) {
                int len = value.Length;
                // Limits apply to the character count and are inclusive. With minLength 1 and
                // maxLength 8, "" and "abcdefghi" fail but "abcdefgh" passes.
                foreach (ELEMENT_CONSTRAINT_TYPE constraint in prop.appInfo) {
                    if (constraint.name ==
                        ELEMENT_CONSTRAINT_ATTR_TYPE.minLength &&
                        len < Int32.Parse(constraint.Value)) {
                        return false;
                    }
                    if (constraint.name ==
                        ELEMENT_CONSTRAINT_ATTR_TYPE.maxLength &&
                        len > Int32.Parse(constraint.Value)) {
                        return false;
                    }
                }
                return true;
            } else if (type == ELEMENT_VALUE_TYPE_TYPE.list) {
                // The value must equal one allowed entry exactly, case included, because ==
                // compares strings ordinally.
                String[] values = prop.allowedValueList;
                foreach (String val in values) {
                    if (value == val) {
                        return true;
                    }
                }
                return false;
            } else {
                // We can't really check this case, so we're going to leave
                // that as true.
                return true;
            }
        }
        /// <summary>
        /// This routine provides simple conversion from an XML device's stuff
        /// capabilities document
        /// to a modifiable settings document. It's quite simple really... we
        /// even ignore the actual values of the properties.
        /// </summary>
        /// <param name="xmlDocDsc">
        /// The device's stuff capabilities document.
        /// </param>
        /// <returns>
        /// The modifiable settings document corresponding to the supplied
        /// device's stuff capabilities document.
        /// </returns>
        public static XML_DOC_SET_TYPE DSC_ConvertToSettable(
            XML_DOC_DSC_TYPE xmlDocDsc) {
            // Only complexes are carried to the top level; top-level properties of the description
            // are dropped. The result has the same number of complexes, in the same order.
            XML_DOC_SET_TYPE xmlDocSet = new XML_DOC_SET_TYPE();
            xmlDocSet.property = null;
            COMPLEX_DSC_TYPE[] tmp = xmlDocDsc.complex;
            COMPLEX_SET_TYPE[] tmpComplex = new COMPLEX_SET_TYPE[tmp.Length];
            for (int i = 0; i < tmp.Length; i++) {
                tmpComplex[i] = DSC_ConvertToSettable(tmp[i]);
            }
            xmlDocSet.complex = tmpComplex;
            return xmlDocSet;
        }
        /// <summary>
        /// This routine provides simple conversion from an XML device's stuff
        /// capabilities complex to a modifiable settings complex. It's quite
        /// simple really... we
        /// even ignore the actual values of the properties.
        /// </summary>
        /// <param name="complexD">
        /// The device's stuff capabilities complex.
        /// </param>
        /// <returns>
        /// The modifiable settings complex corresponding to the supplied
        /// device's stuff capabilities complex.
        /// </returns>
        private static COMPLEX_SET_TYPE DSC_ConvertToSettable(
            COMPLEX_DSC_TYPE complexD){
            // A null property or child array stays null rather than becoming empty, which matches
            // the null checks the path walkers make before looping.
            COMPLEX_SET_TYPE complexS = new COMPLEX_SET_TYPE();
            complexS.sysname = complexD.sysname;
            PROPERTY_DSC_TYPE[] tmp = complexD.property;
            if (tmp == null) {
                complexS.property = null;
            } else {
                PROPERTY_SET_TYPE[] tmpProperty = new PROPERTY_SET_TYPE[tmp.Length];
                for (int i = 0; i < tmp.Length; i++) {
                    tmpProperty[i] = DSC_ConvertToSettable(tmp[i]);
                }
                complexS.property = tmpProperty;
            }
            COMPLEX_DSC_TYPE[] tmpComplexArray = complexD.complex;
            if (tmpComplexArray == null) {
                complexS.complex = null;
            } else {
                COMPLEX_SET_TYPE[] tmpComplex = new COMPLEX_SET_TYPE[tmpComplexArray.Length];
                for (int i = 0; i < tmpComplexArray.Length; i++) {
                    tmpComplex[i] = DSC_ConvertToSettable(tmpComplexArray[i]);
                }
                complexS.complex = tmpComplex;
            }
            return complexS;
        }
        /// <summary>
        /// This routine provides simple conversion from an XML device's stuff
        /// capabilities property to a modifiable settings property. It's
        /// even simpler than converting the enclosing complex... we
        /// even ignore the actual values of the properties.
        /// </summary>
        /// <param name="propertyD">
        /// The device's stuff capabilities property.
        /// </param>
        /// <returns>
        /// The modifiable settings property corresponding to the supplied
        /// device's stuff capabilities property.
        /// </returns>
        private static PROPERTY_SET_TYPE DSC_ConvertToSettable(
            PROPERTY_DSC_TYPE propertyD){
            // The description's value becomes the property's starting Value. Type, constraints and
            // allowed values are not carried over.
            PROPERTY_SET_TYPE propertyS = new PROPERTY_SET_TYPE();
            propertyS.sysname = propertyD.sysname;
            propertyS.Value = propertyD.value;
            return propertyS;
        }
        /// <summary>
        /// Failures of the listed kinds are written to the trace output instead of being thrown.
        /// The document is written out anyway, so such a failure returns the text of a document
        /// with no content.
        /// </summary>
        internal static string GetXmlString(string strFile) {
            XmlDocument doc = new XmlDocument();
            try {
                doc.Load(strFile);
            } catch (XmlException XmlEx) {
                Trace.WriteLine(XmlEx.Message);
            } catch (ArgumentNullException ArgNullEx) {
                Trace.WriteLine(ArgNullEx.Message);
            } catch (ArgumentException ArgumentEx) {
                Trace.WriteLine(ArgumentEx.Message);
            } catch (PathTooLongException PathTooLongEx) {
                Trace.WriteLine(PathTooLongEx.Message);
            } catch (DirectoryNotFoundException DirectoryNotFoundEx) {
                Trace.WriteLine(DirectoryNotFoundEx.Message);
            } catch (FileLoadException FileLoadEx) {
                Trace.WriteLine(FileLoadEx.Message);
            } catch (IOException IOEx) {
                Trace.WriteLine(IOEx.Message);
            } catch (UnauthorizedAccessException UnauthAccessEx) {
                Trace.WriteLine(UnauthAccessEx.Message);
            } catch (NotSupportedException NotSuppportedEx) {
                Trace.WriteLine(NotSuppportedEx.Message);
            } catch (System.Security.SecurityException SecurityEx) {
                Trace.WriteLine(SecurityEx.Message);
            }
            StringWriter stringWriter = new StringWriter(
                System.Globalization.CultureInfo.InvariantCulture);
            XmlTextWriter writer = new XmlTextWriter(stringWriter);
            doc.WriteTo(writer);
            return stringWriter.ToString();
        }

        /// <summary>
        /// Pairs are separated only by a comma followed by a newline. For example, "{\"a\":
        /// 1,\n\"b\": \"x\"}" gives a → "1" and b → "x". The text "null", in any case, returns
        /// null, and a repeated key makes Dictionary.Add throw.
        /// </summary>
        internal static Dictionary<string, string> ParseJsonToDictionary(string json) {

            if (String.Compare(json, "null", true, CultureInfo.InvariantCulture) == 0) {
                return null;
            }

            Dictionary<string, string> dictpair = new Dictionary<string, string>();

            if (json.StartsWith("{")) {
                json = json.Remove(0, 1);
                if (json.EndsWith("}")) {
                    json = json.Substring(0, json.Length - 1);
                }
            }

            json = json.Trim();

            while (json.Length > 0) {
                // The remaining text still begins with the colon, so the value starts with ":",
                // and name plus value later rebuild the whole pair.
                string name = json.Substring(0, json.IndexOf(':'));
                json = json.Substring(name.Length);
                int commasep = json.IndexOf(",\n");
                string value;
                if (commasep > -1) {
                    value = json.Substring(0, commasep);
                    json = json.Substring(value.Length);
                } else {
                    value = json;
                    json = String.Empty;
                }

                // A nested object is cut short at its first inner comma-newline. For each '{' in
                // the value, text up to and including the next '}' is moved from the input onto
                // the value. With "\"o\": {\"x\": 1,\n\"y\": 2}", the value ": {\"x\": 1" gains
                // ",\n\"y\": 2}".
                int indexOpenBraceInvalue = value.IndexOf('{');
                int innerBracesToParse;
                if (indexOpenBraceInvalue > -1) {
                    innerBracesToParse = 1;
                    while (value.IndexOf('{', indexOpenBraceInvalue + 1) > -1) {
                        innerBracesToParse++;
                        indexOpenBraceInvalue = value.IndexOf('{', indexOpenBraceInvalue + 1);
                    }

                    while (innerBracesToParse > 0) {
                        value = value + json.Substring(0, json.IndexOf('}') + 1);
                        json = json.Remove(0, json.IndexOf('}') + 1);
                        innerBracesToParse--;
                    }
                }

                // Drops the separating comma and whitespace so the next pass starts at a name.
                json = json.Trim();
                if (json.StartsWith(",")) {
                    json = json.Remove(0, 1);
                }
                json = json.Trim();

                string namevalue = (name + value).Trim();
                string key = namevalue.Substring(0, namevalue.IndexOf(":")).Trim();
                string vvalue = namevalue.Substring(key.Length + 1).Trim();

                if (key.StartsWith("\"") && key.EndsWith("\"")) {
                    key = key.Substring(1, key.Length - 2);
                }

                // The length check keeps a lone quote character from being read as an empty quoted
                // string.
                if (vvalue.Length > 1 && vvalue.StartsWith("\"") && vvalue.EndsWith("\"")) {
                    dictpair.Add(key, vvalue.Substring(1, vvalue.Length - 2));
                } else if (vvalue.StartsWith("{") && vvalue.EndsWith("}")) {
                    // The nested result is stored as JSON text, so its contents are kept.
                    dictpair.Add(key, new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(ParseJsonToDictionary(vvalue)));
                } else {
                    double val;//Since the double also parses integers...
                    // Numbers are normalised to invariant form. "1.50" becomes "1.5". Parsing uses
                    // the invariant culture.
                    if (Double.TryParse(vvalue, NumberStyles.Float, CultureInfo.InvariantCulture, out val)) {
                        dictpair.Add(key, val.ToString(CultureInfo.InvariantCulture));
                    } else {
                        // Unquoted text that is not a number, such as true or null, is stored as
                        // written.
                        dictpair.Add(key, vvalue);
                    }
                }
            }
            return dictpair;
        }
    } 
}
