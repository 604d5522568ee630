/*
 * Checks the state Device.Startup leaves behind in the static Device members, using the shipped
 * data the collection fixture loaded. It covers the loaded configs and counters, the device's own
 * address, job creation and lookup through the job manager, and the remoting port accepting a TCP
 * connection. It also checks that Utils.GetNewIDString gives distinct ids, that UpdateCounter adds
 * to a known counter and saves counters.xml, and that every model in SimulatorDevices.xml passes
 * exactly one OSA generation check. A test that swaps Device.SimulatorConfig restores it in
 * finally.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Xml;
using System.Xml.Serialization;
using OSARemotableTypes;
using OsaSimulator.Core;
using OsaSimulator.Utility;
using Xunit;

namespace Tests.OsaSimulator
{
    /// <summary>
    /// Device.Startup from the shipped data behind a fresh AppDir (the fixture runs it).
    /// </summary>
    [Collection("Simulator")]
    public class DeviceStartupTests
    {
        private readonly SimulatorFixture _fixture;

        public DeviceStartupTests(SimulatorFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void StartupLoadsTheConfigsJoinsTheManagersAndOpensTheRemotingPort()
        {
            // The model's Device.config and counters.xml, with this host's address in the device info.
            Assert.False(string.IsNullOrEmpty(Device.SimulatorConfig.DeviceName));
            Assert.NotNull(Device.UserConfig);
            Assert.Equal(Device.IPAddress, Device.DeviceInfo.network_address);
            Assert.NotEmpty(Device.Counters);

            // Creating a job goes through the config's limits, the event and the timeout manager.
            Job job = Device.JobManager.CreateJob(E_MFP_JOB_TYPE.COPY);
            // The indexer by uid must return the very instance CreateJob made. Remove then drops
            // it so that later tests see no leftover job.
            Assert.Same(job, Device.JobManager[job.Uid]);
            Device.JobManager.Remove(job);

            // The port saved in Simulator.config is the one the remoting channel listens on.
            Assert.Equal(Device.SimulatorConfig.RemotingPort, SimulatorConfig.Load().RemotingPort);
            using (TcpClient client = new TcpClient())
            {
                // Connect throws SocketException if nothing listens on the port, which fails the
                // test here.
                client.Connect("127.0.0.1", Device.SimulatorConfig.RemotingPort);
                Assert.True(client.Connected);
            }
        }

        [Fact]
        public void IdsMadeOneAfterAnotherAreDistinct()
        {
            // Job and UI-session ids key the job manager and the event subscriptions.
            string[] ids = Enumerable.Range(0, 10000).Select(i => Utils.GetNewIDString("JB")).ToArray();

            // The 10000 ids are made in a tight loop; the distinct count equals the length only if
            // no two ids match.
            Assert.Equal(ids.Length, ids.Distinct().Count());
        }

        [Fact]
        public void UpdateCounterAddsToTheModelsCounterAndSavesCountersXml()
        {
            COUNTER_TYPE counter = Device.Counters[0];
            // Counter values are strings, parsed with the invariant culture. For example, a stored
            // "120" should read "123" after the update below.
            long before = long.Parse(counter.Value, CultureInfo.InvariantCulture);

            Device.UpdateCounter(counter.sysname, 3);
            Device.UpdateCounter("NO_SUCH_COUNTER", 5);

            string expected = (before + 3).ToString(CultureInfo.InvariantCulture);
            Assert.Equal(expected, counter.Value);
            COUNTER_TYPE[] saved;
            // The file is read back from DataDir to prove the change was written to disk, not just
            // kept in memory.
            using (TextReader reader = new StreamReader(Utils.DataDir + @"\counters.xml"))
            {
                saved = (COUNTER_TYPE[])new XmlSerializer(typeof(COUNTER_TYPE[])).Deserialize(reader);
            }
            Assert.Equal(expected, Array.Find(saved, c => c.sysname == counter.sysname).Value);
            Assert.Null(Array.Find(saved, c => c.sysname == "NO_SUCH_COUNTER"));
        }

        [Fact]
        public void EveryShippedModelIsOfExactlyOneOsaGeneration()
        {
            XmlDocument models = new XmlDocument();
            models.Load(Utils.AppDir + @"\data\SimulatorDevices.xml");
            SimulatorConfig running = Device.SimulatorConfig;
            try
            {
                foreach (XmlNode name in models.SelectNodes("//DeviceName"))
                {
                    // Entries with an empty DeviceName are skipped.
                    if (name.InnerText.Length == 0)
                    {
                        continue;
                    }
                    // A fresh config per model means the generation checks see only this
                    // DeviceName; the running config is put back in finally.
                    Device.SimulatorConfig = new SimulatorConfig();
                    Device.SimulatorConfig.DeviceName = name.InnerText;
                    bool[] generations = { Device.OSA20Model(), Device.OSA30Model(), Device.OSA32Model(), Device.OSA35Model(), Device.OSA40Model() };
                    // Exactly one of the five checks must be true; the model's name is the failure
                    // message.
                    Assert.True(Array.FindAll(generations, g => g).Length == 1, name.InnerText);
                }
            }
            finally
            {
                Device.SimulatorConfig = running;
            }
        }
    }
}
