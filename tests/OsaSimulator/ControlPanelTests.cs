using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using OSARemotableTypes;
using OsaSimulator.Core;
using OsaSimulator.UI;
using Xunit;

namespace Tests.OsaSimulator
{
    /// <summary>
    /// The panel that Device.Startup created: its hardware keys, screens and offline menus.
    /// </summary>
    [Collection("Simulator")]
    public class ControlPanelTests
    {
        private readonly SimulatorFixture _fixture;

        public ControlPanelTests(SimulatorFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>Clicks the panel's button for a hardware key, on the panel's thread.</summary>
        private void Press(E_MFP_KEY_ID_TYPE key)
        {
            // Controls.Find with true searches nested controls by Name, and [0] throws if no
            // button carries the key's name.
            _fixture.OnUi(() => ((Button)Device.ControlPanel.Controls.Find(key.ToString(), true)[0]).PerformClick());
        }

        [Fact]
        public void HardKeyPressReachesUIProxySubscribers()
        {
            E_MFP_KEY_ID_TYPE? received = null;
            HKeyPressed subscriber = key => received = key;
            Device.UiProxy.OnHKeyPressed += subscriber;
            try
            {
                Press(E_MFP_KEY_ID_TYPE.KEY_COPY);
            }
            finally
            {
                // The handler is removed in finally so that later tests in the collection do not
                // keep feeding a stale closure.
                Device.UiProxy.OnHKeyPressed -= subscriber;
            }

            Assert.Equal(E_MFP_KEY_ID_TYPE.KEY_COPY, received);
        }

        [Fact]
        public void OsaKeyShowsTheApplicationsMenuThroughTheProxy()
        {
            // Starts from the top-level screen so that the OSA key press does not depend on the
            // screen an earlier test left.
            _fixture.OnUi(() => Device.ControlPanel.ShowTopLevelScreen());
            Press(E_MFP_KEY_ID_TYPE.KEY_OSA);

            // UIProxy queued the menu screen on the panel's thread; this call runs after it.
            string url = null;
            bool native = false;
            _fixture.OnUi(() =>
            {
                url = Device.ControlPanel.Url;
                native = Device.ControlPanel.IsNativeScreen();
            });

            Assert.Equal(HTTPProxy.PathOfProxy() + "osa_menu.xml", url);
            Assert.True(native);
        }

        [Fact]
        public void OfflineAndOnlineMenusSwitchTheOfflineMode()
        {
            // Each flag starts opposite to what its assert expects, so a lambda that never ran
            // fails every check.
            bool offlineBefore = false, onlineBefore = true, selected = false, onlineAfterOffline = false, selectedAfterOnline = true;
            _fixture.OnUi(() =>
            {
                ControlPanel panel = Device.ControlPanel;
                panel.AddRemoveOfflineSupport(true);
                offlineBefore = panel.MenuOfflineItem.Enabled;
                onlineBefore = panel.MenuOnlineItem.Enabled;
                panel.MenuOfflineItem.PerformClick();
                selected = panel.GotoOfflineModeSelected;
                onlineAfterOffline = panel.MenuOnlineItem.Enabled;
                panel.MenuOnlineItem.PerformClick();
                selectedAfterOnline = panel.GotoOfflineModeSelected;
                panel.AddRemoveOfflineSupport(Device.UserConfig.EAOfflineSupport);
            });

            Assert.True(offlineBefore);
            Assert.False(onlineBefore);
            Assert.True(selected);
            Assert.True(onlineAfterOffline);
            Assert.False(selectedAfterOnline);
        }

        [Fact]
        public void HelpAboutOpensAndShowsTheCopyright()
        {
            string copyright = null;
            _fixture.OnUi(() =>
            {
                ControlPanel panel = Device.ControlPanel;
                // About is modal: once its loop runs, read it and close it.
                panel.BeginInvoke(new MethodInvoker(() =>
                {
                    // Single fails if no About form, or more than one, is open.
                    About about = Application.OpenForms.OfType<About>().Single();
                    copyright = about.Controls["Copyright"].Text;
                    about.Close();
                }));
                // menuAbout is a private field read by reflection, so renaming it breaks this
                // test.
                MenuItem menuAbout = (MenuItem)typeof(ControlPanel)
                    .GetField("menuAbout", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
                // PerformClick stays in the modal loop until the delegate queued above reads the
                // text and closes the form.
                menuAbout.PerformClick();
            });

            Assert.Equal("Copyright © Contoso", copyright);
        }
    }
}
