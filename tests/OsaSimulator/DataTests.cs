using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using OSARemotableTypes;
using OsaSimulator.Core;
using OsaSimulator.UI;
using Xunit;

namespace Tests.OsaSimulator
{
    /// <summary>
    /// Checks the shipped resources and data files against the code that reads them.
    /// </summary>
    public class DataTests
    {
        private static readonly string Project = Path.Combine(SimulatorFixture.RepoRoot, "004_OsaSimulator");

        /// <summary>
        /// A key missing from its .resx gives a null string, which the fault messages then pass to
        /// string.Format: every key a designer or a Resource.ResourceManager lookup names must be
        /// embedded under the base name that reads it.
        /// </summary>
        [Fact]
        public void EveryResourceKeyTheCodeReadsIsEmbedded()
        {
            List<string> missing = new List<string>();
            foreach (string file in Directory.GetFiles(Path.Combine(Project, "src"), "*.cs", SearchOption.AllDirectories))
            {
                string code = File.ReadAllText(file);
                Match designer = Regex.Match(code, "new global::System.Resources.ResourceManager\\(\"([\\w.]+)\"");
                if (designer.Success)
                {
                    foreach (Match key in Regex.Matches(code, "GetString\\(\"([^\"]+)\""))
                    {
                        Check(designer.Groups[1].Value, key.Groups[1].Value, file, missing);
                    }
                }
                // Resource in namespace OsaSimulator.UI reads HTTPErrorCodes; OsaSimulator.Resource reads OSASoapFault.
                string ns = Regex.Match(code, @"^\s*namespace\s+([\w.]+)", RegexOptions.Multiline).Groups[1].Value;
                foreach (Match m in Regex.Matches(code, "((?:[\\w.]+\\.)?Resource)\\.ResourceManager(?:\\.FormatMessage\\(|\\[)\\s*\"([^\"]+)\""))
                {
                    string type = m.Groups[1].Value;
                    bool ui = type.EndsWith("UI.Resource") || (type == "Resource" && ns == "OsaSimulator.UI");
                    Check(ui ? "OsaSimulator.UI.HTTPErrorCodes" : "OsaSimulator.OSASoapFault", m.Groups[2].Value, file, missing);
                }
            }
            Assert.Empty(missing);
        }

        private static void Check(string baseName, string key, string file, List<string> missing)
        {
            if (new ResourceManager(baseName, typeof(Device).Assembly).GetString(key) == null)
            {
                missing.Add(baseName + ":" + key + " (" + Path.GetFileName(file) + ")");
            }
        }

        /// <summary>
        /// The native job simulator builds a job's default log from the entry named after its job
        /// mode, with a Resource and a Property group: each mode JobSettings.config offers needs one.
        /// </summary>
        [Fact]
        public void EveryNativeJobModeHasItsJobLogItems()
        {
            string data = Path.Combine(Project, "data");
            SettingsForNativeJob settings = SettingsForNativeJob.Load(Path.Combine(data, "WS-VGA MX 40 Series", "JobSettings.config"));
            XML_DOC_DSC_TYPE items;
            using (TextReader reader = new StreamReader(Path.Combine(data, "JobLogItemsforJobResults.xml")))
            {
                items = (XML_DOC_DSC_TYPE)new XmlSerializer(typeof(XML_DOC_DSC_TYPE)).Deserialize(reader);
            }

            Assert.True(settings.nativeJobs.AllowedJobs.Length >= 2 && settings.nativeJobErrors.allowedErrorValue.Length >= 2);
            foreach (AllowedJobDetails job in settings.nativeJobs.AllowedJobs)
            {
                COMPLEX_DSC_TYPE entry = items.complex.FirstOrDefault(c => c.sysname == job.jobMode);
                Assert.True(entry != null, job.jobMode);
                Assert.Contains(entry.complex, c => c.sysname == "Resource");
                Assert.Contains(entry.complex, c => c.sysname == "Property");
            }
        }
    }
}
