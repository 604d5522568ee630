using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AxSHDocVw;
using Xunit;

namespace Tests.NFWrapper
{
    public class AxWebBrowserTests
    {
        [Fact]
        public void NavigateShowsPageTextAndLinkClickFetchesLinkedAddress()
        {
            UiThread.Run(() =>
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
