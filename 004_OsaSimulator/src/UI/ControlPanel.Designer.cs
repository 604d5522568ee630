namespace OsaSimulator.UI
{
    using System.Drawing;
    using System.Windows.Forms;

    using OSARemotableTypes;

    using SharpCircleControl;

    public partial class ControlPanel
    {
        /// <summary>
        /// The hardware keys of the panel and their captions, in the order they are laid out.
        /// </summary>
        private static readonly object[,] HardKeys = new object[,]
        {
            { E_MFP_KEY_ID_TYPE.KEY_HOME, "Home" },
            { E_MFP_KEY_ID_TYPE.KEY_OSA, "Applications" },
            { E_MFP_KEY_ID_TYPE.KEY_COPY, "Copy" },
            { E_MFP_KEY_ID_TYPE.KEY_IMGSND, "Image Send" },
            { E_MFP_KEY_ID_TYPE.KEY_PRINT, "Print" },
            { E_MFP_KEY_ID_TYPE.KEY_DOC_FILING, "Document Filing" },
            { E_MFP_KEY_ID_TYPE.KEY_JOB_STATUS, "Job Status" },
            { E_MFP_KEY_ID_TYPE.KEY_MODE, "Mode" },
            { E_MFP_KEY_ID_TYPE.KEY_SPECIAL_FUNCTIONS, "Special Functions" },
            { E_MFP_KEY_ID_TYPE.KEY_CUSTOM_SETTINGS, "Custom Settings" },
            { E_MFP_KEY_ID_TYPE.KEY_PROGRAM, "Program" },
            { E_MFP_KEY_ID_TYPE.KEY_OTHER, "Other" },
            { E_MFP_KEY_ID_TYPE.KEY_CLEAR, "Clear" },
            { E_MFP_KEY_ID_TYPE.KEY_CLEAR_ALL, "Clear All" },
            { E_MFP_KEY_ID_TYPE.KEY_STOP, "Stop" },
            { E_MFP_KEY_ID_TYPE.KEY_BW_START, "B/W Start" },
            { E_MFP_KEY_ID_TYPE.KEY_COLOR_START, "Color Start" }
        };

        private System.ComponentModel.IContainer components = null;

        private MainMenu mainMenu;
        private MenuItem menuFile;
        private MenuItem menuPowerOn;
        private MenuItem menuExit;
        private MenuItem menuSimulate;
        private MenuItem menuGetLoginUserSettings;
        private MenuItem menuTools;
        private MenuItem menuRegisterApp;
        private MenuItem menuDeveloper;
        private MenuItem menuDeveloperSupport;
        private MenuItem menuViewSource;
        private MenuItem menuSchemaValidation;
        private MenuItem menuJobParamValidate;
        private MenuItem menuAppCompatibility;
        private MenuItem menuWSLog;
        private MenuItem menuJsDebugger;
        private MenuItem menuTraceView;
        private MenuItem menuHelp;
        private MenuItem menuAbout;

        private StatusBarPanel statusDevice;
        private StatusBarPanel statusAddress;
        private StatusBarPanel statusPage;
        private StatusBarPanel statusEA;
        private StatusBarPanel statusJob;

        private Panel browserArea;
        private Panel topLevelScreen;
        private Label lblTopLevelTitle;
        private Panel keyPad;
        private RectangleControl cursorPad;
        private Button btnEnter;
        private Button btnPower;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the panel: the menus, the browser area sized to the model's screen with the
        /// top-level screen, the IE view and the NetFront view in it, the hardware keys with the
        /// cursor pad, and the status bar.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu = new MainMenu(this.components);
            this.menuFile = new MenuItem("&File");
            this.menuPowerOn = new MenuItem("&Power On");
            this.menuExit = new MenuItem("E&xit");
            this.menuSimulate = new MenuItem("&Simulate");
            this.simulateJob = new MenuItem("Simulate &Job...");
            this.menuGetLoginUserSettings = new MenuItem(Generic.GetLoginUserSettings + "...");
            this.MenuOnlineItem = new MenuItem("Go O&nline");
            this.MenuOfflineItem = new MenuItem("Go O&ffline");
            this.menuTools = new MenuItem("&Tools");
            this.menuRegisterApp = new MenuItem("&Register Application...");
            this.menuDeveloper = new MenuItem("&Developer");
            this.menuDeveloperSupport = new MenuItem("&Enable Developer Support");
            this.menuViewSource = new MenuItem("View &Source");
            this.menuSchemaValidation = new MenuItem("Schema &Validation");
            this.menuJobParamValidate = new MenuItem("&Job Parameter Validation");
            this.menuAppCompatibility = new MenuItem("Application &Compatibility");
            this.menuWSLog = new MenuItem("&Web Service Log");
            this.menuJsDebugger = new MenuItem("JavaScript &Debugger");
            this.menuTraceView = new MenuItem("&Trace View");
            this.menuHelp = new MenuItem("&Help");
            this.menuAbout = new MenuItem("&About...");

            this.Status = new StatusBar();
            this.statusDevice = new StatusBarPanel();
            this.statusAddress = new StatusBarPanel();
            this.statusPage = new StatusBarPanel();
            this.statusEA = new StatusBarPanel();
            this.statusJob = new StatusBarPanel();

            this.browserArea = new Panel();
            this.topLevelScreen = new Panel();
            this.lblTopLevelTitle = new Label();
            this.Browser = new AxSHDocVw.AxWebBrowser();
            this.NFbrowser = new NFWrapper.NFBrowser();
            this.keyPad = new Panel();
            this.cursorPad = new RectangleControl();
            this.btnEnter = new Button();
            this.btnPower = new Button();

            this.SuspendLayout();

            //
            // menus
            //
            this.menuPowerOn.Click += new System.EventHandler(this.menuPowerOn_Click);
            this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
            this.menuFile.MenuItems.AddRange(new MenuItem[] { this.menuPowerOn, new MenuItem("-"), this.menuExit });

            this.simulateJob.Click += new System.EventHandler(this.simulateJob_Click);
            this.menuGetLoginUserSettings.Click += new System.EventHandler(this.menuGetLoginUserSettings_Click);
            this.MenuOnlineItem.Click += new System.EventHandler(this.MenuOnlineItem_Click);
            this.MenuOfflineItem.Click += new System.EventHandler(this.MenuOfflineItem_Click);
            this.MenuOnlineItem.Enabled = false;
            this.MenuOnlineItem.Visible = false;
            this.MenuOfflineItem.Visible = false;
            this.menuSimulate.MenuItems.AddRange(new MenuItem[] { this.simulateJob, this.menuGetLoginUserSettings,
                new MenuItem("-"), this.MenuOnlineItem, this.MenuOfflineItem });

            this.menuRegisterApp.Click += new System.EventHandler(this.menuRegisterApp_Click);
            this.menuDeveloperSupport.Click += new System.EventHandler(this.menuDeveloperSupport_Click);
            this.menuViewSource.Click += new System.EventHandler(this.menuViewSource_Click);
            this.menuViewSource.Enabled = false;
            this.menuSchemaValidation.Click += new System.EventHandler(this.menuSchemaValidation_Click);
            this.menuJobParamValidate.Click += new System.EventHandler(this.menuJobParamValidate_Click);
            this.menuAppCompatibility.Click += new System.EventHandler(this.menuAppCompatibility_Click);
            this.menuWSLog.Click += new System.EventHandler(this.menuWSLog_Click);
            this.menuJsDebugger.Click += new System.EventHandler(this.menuJsDebugger_Click);
            this.menuTraceView.Click += new System.EventHandler(this.menuTraceView_Click);
            this.menuDeveloper.MenuItems.AddRange(new MenuItem[] { this.menuDeveloperSupport, new MenuItem("-"),
                this.menuViewSource, this.menuSchemaValidation, this.menuJobParamValidate, this.menuJsDebugger,
                this.menuTraceView });
            this.menuTools.MenuItems.AddRange(new MenuItem[] { this.menuRegisterApp, this.menuDeveloper,
                this.menuAppCompatibility, this.menuWSLog });

            this.menuAbout.Click += new System.EventHandler(this.menuAbout_Click);
            this.menuHelp.MenuItems.Add(this.menuAbout);

            this.mainMenu.MenuItems.AddRange(new MenuItem[] { this.menuFile, this.menuSimulate, this.menuTools, this.menuHelp });

            //
            // Status: UIProxy writes the EA state into panel 3 and the job status into panel 4.
            //
            this.statusDevice.AutoSize = StatusBarPanelAutoSize.Contents;
            this.statusAddress.AutoSize = StatusBarPanelAutoSize.Contents;
            this.statusPage.AutoSize = StatusBarPanelAutoSize.Spring;
            this.statusEA.AutoSize = StatusBarPanelAutoSize.Contents;
            this.statusJob.AutoSize = StatusBarPanelAutoSize.Contents;
            this.statusEA.Text = UIStrings.CP_STATUS_EA + ": " + UIStrings.CP_STATUS_EA_DISABLED;
            this.statusJob.Text = "Job Status: " + UIStrings.CP_JOB_STATUS_NONE;
            this.Status.Panels.AddRange(new StatusBarPanel[] { this.statusDevice, this.statusAddress, this.statusPage,
                this.statusEA, this.statusJob });
            this.Status.ShowPanels = true;
            this.Status.Dock = DockStyle.Bottom;
            this.Status.Name = "Status";

            //
            // browserArea: the top-level screen, the IE view and the NetFront view share it.
            //
            this.browserArea.Location = new Point(8, 8);
            this.browserArea.Size = ScreenSize();
            this.browserArea.BorderStyle = BorderStyle.Fixed3D;
            this.browserArea.Name = "browserArea";

            this.lblTopLevelTitle.Dock = DockStyle.Top;
            this.lblTopLevelTitle.Height = 40;
            this.lblTopLevelTitle.TextAlign = ContentAlignment.MiddleCenter;
            this.lblTopLevelTitle.Font = new Font(this.Font.FontFamily, 14F, FontStyle.Bold);
            this.topLevelScreen.Dock = DockStyle.Fill;
            this.topLevelScreen.BackColor = Color.White;
            this.topLevelScreen.Name = "topLevelScreen";
            this.topLevelScreen.Controls.Add(this.lblTopLevelTitle);
            string[,] modes = new string[,]
            {
                { "COPY", "Copy" },
                { "IMAGE_SEND", "Image Send" },
                { "DOCUMENT_FILING", "Document Filing" },
                { string.Empty, "Applications" }
            };
            for (int i = 0; i < modes.GetLength(0); i++)
            {
                Button mode = new Button();
                mode.Name = "mode" + modes[i, 1].Replace(" ", string.Empty);
                mode.Text = modes[i, 1];
                mode.Tag = modes[i, 0];
                mode.Size = new Size(130, 60);
                mode.Location = new Point(20 + (i % 2) * 150, 50 + (i / 2) * 70);
                mode.Click += new System.EventHandler(this.topLevelMode_Click);
                this.topLevelScreen.Controls.Add(mode);
            }

            this.Browser.Dock = DockStyle.Fill;
            this.Browser.Name = "Browser";
            this.Browser.Visible = false;

            this.NFbrowser.Location = new Point(0, 0);
            this.NFbrowser.Dock = DockStyle.Fill;
            this.NFbrowser.Name = "NFbrowser";
            this.NFbrowser.Visible = false;
            this.NFbrowser.OutOfMemory += new System.EventHandler(this.NFbrowser_OutOfMemory);

            this.browserArea.Controls.Add(this.NFbrowser);
            this.browserArea.Controls.Add(this.Browser);
            this.browserArea.Controls.Add(this.topLevelScreen);

            //
            // keyPad: one button a hardware key, the cursor pad with its Enter key, and power.
            //
            this.keyPad.Location = new Point(this.browserArea.Right + 8, 8);
            this.keyPad.Size = new Size(250, System.Math.Max(this.browserArea.Height, 470));
            this.keyPad.Name = "keyPad";
            for (int i = 0; i < HardKeys.GetLength(0); i++)
            {
                E_MFP_KEY_ID_TYPE key = (E_MFP_KEY_ID_TYPE)HardKeys[i, 0];
                Button button = new Button();
                button.Name = key.ToString();
                button.Text = (string)HardKeys[i, 1];
                button.Tag = key;
                button.Size = new Size(118, 26);
                button.Location = new Point((i % 2) * 124, (i / 2) * 30);
                button.Click += new System.EventHandler(this.hardKey_Click);
                this.keyPad.Controls.Add(button);
            }
            int padTop = ((HardKeys.GetLength(0) + 1) / 2) * 30 + 8;

            this.cursorPad.Name = "cursorPad";
            this.cursorPad.Size = new Size(150, 150);
            this.cursorPad.Location = new Point(50, padTop);
            this.cursorPad.RegionClick += new RectangleControl.RegionClickEventHandler(this.cursorPad_RegionClick);

            this.btnEnter.Name = "btnEnter";
            this.btnEnter.Text = "OK";
            this.btnEnter.Size = new Size(44, 44);
            this.btnEnter.Location = new Point(this.cursorPad.Left + 53, this.cursorPad.Top + 53);
            this.btnEnter.Click += new System.EventHandler(this.btnEnter_Click);

            this.btnPower.Name = "btnPower";
            this.btnPower.Text = "Power";
            this.btnPower.Size = new Size(118, 26);
            this.btnPower.Location = new Point(124, padTop + 160);
            this.btnPower.Click += new System.EventHandler(this.menuPowerOn_Click);

            this.keyPad.Controls.Add(this.btnEnter);
            this.keyPad.Controls.Add(this.cursorPad);
            this.keyPad.Controls.Add(this.btnPower);
            this.btnEnter.BringToFront();

            //
            // ControlPanel
            //
            this.ClientSize = new Size(this.keyPad.Right + 8, this.keyPad.Bottom + 8 + 22);
            this.Controls.Add(this.browserArea);
            this.Controls.Add(this.keyPad);
            this.Controls.Add(this.Status);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Menu = this.mainMenu;
            this.Name = "ControlPanel";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = Generic.ApplicationTitle;
            this.ResumeLayout(false);
        }
    }
}
