using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Threading;
using System.Windows.Forms;
using OsaSimulator;
using OsaSimulator.Core;
using OsaSimulator.UI;
using OsaSimulator.WS;
using Xunit;

namespace Tests.OsaSimulator
{
    /// <summary>
    /// Installs the shipped data into a fresh AppDir, then starts the simulator as Startup.Main
    /// does: Device.Startup on a UI thread whose message loop runs the control panel.
    /// </summary>
    public sealed class SimulatorFixture : IDisposable
    {
        private readonly Thread _uiThread;

        public SimulatorFixture()
        {
            RunInstall();
            SeedUserProfile();
            Exception failure = null;
            ManualResetEvent started = new ManualResetEvent(false);
            _uiThread = new Thread(() =>
            {
                try
                {
                    Device.Startup(false);
                }
                catch (Exception e)
                {
                    failure = e;
                }
                started.Set();
                if (failure == null)
                {
                    Application.Run(Device.ControlPanel);
                }
            });
            _uiThread.SetApartmentState(ApartmentState.STA);
            _uiThread.IsBackground = true;
            _uiThread.Start();
            started.WaitOne();
            if (failure != null)
            {
                throw new InvalidOperationException("Device.Startup failed", failure);
            }
        }

        /// <summary>The repository's root, found above the test binaries.</summary>
        public static string RepoRoot
        {
            get
            {
                DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "004_OsaSimulator")))
                {
                    dir = dir.Parent;
                }
                return dir.FullName;
            }
        }

        /// <summary>Runs the same data install that the README's start command runs.</summary>
        private static void RunInstall()
        {
            ProcessStartInfo psi = new ProcessStartInfo("bash", "004_OsaSimulator/install.sh --fresh");
            psi.WorkingDirectory = RepoRoot;
            psi.UseShellExecute = false;
            using (Process p = Process.Start(psi))
            {
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
            }
        }

        /// <summary>Copies the default files into the user profile, as Startup.Main does before Device.Startup.</summary>
        private static void SeedUserProfile()
        {
            string data = global::OsaSimulator.Utility.Utils.AppDir + "\\data\\";
            string profile = global::OsaSimulator.Utility.Utils.UserProfileDir;
            File.Copy(data + "User.config", profile + "User.config", true);
            File.Copy(data + "WS-VGA MX 40 Series\\file.xml", profile + "file.xml", true);
            File.Copy(data + "WS-VGA MX 40 Series\\folder.xml", profile + "folder.xml", true);
            File.Copy(data + "SimulatorDevices.xml", profile + "SimulatorDevices.xml", true);
        }

        /// <summary>Runs an action on the panel's UI thread and waits for it.</summary>
        public void OnUi(Action action)
        {
            Device.ControlPanel.Invoke(action);
        }

        public void Dispose()
        {
            try
            {
                OnUi(() => Device.ControlPanel.Close());
            }
            catch (Exception)
            {
            }
            ControlPanel._httpProxy.Dispose();
            WSHttpProxy.Stop();
            if (Device.TimeoutManager != null)
            {
                Device.TimeoutManager.Dispose();
            }
            foreach (IChannel channel in ChannelServices.RegisteredChannels)
            {
                ChannelServices.UnregisterChannel(channel);
            }
        }
    }

    /// <summary>Every test that needs the running simulator joins this collection: one simulator a process.</summary>
    [CollectionDefinition("Simulator")]
    public class SimulatorCollection : ICollectionFixture<SimulatorFixture>
    {
    }
}
