/*
 * Maps the native job settings XML onto plain classes for XmlSerializer: SettingsForNativeJob is
 * the root, holding the native job list, the native error list and the platform job list, each its
 * own nested element type. Load reads the whole file in one pass and returns the filled tree, and
 * the other classes only carry data. Every type is declared in the urn:schemas-sc-jp:mfp:osa-1-1
 * namespace.
 */
using System.Xml;
using System.Xml.Serialization;

namespace OsaSimulator.UI
{
    /// <summary>
    /// Defines the AllowdJobDetails of NativeJobTypes.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    [System.SerializableAttribute()]
    public class AllowedJobDetails
    {
        /// <summary>
        /// Each string field takes the text of a child element of the same name; an absent element
        /// leaves the field null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("JobType")]
        public string jobType;

        [System.Xml.Serialization.XmlElementAttribute("JobMode")]
        public string jobMode;

        [System.Xml.Serialization.XmlElementAttribute("JobName")]
        public string jobName;
    }

    /// <summary>
    /// Defines the NativeJobTypes.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    [System.SerializableAttribute()]
    public class NativeJobTypes
    {
        /// <summary>
        /// Without a wrapper element, every AllowedJobDetails element sitting directly inside
        /// NativeJobTypes becomes one array entry.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("AllowedJobDetails")]
        public AllowedJobDetails[] AllowedJobs;
    }

    /// <summary>
    /// Defines the NativeJobErrors. 
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    [System.SerializableAttribute()]
    public class NativeJobErrors
    {
        /// <summary>
        /// XmlArray with XmlArrayItem expects a wrapper holding one item per value, for example an
        /// AllowedErrors element containing several allowed elements, each giving one string.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute("AllowedErrors")]
        [System.Xml.Serialization.XmlArrayItemAttribute("allowed")]
        public string[] allowedErrorValue;
    }

    /// <summary>
    /// Defines the Allowed Job errors and ColorMode.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    [System.SerializableAttribute()]
    public class AllowedJob
    {
        [System.Xml.Serialization.XmlArrayAttribute("ErrorDetails")]
        [System.Xml.Serialization.XmlArrayItemAttribute("allowed")]
        public string[] allowedErrorValue;

        /// <summary>
        /// Same shape as ErrorDetails: a ColorMode wrapper whose allowed children give the
        /// permitted colour values for this job.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute("ColorMode")]
        [System.Xml.Serialization.XmlArrayItemAttribute("allowed")]
        public string[] allowedColorValue;

        /// <summary>
        /// Read from the job attribute on the AllowedJob element itself rather than from a child
        /// element.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("job")]
        public string job;
    }


    /// <summary>
    /// Defiens the OsaJobTypes.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    [System.SerializableAttribute()]
    public class OsaJobTypes
    {
       /// <summary>
       /// Every AllowedJob element directly under OsaJobTypes becomes one entry.
       /// </summary>
       [System.Xml.Serialization.XmlElementAttribute("AllowedJob")]
       public AllowedJob[] allowedJobs;
    }


    /// <summary>
    /// Defines the entire file which is the root element of the XML file.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:schemas-sc-jp:mfp:osa-1-1")]
    [System.SerializableAttribute()]
    public class SettingsForNativeJob
    {
        /// <summary>
        /// Deserializes the native job settings xml file.
        /// </summary>
        /// <param name="filePath">The path of the xml file.</param>
        /// <returns>The deserialized settings.</returns>
        public static SettingsForNativeJob Load(string filePath)
        {
            SettingsForNativeJob settingsForNativeJob = null;
            // Building the serializer for the root type also maps every nested class it
            // references.
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(SettingsForNativeJob));
            // The using block closes the file even when Deserialize throws, so a missing file or
            // malformed XML reaches the caller as an exception rather than a null result.
            using (System.IO.TextReader textReader = new System.IO.StreamReader(filePath))
            {
                settingsForNativeJob = (SettingsForNativeJob)xmlSerializer.Deserialize(textReader);
            }

            return settingsForNativeJob;
        }

        /// <summary>
        /// If this child element is missing from the file, the field stays null; the same holds for
        /// the two fields below.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("NativeJobTypes")]
        public NativeJobTypes nativeJobs;
        
        [System.Xml.Serialization.XmlElementAttribute("NativeJobErrors")]
        public NativeJobErrors nativeJobErrors;

        [System.Xml.Serialization.XmlElementAttribute("OsaJobTypes")]
        public OsaJobTypes osaJobs;
    }
}
