/*
 * Calls the simulator's eOSA JSON interface through a remoting proxy on the configured port and
 * compares the exact JSON replies. The job tests start scan and copy jobs with eOsaExecuteJob and
 * poll eOsaGetJobStatus until FINISHED. The scan test uses OsaApplicationTests.AppServer on
 * loopback to receive the delivered file and the event posts. The document filing tests create,
 * list, rename, move and delete folders and files, checking the password rules. They copy the
 * model's shipped file.xml back over the user profile's copy, because their calls change the
 * seeded store. Device state is shared across the collection, so the tests wait for earlier eOSA
 * jobs to close and undo the subscriptions and jobs they start.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using OSARemotableTypes;
using OsaSimulator.Core;
using OsaSimulator.UI;
using OsaSimulator.WS;
using OsaSimulator.Utility;
using Xunit;

namespace Tests.OsaSimulator
{
    /// <summary>
    /// Calls the eOSA JSON interface as the NFBrowser panel's extended applications do: over
    /// remoting, on the SimulatorWSInterop URI.
    /// </summary>
    [Collection("Simulator")]
    public class EOsaTests
    {
        public EOsaTests(SimulatorFixture fixture)
        {
        }

        private static IEOsaCoreWs Remote()
        {
            string uri = "tcp://localhost:" + Device.SimulatorConfig.RemotingPort + "/SimulatorWSInterop";
            // Activator.GetObject only builds a proxy for the URI; the server is first contacted
            // when a method is called on it.
            return (IEOsaCoreWs)Activator.GetObject(typeof(IEOsaCoreWs), uri);
        }

        /// <summary>
        /// Runs body with the stand-in application server on a free loopback port; body gets its root URL.
        /// </summary>
        private static void WithAppServer(Action<string> body)
        {
            // The using disposes the server after body, even when an assertion inside it throws.
            using (OsaApplicationTests.AppServer server = new OsaApplicationTests.AppServer())
            {
                body(server.Url(""));
            }
        }

        private static string Download(string url)
        {
            try
            {
                return new WebClient().DownloadString(url);
            }
            catch (WebException)
            {
                // Any WebException, from an error status or a failed connection, gives null
                // instead of propagating.
                return null;
            }
        }

        /// <summary>
        /// Polls every 50 ms for up to 30 s. On timeout, state's text, if given, is added to the
        /// failure message.
        /// </summary>
        private static void WaitFor(Func<bool> done, Func<string> state = null)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!done())
            {
                Assert.True(DateTime.Now < end, "timed out" + (state == null ? string.Empty : ": " + state()));
                Thread.Sleep(50);
            }
        }

        private static int Count(string json)
        {
            // Anchored, so the whole reply must be exactly of this form; for example,
            // {"result":true,"count":3} gives 3.
            Match reply = Regex.Match(json, "^\\{\"result\":true,\"count\":(\\d+)\\}$");
            Assert.True(reply.Success, json);
            return int.Parse(reply.Groups[1].Value);
        }

        /// <summary>The XML a reply carries, with the JSON escapes of its quotes undone.</summary>
        private static string Unescaped(string json)
        {
            // Turns each backslash-quote into a plain quote, so that XML fragments in a reply can
            // be matched literally.
            return json.Replace("\\\"", "\"");
        }

        /// <summary>The CNT_SCAN counter in a GetTotalCounters reply.</summary>
        private static int ScanCounter(string json)
        {
            // The XML sits in a JSON string, so its quotes arrive as backslash-quote, which the
            // pattern matches. For example, sys-name=\"CNT_SCAN\">42< gives 42.
            Match counter = Regex.Match(json, "^\\{\"result\":true,\"xmlValue\":\".*sys-name=\\\\\"CNT_SCAN\\\\\">(\\d+)<");
            Assert.True(counter.Success, json);
            return int.Parse(counter.Groups[1].Value);
        }

        /// <summary>Waits until the job that an eOsaExecuteJob reply started has finished; returns its uid.</summary>
        private static string WaitUntilFinished(IEOsaCoreWs eosa, string jobType, string reply)
        {
            // A started job answers {"result":true,"info":"<uid>"}; the uid is then used to poll
            // the status.
            Match started = Regex.Match(reply, "^\\{\"result\":true,\"info\":\"([^\"]+)\"\\}$");
            Assert.True(started.Success, reply);
            string uid = started.Groups[1].Value;
            string status = null;
            WaitFor(() =>
            {
                status = eosa.eOsaGetJobStatus(1, jobType, uid);
                // The wait also ends on any reply without result true, so an error reply fails
                // quickly on the exact comparison below.
                return status.Contains("FINISHED") || !status.Contains("\"result\":true");
            }, () => status);
            // A finished job must report no error code.
            Assert.Equal("{\"result\":true,\"uid\":\"" + uid + "\",\"jobStatus\":\"FINISHED\",\"jobErrCode\":\"none\"}", status);
            return uid;
        }

        [Fact]
        public void ScanJobRunsToFinishedDeliversItsFileAndSendsItsEvents()
        {
            IEOsaCoreWs eosa = Remote();
            WithAppServer(root =>
            {
                // All three events go to the same MFPCoreWS path, and the server's /events page
                // reports what it received.
                string sink = root + "/MFPCoreWS";
                try
                {
                    // The application's page is shown through the panel's page proxy, as when it is started from the menu.
                    Assert.NotNull(Download(HTTPProxy.MapUrl(root + "/app/")));
                    int scans = ScanCounter(eosa.eOsaGetTotalCounters(1));

                    // The settings JSON carries one member a line.
                    string settings = "{\"FileName\":\"eosa-scan\",\n\"ColorMode\":\"MONOCHROME\",\n\"Compression\":\"MMR\",\n"
                        + "\"TransferProtocol\":\"HTTP\",\n\"HttpUrl\":\"" + root + "/files\"}";
                    // The event URLs travel as the second settings string.
                    string events = "{\"startedUrl\":\"" + sink + "\",\n\"completedUrl\":\"" + sink + "\",\n\"filetransferredUrl\":\"" + sink + "\"}";
                    // A scan waits for the job the device is still running.
                    WaitFor(() => Device.JobExecutionEngine.ExecutingJob == null, () => Device.JobExecutionEngine.ExecutingJob.JobId.jobtype + " " + Device.JobExecutionEngine.ExecutingJob.Status);
                    // The settings and events strings are passed as the two elements of the string
                    // array.
                    string reply = eosa.eOsaExecuteJob(1, "SCAN", new string[] { settings, events });

                    string uid = WaitUntilFinished(eosa, "SCAN", reply);

                    // The transfer event is waited for; the started and completed events are then
                    // expected to be already logged.
                    WaitFor(() => Download(root + "/events").Contains("ON_FILE_TRANSFERRED " + uid));
                    Assert.Contains("ON_JOB_STARTED " + uid, Download(root + "/events"));
                    Assert.Contains("ON_JOB_COMPLETED " + uid, Download(root + "/events"));
                    Assert.Contains("eosa-scan.pdf", Download(root + "/files"));
                    Assert.Equal(scans + 1, ScanCounter(eosa.eOsaGetTotalCounters(1)));
                }
                finally
                {
                    // Unsubscribes each event from the sink, so that later jobs do not post to a
                    // server that is already gone.
                    eosa.eOsaSubscribe(1, "ON_JOB_STARTED", sink, false);
                    eosa.eOsaSubscribe(1, "ON_JOB_COMPLETED", sink, false);
                    eosa.eOsaSubscribe(1, "ON_FILE_TRANSFERRED", sink, false);
                }
            });
        }

        [Fact]
        public void CopyJobRunsToFinishedAndTheSimulatorStaysUp()
        {
            IEOsaCoreWs eosa = Remote();
            // When a job ends, the engine closes the latest eOSA job: let the jobs of earlier calls close first.
            WaitFor(() => !Enumerable.Range(0, Device.JobManager.Count).Any(i => Device.JobManager[i]?.IseOSA == true));

            // The Copies value is given as a string within the settings JSON.
            string reply = eosa.eOsaExecuteJob(1, "COPY", new string[] { "{\"ColorMode\":\"AUTO\",\n\"Copies\":\"2\"}" });

            string uid = WaitUntilFinished(eosa, "COPY", reply);
            // The job's results were made once it finished, and it was closed; the simulator still answers.
            WaitFor(() => Device.JobManager[uid] == null);
            Assert.StartsWith("{\"result\":true", eosa.eOsaCapability(1));
        }

        [Fact]
        public void AJobStartedWhileAJobBuildWaitsForItsNextReadRunsToFinished()
        {
            IEOsaCoreWs eosa = Remote();
            WaitFor(() => !Enumerable.Range(0, Device.JobManager.Count).Any(i => Device.JobManager[i]?.IseOSA == true));

            // The reply's info member is the build job's uid, which is looked up to reach the Job
            // itself.
            string reply = eosa.eOsaExecuteJob(1, "COPY", new string[] { "{\"SpecialMode\":\"JOB_BUILD\",\n\"NextScanDialog\":\"true\"}" });
            Job build = Device.JobManager[Regex.Match(reply, "\"info\":\"([^\"]+)\"").Groups[1].Value];
            try
            {
                // The first read ends the build's worker with the job scanned and still flagged executing.
                WaitFor(() => build.Status == E_JOB_STATUS_TYPE.SCANNED);
                // Gives the build's worker time to end after the status turns SCANNED, before the
                // second job starts.
                Thread.Sleep(1000);

                // The second copy must finish even though the build still holds its place.
                WaitUntilFinished(eosa, "COPY", eosa.eOsaExecuteJob(1, "COPY", new string[] { "{\"ColorMode\":\"AUTO\"}" }));
            }
            finally
            {
                // The build's own read never comes: cancel it as a SOAP application's CancelJob does, and close it.
                build.ProcessJobCancel();
                // Clears the executing flag that the first read left set.
                build.Executing = false;
                // The build is closed only if JobManager still holds it.
                if (Device.JobManager[build.JobId] != null)
                {
                    new CloseJobOperation(null, build.JobId, (WSDL_BUILD_NUMBER_TYPE)4).RemoveJob();
                }
            }
        }

        [Fact]
        public void SettableElementsOfEveryJobTypeTheCapabilityListsAreInTheEOsaShape()
        {
            IEOsaCoreWs eosa = Remote();
            // The capability reply lists the job types comma-separated in its job-types property;
            // each one is checked below.
            Match types = Regex.Match(Unescaped(eosa.eOsaCapability(1)), "sys-name=\"job-types\">([^<]+)<");
            Assert.True(types.Success);

            foreach (string type in types.Groups[1].Value.Split(','))
            {
                // Unescaped so that the XML inside the JSON string can be matched with plain
                // quotes.
                string settable = Unescaped(eosa.eOsaGetJobSettableElements(1, type, 0, ""));
                Assert.StartsWith("{\"result\":true,\"xmlData\":\"", settable);
                Assert.Contains("<GetJobSettableElementsResponse xmlns=\"urn:schemas-sc-jp:mfp:osa-1-1\">", settable);
                Assert.Contains("<complex sys-name=\"jobSettings\"", settable);
                // eOSA names its settings in CamelCase, not with the SOAP interface's hyphens.
                Assert.DoesNotMatch("sys-name=\"[^\"]*-", settable);
            }
        }

        [Fact]
        public void VersionAndArgumentErrorsAnswerTheErrorJson()
        {
            IEOsaCoreWs eosa = Remote();

            // Version errors: JSON from the device and job calls, bare text from document filing.
            Assert.Equal("{\"result\":false,\"errCode\":\"InvalidArgs\"}", eosa.eOsaCapability(2));
            // Version 0 is refused as well as 2.
            Assert.Equal("{\"result\":false,\"errCode\":\"InvalidArgs\"}", eosa.eOsaGetTotalCounters(0));
            // The screen call answers AccessDenied, not InvalidArgs, for a bad version.
            Assert.Equal("{\"result\":false,\"errCode\":\"AccessDenied\"}", eosa.eOsaShowAppScreen(2, "http://127.0.0.1/"));
            Assert.Equal("InvalidArgs", eosa.eOsaCountFolders(2, 1, ""));
            Assert.Equal("InvalidArgs", eosa.eOsaValidateVKey(1, "key", 2));

            // Argument errors.
            Assert.Equal("{\"result\":false,\"errCode\":\"Invalid arguments.\"}", eosa.eOsaExecuteJob(1, "NOSUCHJOB", new string[] { "{}" }));
            // A scan without a file name is refused.
            Assert.Equal("{\"result\":false,\"errCode\":\"Invalid arguments.\"}", eosa.eOsaExecuteJob(1, "SCAN", new string[] { "{\"ColorMode\":\"AUTO\"}" }));
            Assert.Equal("{\"result\":false,\"errCode\":\"Invalid arguments.\"}", eosa.eOsaGetJobSettableElements(1, "NOSUCHJOB", 0, ""));
            // An unknown uid gives Resource not found for both status and cancel.
            Assert.Equal("{\"result\":false,\"errCode\":\"Resource not found.\"}", eosa.eOsaGetJobStatus(1, "SCAN", "no-such-job"));
            Assert.Equal("{\"result\":false,\"errCode\":\"Resource not found.\"}", eosa.eOsaCancelJob(1, "SCAN", "no-such-job"));
            Assert.Equal("{\"result\":false,\"errCode\":\"InvalidArgs\"}", eosa.eOsaListFolders(1, 3, "", 1, 10, 1, 2));
            // File id 42 is not in the store.
            Assert.Equal("{\"result\":false,\"errCode\":\"FileNotFound\"}", eosa.eOsaGetFileAttributes(1, 42, ""));
        }

        [Fact]
        public void ADeviceContextWithNestedObjectsIsTakenAndAnswered()
        {
            IEOsaCoreWs eosa = Remote();

            // Runs on a Task so that a parser that never returns fails at the 10 s wait instead of
            // hanging the test run.
            System.Threading.Tasks.Task<string> reply = System.Threading.Tasks.Task.Run(() => eosa.eOsaSetDeviceContext(1, "{\"ctx\":{\"a\":{\"b\":\"1\"}}}"));

            Assert.True(reply.Wait(10000), "the parser did not return");
            Assert.Equal("{\"result\":true}", reply.Result);
        }

        [Fact]
        public void FreeSpaceCountsTheFreeFileSlotsAndADeletedFolderTakesItsFilesAlong()
        {
            IEOsaCoreWs eosa = Remote();
            // Plain is the id of the seeded file that has no password (the next test's Locked has
            // one).
            const int Plain = 1879048192;
            // The seeded store holds two files in the main folder; each folder takes 1000.
            Assert.Equal("{\"result\":true,\"main\":998,\"quick\":1000,\"user\":1000,\"mainArea\":1,\"quickArea\":2,\"userArea\":1}", eosa.eOsaGetFreeSpace(1));

            // The folder is created with an empty password.
            Match id = Regex.Match(eosa.eOsaCreateFolder(1, "eosa-filled", "", "F"), "^\\{\"result\":true,\"folderId\":(\\d+)\\}$");
            Assert.True(id.Success);
            int folderId = int.Parse(id.Groups[1].Value);
            try
            {
                Assert.Equal("{\"result\":true,\"fileId\":" + Plain + "}", eosa.eOsaMoveFile(1, Plain, 2, folderId, ""));
                // Deleting the folder while Plain is inside must delete Plain too, as the
                // FileNotFound below shows.
                Assert.Equal("{\"result\":true,\"folderId\":" + folderId + "}", eosa.eOsaDeleteFolder(1, folderId, ""));
                // Zero marks the folder as gone, so finally does not delete it again.
                folderId = 0;

                Assert.Equal("{\"result\":false,\"errCode\":\"FileNotFound\"}", eosa.eOsaGetFileAttributes(1, Plain, ""));
            }
            finally
            {
                if (folderId != 0)
                {
                    eosa.eOsaDeleteFolder(1, folderId, "");
                }
                // Overwrites the user profile's file.xml with the shipped one, bringing the
                // deleted file back for later tests.
                File.Copy(Utils.AppDir + "\\data\\WS-VGA MX 40 Series\\file.xml", Utils.UserProfileDir + "file.xml", true);
            }
        }

        [Fact]
        public void FolderIsCreatedListedRenamedAndDeletedBehindItsPassword()
        {
            IEOsaCoreWs eosa = Remote();
            // Counts folders with an empty filter before the create, as the baseline.
            int before = Count(eosa.eOsaCountFolders(1, 2, ""));

            // The last argument is the letter later used to filter counts and lists ("E" here, "R"
            // after the rename).
            string created = eosa.eOsaCreateFolder(1, "eosa-folder", "13579", "E");
            Match id = Regex.Match(created, "^\\{\"result\":true,\"folderId\":(\\d+)\\}$");
            Assert.True(id.Success, created);
            int folderId = int.Parse(id.Groups[1].Value);
            try
            {
                // A second folder with the same name is refused, whatever its password.
                Assert.Equal("{\"result\":false,\"errCode\":\"FolderExists\"}", eosa.eOsaCreateFolder(1, "eosa-folder", "", "E"));
                // A password must be 5 to 8 digits.
                Assert.Equal("{\"result\":false,\"errCode\":\"InvalidPassword\"}", eosa.eOsaCreateFolder(1, "other", "abc", "O"));
                Assert.Equal(before + 1, Count(eosa.eOsaCountFolders(1, 2, "")));
                Assert.Equal(1, Count(eosa.eOsaCountFolders(1, 2, "E")));
                Assert.Contains("<property sys-name=\"folderName\">eosa-folder</property>", Unescaped(eosa.eOsaListFolders(1, 2, "E", 1, 10, 1, 2)));

                // Update replies use a success member instead of result; a wrong password is
                // refused.
                Assert.Equal("{\"success\":false,\"errCode\":\"InvalidPassword\"}", eosa.eOsaUpdateFolderAttributes(1, folderId, "97531", null, "renamed", "R"));
                Assert.Equal("{\"success\":true,\"folderId\":" + folderId + "}", eosa.eOsaUpdateFolderAttributes(1, folderId, "13579", null, "renamed", "R"));
                string listed = Unescaped(eosa.eOsaListFolders(1, 2, "R", 1, 10, 1, 2));
                Assert.Contains("<property sys-name=\"folderName\">renamed</property>", listed);
                Assert.Contains("<property sys-name=\"hasPassword\">true</property>", listed);
                // Counting files inside a protected folder also needs its password.
                Assert.Equal("{\"result\":false,\"errCode\":\"InvalidPassword\"}", eosa.eOsaCountFiles(1, 2, folderId, "97531"));
                Assert.Equal(0, Count(eosa.eOsaCountFiles(1, 2, folderId, "13579")));

                Assert.Equal("{\"result\":false,\"errCode\":\"InvalidPassword\"}", eosa.eOsaDeleteFolder(1, folderId, "97531"));
                Assert.Equal("{\"result\":true,\"folderId\":" + folderId + "}", eosa.eOsaDeleteFolder(1, folderId, "13579"));
                // Zero tells finally that the folder no longer needs deleting.
                folderId = 0;
                Assert.Equal(before, Count(eosa.eOsaCountFolders(1, 2, "")));
            }
            finally
            {
                if (folderId != 0)
                {
                    // Deletes the folder with its password only if an assertion failed before the
                    // delete above.
                    eosa.eOsaDeleteFolder(1, folderId, "13579");
                }
            }
        }

        [Fact]
        public void StoredFileIsMovedRenamedAndDeletedBehindItsPassword()
        {
            IEOsaCoreWs eosa = Remote();
            // Main and Quick are folder ids; Plain and Locked are the seeded files without and
            // with a password.
            const int Main = 100000, Quick = 200000, Plain = 1879048192, Locked = 1879048193;
            try
            {
                // The seeded main folder holds two files.
                Assert.Equal(2, Count(eosa.eOsaCountFiles(1, 1, Main, "")));
                Assert.Contains("<property sys-name=\"fileName\">scan_001</property>", Unescaped(eosa.eOsaListFiles(1, 1, Main, "", 1, 10, 2, 2)));
                // Locked refuses a wrong password and answers with its attributes for the right
                // one.
                Assert.Equal("{\"result\":false,\"errCode\":\"InvalidPassword\"}", eosa.eOsaGetFileAttributes(1, Locked, "11111"));
                Assert.Contains("<property sys-name=\"fileName\">scan_002</property>", Unescaped(eosa.eOsaGetFileAttributes(1, Locked, "24680")));

                // Moves Plain into the quick folder, where it becomes the only file.
                Assert.Equal("{\"result\":true,\"fileId\":" + Plain + "}", eosa.eOsaMoveFile(1, Plain, 1, Quick, ""));
                Assert.Equal(1, Count(eosa.eOsaCountFiles(1, 1, Quick, "")));
                // Gives Plain the password 12345, a new name and a public PDF flag; from then on
                // calls on it need that password.
                Assert.Equal("{\"result\":true,\"fileId\":" + Plain + "}", eosa.eOsaUpdateFileAttributes(1, Plain, "", "12345", "renamed", -1, true));
                Assert.Equal("{\"result\":false,\"errCode\":\"InvalidPassword\"}", eosa.eOsaGetThumbnail(1, Plain, "", 1));
                string attributes = Unescaped(eosa.eOsaGetFileAttributes(1, Plain, "12345"));
                Assert.Contains("<property sys-name=\"fileName\">renamed</property>", attributes);
                Assert.Contains("<property sys-name=\"publicPDF\">true</property>", attributes);
                // The thumbnail reply gives a fixed URL on the simulator's document filing path.
                Assert.Equal("{\"result\":true,\"fileId\":" + Plain + ",\"url\":\"http://localhost:10080/mfpdocfiling/thumb/1.png\"}", eosa.eOsaGetThumbnail(1, Plain, "12345", 1));

                Assert.Equal("{\"result\":false,\"errCode\":\"InvalidPassword\"}", eosa.eOsaDeleteFile(1, Plain, ""));
                // The delete reply spells its member fileID, unlike the fileId used by other
                // replies.
                Assert.Equal("{\"result\":true,\"fileID\":" + Plain + "}", eosa.eOsaDeleteFile(1, Plain, "12345"));
                Assert.Equal(0, Count(eosa.eOsaCountFiles(1, 1, Quick, "")));
                // A second delete of the same file answers FileNotFound.
                Assert.Equal("{\"result\":false,\"errCode\":\"FileNotFound\"}", eosa.eOsaDeleteFile(1, Plain, "12345"));
            }
            finally
            {
                // Puts back the shipped file.xml so that the moved and deleted file exists again
                // for other tests.
                File.Copy(Utils.AppDir + "\\data\\WS-VGA MX 40 Series\\file.xml", Utils.UserProfileDir + "file.xml", true);
            }
        }
    }
}
