/*
 * Tests an AxWebBrowser that shows each page as the text of a LinkLabel, its first child control,
 * with one link per anchor or menu entry. Browse creates a new PageServer, form and browser on the
 * simulator's UI thread for each test. Each test navigates, waits with PageServer.PumpUntil until
 * the label shows the expected text, and then clicks a link by calling the label's non-public
 * mouse handlers through reflection. The server's recorded requests then show which address the
 * click fetched.
 */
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
        /// <summary>
        /// Fixture shared by the Simulator collection; its OnUi runs each test body on the panel's
        /// UI thread.
        /// </summary>
        private readonly SimulatorFixture _simulator;

        public AxWebBrowserTests(SimulatorFixture simulator)
        {
            _simulator = simulator;
        }

        /// <summary>Shows a browser on a form and runs the test with the pages served, on the UI thread.</summary>
        private void Browse(Dictionary<string, string> pages, Action<PageServer, AxWebBrowser> test)
        {
            // The server, form and browser are created and disposed inside OnUi, so they live on
            // the same thread whose messages PumpUntil processes.
            _simulator.OnUi(() =>
            {
                using (PageServer server = new PageServer(pages))
                using (Form form = new Form())
                using (AxWebBrowser browser = new AxWebBrowser())
                {
                    browser.Dock = DockStyle.Fill;
                    form.Controls.Add(browser);
                    // The form is shown before the test runs, so the browser sits in a visible,
                    // laid-out window while pages load and links are clicked.
                    form.Show();
                    test(server, browser);
                }
            });
        }

        /// <summary>The label that shows the current page.</summary>
        private static LinkLabel View(AxWebBrowser browser)
        {
            // Assumes the browser's first child control is the LinkLabel; the cast throws
            // InvalidCastException for any other control type.
            return (LinkLabel)browser.Controls[0];
        }

        /// <summary>
        /// Looks up a protected LinkLabel handler by name and by the runtime type of e, so
        /// OnLostFocus with EventArgs.Empty and OnMouseMove with MouseEventArgs each find their own
        /// method; an unknown name makes GetMethod return null and the Invoke call throw.
        /// </summary>
        private static void Invoke(LinkLabel view, string handler, EventArgs e)
        {
            typeof(LinkLabel).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null)
                .Invoke(view, new object[] { e });
        }

        /// <summary>Presses and releases the left button on a link, as the user's click does.</summary>
        private static void Click(LinkLabel view, LinkLabel.Link link)
        {
            // PointInLink is a non-public LinkLabel method that returns the link under a point, or
            // null; it is looked up once and then called for each probed point.
            MethodInfo pointInLink = typeof(LinkLabel).GetMethod("PointInLink", BindingFlags.Instance | BindingFlags.NonPublic);
            // Probes every second pixel and stops at the first point inside the wanted link; a 100
            // by 20 label needs at most 50 × 10 = 500 probes.
            for (int y = 0; y < view.Height; y += 2)
            {
                for (int x = 0; x < view.Width; x += 2)
                {
                    // Compares references, so the link passed in must be the very object held in
                    // the label's Links collection.
                    if (pointInLink.Invoke(view, new object[] { x, y }) == link)
                    {
                        MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
                        // A press followed by a release at the same point makes the label treat it
                        // as a click on that link.
                        Invoke(view, "OnMouseDown", e);
                        Invoke(view, "OnMouseUp", e);
                        return;
                    }
                }
            }
            // Reached when no probed point falls on the link, for example when the link is empty
            // or lies outside the label's area.
            Assert.Fail("no point of the label is on the link");
        }

        [Fact]
        public void NavigateShowsPageTextAndLinkClickFetchesLinkedAddress()
        {
            Browse(new Dictionary<string, string>
            {
                { "/menu.html", "<html><head><title>t</title></head><body><p>Main &amp; menu</p><a href=\"apps/copy.html?x=1\">Copy app</a></body></html>" },
                { "/apps/copy.html", "<html><body>Copy screen</body></html>" }
            }, (server, browser) =>
            {
                browser.Navigate(server.BaseUrl + "menu.html");

                Assert.True(PageServer.PumpUntil(() => View(browser).Text.Contains("Copy app")));
                // The &amp; entity is decoded, the paragraph and anchor texts are joined by a
                // newline, and the title text is not shown.
                Assert.Equal("Main & menu\nCopy app", View(browser).Text);
                LinkLabel.Link link = Assert.Single(View(browser).Links.Cast<LinkLabel.Link>());
                // Link.Start and Length index into the label text, so the link must cover exactly
                // the anchor's text.
                Assert.Equal("Copy app", View(browser).Text.Substring(link.Start, link.Length));

                Click(View(browser), link);

                Assert.True(PageServer.PumpUntil(() => View(browser).Text == "Copy screen"));
                // The relative href is resolved against the menu page's address and keeps its
                // query string.
                Assert.Equal("/apps/copy.html?x=1", server.Requests.Last().Key.PathAndQuery);
                // Document returns the loaded page's source as a string.
                Assert.Contains("Copy screen", (string)browser.Document);
            });
        }

        [Fact]
        public void AnOsaMenuEntryShowsItsValueAsALinkToItsOnclickAddress()
        {
            // This dictionary is kept in a variable because PageServer holds the same instance, so
            // the menu page can be added after the server has started and its port is known.
            Dictionary<string, string> pages = new Dictionary<string, string>
            {
                { "/apps/scan.html", "<html><body>Scan screen</body></html>" }
            };
            Browse(pages, (server, browser) =>
            {
                // An entry as UserConfig writes it into osa_menu.xml, with the proxy's address in onclick.
                pages["/osa_menu.xml"] = "<html><body><form><fieldset>\n<input value=\"Scan &amp; send\" disabled=\"false\" onclick=\""
                    + server.BaseUrl + "apps/scan.html?SimOriginalHost=127.0.0.1:8090&amp;Protocol=http\" Protocol=\"http\"/>\n</fieldset></form></body></html>";
                browser.Navigate(server.BaseUrl + "osa_menu.xml");

                Assert.True(PageServer.PumpUntil(() => View(browser).Text.Length > 0));
                // The input's value attribute becomes the label text, with &amp; decoded.
                Assert.Equal("Scan & send", View(browser).Text);
                LinkLabel.Link link = Assert.Single(View(browser).Links.Cast<LinkLabel.Link>());
                Assert.Equal("Scan & send".Length, link.Length);

                Click(View(browser), link);

                Assert.True(PageServer.PumpUntil(() => View(browser).Text == "Scan screen"));
                // The onclick address is fetched as written, with &amp; decoded to &, so both
                // query parameters reach the server.
                Assert.Equal("/apps/scan.html?SimOriginalHost=127.0.0.1:8090&Protocol=http", server.Requests.Last().Key.PathAndQuery);
            });
        }

        [Fact]
        public void APageThatReplacesAnotherTakesFocusLossAndPointerMovesWithoutThrowing()
        {
            // Neither page has body text, so the label may stay empty; the waits compare the
            // Document source instead of the label text.
            string blank = "<html></html>", untitled = "<html><head><title>x</title></head></html>";
            Browse(new Dictionary<string, string>
            {
                { "/menu.html", "<html><body><a href=\"copy.html\">Copy</a> <a href=\"scan.html\">Scan</a></body></html>" },
                { "/scan.html", "<html><body>Scan screen <a href=\"menu.html\">Back</a></body></html>" },
                { "/blank.html", blank },
                { "/untitled.html", untitled }
            }, (server, browser) =>
            {
                // A pointer move with no button pressed at point 5,5, sent after each page change
                // to run the label's hover handling on the new content.
                MouseEventArgs pointer = new MouseEventArgs(MouseButtons.None, 0, 5, 5, 0);
                browser.Navigate(server.BaseUrl + "menu.html");
                // Two anchors give two links, and Links[1] is the Scan link.
                Assert.True(PageServer.PumpUntil(() => View(browser).Links.Count == 2));

                // The user clicks the page's second link; the next page has one link only.
                Click(View(browser), View(browser).Links[1]);
                Assert.True(PageServer.PumpUntil(() => View(browser).Text.StartsWith("Scan screen")));
                // The focus loss and the pointer move arrive after the label went from two links
                // to one, and neither may throw.
                Invoke(View(browser), "OnLostFocus", EventArgs.Empty);
                Invoke(View(browser), "OnMouseMove", pointer);

                // Two pages with no text in a row.
                browser.Navigate(server.BaseUrl + "blank.html");
                Assert.True(PageServer.PumpUntil(() => (string)browser.Document == blank));
                browser.Navigate(server.BaseUrl + "untitled.html");
                Assert.True(PageServer.PumpUntil(() => (string)browser.Document == untitled));
                Invoke(View(browser), "OnMouseMove", pointer);
            });
        }
    }
}
