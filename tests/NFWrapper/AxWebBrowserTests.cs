using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AxSHDocVw;
using Tests.OsaSimulator;
using Xunit;

namespace Tests.NFWrapper
{
    /// <summary>
    /// Runs on the panel's UI thread: Windows Forms under Mono takes one UI thread a process.
    /// </summary>
    [Collection("Simulator")]
    public class AxWebBrowserTests
    {
        private readonly SimulatorFixture _simulator;

        public AxWebBrowserTests(SimulatorFixture simulator)
        {
            _simulator = simulator;
        }

        [Fact]
        public void NavigateShowsPageTextAndLinkClickFetchesLinkedAddress()
        {
            _simulator.OnUi(() =>
            {
                Dictionary<string, string> pages = new Dictionary<string, string>
                {
                    { "/menu.html", "<html><head><title>t</title></head><body><p>Main &amp; menu</p><a href=\"apps/copy.html?x=1\">Copy app</a></body></html>" },
                    { "/apps/copy.html", "<html><body>Copy screen</body></html>" }
                };
                using (PageServer server = new PageServer(pages))
                using (Form form = new Form())
                using (AxWebBrowser browser = new AxWebBrowser())
                {
                    browser.Dock = DockStyle.Fill;
                    form.Controls.Add(browser);
                    form.Show();
                    LinkLabel view = (LinkLabel)browser.Controls[0];

                    browser.Navigate(server.BaseUrl + "menu.html");

                    Assert.True(PageServer.PumpUntil(() => view.Text.Contains("Copy app")));
                    Assert.Equal("Main & menu\nCopy app", view.Text);
                    LinkLabel.Link link = Assert.Single(view.Links.Cast<LinkLabel.Link>());
                    Assert.Equal("Copy app", view.Text.Substring(link.Start, link.Length));

                    typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(view, new object[] { new LinkLabelLinkClickedEventArgs(link) });

                    Assert.True(PageServer.PumpUntil(() => view.Text == "Copy screen"));
                    Assert.Equal("/apps/copy.html?x=1", server.Requests.Last().Key.PathAndQuery);
                    Assert.Contains("Copy screen", (string)browser.Document);
                }
            });
        }
    }
}
