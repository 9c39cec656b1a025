using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ObroVik.MSO;

using RalviRio.Common;
using RalviRio.Common.Interfaces;
using RalviRio.Common.Types;

namespace RalviRio.OutlookAddin3
{
    /// <summary>
    /// The ProgId and Guid are the COM identity Office uses to register and load this add-in, so
    /// changing either makes it a different add-in to Outlook.
    /// </summary>
    [
        ProgId("BelraVel.AddinModule"),
        Guid("55737672-F5CB-4B07-A95C-9DDF80AAE64E")
    ]
    public class AddinModule : ADXAddinModule
    {
        /// <summary>
        /// Created in AddinModule_AddinInitialize and set back to null in
        /// AddinModule_AddinFinalize. Every UI handler checks it for null because toolbar or ribbon
        /// events can arrive outside that window.
        /// </summary>
        private Addin _msAddin;

        /// <summary>
        /// Taken from the host process's main module, so it is the Outlook executable running this
        /// add-in.
        /// </summary>
        private string _outlookExecutablePath;
        /// <summary>
        /// Localize reads its Major part to choose the ribbon caption style, so it must be set
        /// before Localize first runs.
        /// </summary>
        private Version _outlookVersion;

        //the value for OnFolderSwitchNavigateUrl
        private string _onFolderSwitchNavigateUrl;

        //
        // Command bar toolbar.
        //
        private ADXOlExplorerCommandBar commandBar;
        /// <summary>
        /// Only one of the command bar controls or the ribbon controls is ever created. The other
        /// set stays null, and code that touches them checks commandBar or ribbonTab first.
        /// </summary>
        private ADXCommandBarButton cbbLogo;
        private ADXCommandBarEdit cbeQuickSearch;
        private ADXCommandBarButton cbbSearch;
        private ADXCommandBarButton cbbBrowse;
        private ADXCommandBarButton cbbOpen;
        private ADXCommandBarButton cbbRestore;
        private ADXCommandBarButton cbbPrint;
        private ADXCommandBarButton cbbSettings;
        private ADXCommandBarButton cbbHelp;

        //
        // Ribbon tab.
        //
        private ADXRibbonTab ribbonTab;
        /// <summary>
        /// Created only when the host Outlook major version is 14 or higher, and only when group
        /// policy does not hide the toolbar.
        /// </summary>
        private ADXRibbonGroup ribbonGroup;
        private ADXRibbonBox ribbonBox;
        private ADXRibbonButton rbbLogo;
        private ADXRibbonEditBox rbeQuickSearch;
        private ADXRibbonSeparator rbs1;
        private ADXRibbonButton rbbSearch;
        private ADXRibbonButton rbbBrowse;
        private ADXRibbonSeparator rbs2;
        private ADXRibbonButton rbbOpen;
        private ADXRibbonButton rbbRestore;
        private ADXRibbonButton rbbPrint;
        private ADXRibbonSeparator rbs3;
        private ADXRibbonButton rbbSettings;
        private ADXRibbonButton rbbHelp;

        //
        // For observing events within Outlook.
        //
        private ADXOutlookAppEvents myOutlookEvents;

        /// <summary>
        /// Owns every toolbar, ribbon and event component, and GetContainer hands it to Add-in
        /// Express.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// This is always string.Empty after the first handled change, because both quick search
        /// handlers reset it. Its job is to make the Change event raised by clearing the edit box a
        /// no-op.
        /// </summary>
        private string _quickSearchEditorPrevText = string.Empty;

        /// <summary>
        /// Initializes a new instance of the AddinModule class.
        /// </summary>
        public AddinModule()
        {
            // Any failure during construction is shown to the user and then rethrown. Outlook
            // therefore still sees the add-in fail to load, instead of getting a half-built
            // module.
            try
            {
                // Runs before MyInitializeComponent, so shared add-in state is ready before any UI
                // or policy code reads it.
                AddinMain.Initialize();
                MyInitializeComponent();
                // Subscribed only after the UI is built. Errors thrown during construction go
                // through the catch block below, not through this handler.
                OnError += AddinModule_OnError;
            }
            catch (Exception ex)
            {
                // The owner is null because no Outlook window is known yet at construction time.
                ErrorDialog.Exception(null, ex);
                throw;
            }
        }

        /// <summary>
        /// Standard declaration for add-in initialization.
        /// 
        /// 
        /// 
        /// </summary>
        private void MyInitializeComponent()
        {
            components = new Container();

            // Create stuff for non server related GPO controls

            bool createUi = true;
            AddinGroupPolicies nonServerRelatedGroupPolicy = new AddinGroupPolicies();
            nonServerRelatedGroupPolicy.ReadFromRegistry();
            if (nonServerRelatedGroupPolicy.PoliciesEnabled && !nonServerRelatedGroupPolicy.ToolbarVisible)
            {
                createUi = false;
            }

            if (createUi)
            {

                AddinImageLists images = new AddinImageLists();
                ImageList imageList16x16 = images.imageList16x16;
                ImageList imageList32x32 = images.imageList32x32;
                // Under Mono the main module is the runtime, whose file version is null; such a
                // host gets the ribbon of current Outlook versions.
                int outlookVersion = new Version(Process.GetCurrentProcess().MainModule.FileVersionInfo.FileVersion ?? "16.0").Major;

                //
                // _IMPORTANT_
                // If Adx regmaker.exe tool is used for external registering the add-in, then specific toolbars or ribbon should be exposed via the command line.
                // Otherwise all defined toolbars and ribbon will be created.
                // http://www.add-in-express.com/docs/net-addin-integration-devenv.php#regasm-external-usage
                //
                if (outlookVersion < 14)
                {
                    CreateCommandBar(imageList16x16, imageList32x32);
                }
                if (outlookVersion >= 14)
                {
                    CreateRibbonTab(imageList16x16, imageList32x32, outlookVersion);
                }
            }
            myOutlookEvents = new ADXOutlookAppEvents(components);
            myOutlookEvents.ExplorerFolderSwitch += OutlookEvents_ExplorerFolderSwitch;

            AddinUtils.AddinName = AppInfo.IsWhitelabel ? UserAgentPolicy.WhitelabelOutlookAddIn : UserAgentPolicy.RalviRioOutlookAddIn;
            AddinName = AddinUtils.AddinName;
            DisplayAlerts = false;
            RegisterForAllUsers = true;
            SupportedApps = ADXOfficeHostApp.ohaOutlook;
            AddinFinalize += AddinModule_AddinFinalize;
            AddinInitialize += AddinModule_AddinInitialize;
        }

        /// <summary>
        /// Builds the classic Explorer command bar, which is used only for Outlook major versions
        /// below 14. The order of the Controls.Add calls is the left-to-right order of the toolbar.
        /// </summary>
        private void CreateCommandBar(ImageList imageList16x16, ImageList imageList32x32)
        {
            //
            // Create command bar.
            //
            commandBar = new ADXOlExplorerCommandBar(components);
            cbbLogo = new ADXCommandBarButton(components);
            cbeQuickSearch = new ADXCommandBarEdit(components);
            cbbSearch = new ADXCommandBarButton(components);
            cbbBrowse = new ADXCommandBarButton(components);
            cbbOpen = new ADXCommandBarButton(components);
            cbbRestore = new ADXCommandBarButton(components);
            cbbPrint = new ADXCommandBarButton(components);
            cbbSettings = new ADXCommandBarButton(components);
            cbbHelp = new ADXCommandBarButton(components);

            //
            // commandBar: CommandBar Common properties 
            //
            commandBar.CommandBarTag = "06a5ae6e-7c72-458f-958c-8d7fb0188bbf";
            // The controls appear in the order they are added here.
            commandBar.Controls.Add(cbbLogo);
            commandBar.Controls.Add(cbeQuickSearch);
            commandBar.Controls.Add(cbbSearch);
            commandBar.Controls.Add(cbbBrowse);
            commandBar.Controls.Add(cbbOpen);
            commandBar.Controls.Add(cbbRestore);
            commandBar.Controls.Add(cbbPrint);
            commandBar.Controls.Add(cbbSettings);
            commandBar.Controls.Add(cbbHelp);
            // The toolbar is shown for these folder kinds in the Explorer, covering mail,
            // calendar, contacts, journal, notes, tasks, public folders and folders in mail view.
            commandBar.ItemTypes =
              ADXOlExplorerItemTypes.oetCalendar |
              ADXOlExplorerItemTypes.oetContacts |
              ADXOlExplorerItemTypes.oetJournal |
              ADXOlExplorerItemTypes.oetMail |
              ADXOlExplorerItemTypes.oetNotes |
              ADXOlExplorerItemTypes.oetTasks |
              ADXOlExplorerItemTypes.oetPublicFolder |
              ADXOlExplorerItemTypes.oetFolderInMailView;
            // Prevents the user from customizing this bar.
            commandBar.Protection = ADXMsoBarProtection.msoBarNoCustomize;
            // The bar is temporary, so it is not persisted by Office between sessions and is
            // rebuilt from this code on every start.
            commandBar.Temporary = true;
            // UpdateCounter values are Add-in Express change markers for each bar and control, so
            // edit them only together with a deliberate change to that item.
            commandBar.UpdateCounter = 11;

            //
            // cbbLogo: CommandBarButton Common properties 
            //
            cbbLogo.ControlTag = "cfcb6cd7-56bb-42eb-9574-87cfdfcec478";
            // The indexes refer to the 16x16 image list. That list has its own order, separate
            // from the 32x32 list the ribbon uses; for example, Print is 7 here but 6 on the
            // ribbon.
            cbbLogo.Image = 0;
            cbbLogo.ImageList = imageList16x16;
            cbbLogo.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            cbbLogo.Style = ADXMsoButtonStyle.msoButtonIconAndCaption;
            cbbLogo.Temporary = true;
            cbbLogo.UpdateCounter = 8;
            cbbLogo.Click += cbbLogo_Click;

            //
            // cbeQuickSearch: CommandBarComboBox Common properties 
            //
            cbeQuickSearch.ControlTag = "c5bef7c2-176e-4ca7-b2eb-dd7b3ce20063";
            cbeQuickSearch.Temporary = true;
            cbeQuickSearch.UpdateCounter = 5;
            // Width in pixels of the quick search box.
            cbeQuickSearch.Width = 150;
            cbeQuickSearch.Change += cbeQuickSearch_Change;

            //
            // cbbSearch: CommandBarButton Common properties 
            //
            cbbSearch.BeginGroup = true;
            cbbSearch.ControlTag = "b2362458-5968-4b98-b46b-196738c6c82d";
            cbbSearch.Image = 1;
            cbbSearch.ImageList = imageList16x16;
            cbbSearch.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            cbbSearch.Style = ADXMsoButtonStyle.msoButtonIconAndCaption;
            cbbSearch.Temporary = true;
            cbbSearch.UpdateCounter = 10;
            cbbSearch.Click += cbbSearch_Click;

            //
            // cbbBrowse: CommandBarButton Common properties 
            //
            cbbBrowse.BeginGroup = true;
            cbbBrowse.ControlTag = "1196835a-c637-4579-a854-2eb0a7298b74";
            cbbBrowse.Image = 2;
            cbbBrowse.ImageList = imageList16x16;
            cbbBrowse.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            cbbBrowse.Style = ADXMsoButtonStyle.msoButtonIconAndCaption;
            cbbBrowse.Temporary = true;
            cbbBrowse.UpdateCounter = 9;
            cbbBrowse.Click += cbbBrowse_Click;

            //
            // cbbOpen: CommandBarButton Common properties 
            //
            cbbOpen.BeginGroup = true;
            cbbOpen.ControlTag = "34ff7137-c051-4391-8796-18c1a38ed3d3";
            cbbOpen.Image = 3;
            cbbOpen.ImageList = imageList16x16;
            cbbOpen.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            cbbOpen.Style = ADXMsoButtonStyle.msoButtonIconAndCaption;
            cbbOpen.Temporary = true;
            cbbOpen.UpdateCounter = 9;
            cbbOpen.Click += cbbOpen_Click;
            // Open, Restore and Print start disabled. MSAddinWebAccessPageShown enables them once
            // the archive web page has been shown.
            cbbOpen.Enabled = false;

            //
            // cbbRestore: CommandBarButton Common properties 
            //
            cbbRestore.ControlTag = "58e088f0-1573-4852-a6fd-ac17079b73bc";
            cbbRestore.Image = 4;
            cbbRestore.ImageList = imageList16x16;
            cbbRestore.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            cbbRestore.Style = ADXMsoButtonStyle.msoButtonIconAndCaption;
            cbbRestore.Temporary = true;
            cbbRestore.UpdateCounter = 9;
            cbbRestore.Click += cbbRestore_Click;
            cbbRestore.Enabled = false;

            //
            // cbbPrint: CommandBarButton Common properties 
            //
            cbbPrint.BeginGroup = true;
            cbbPrint.ControlTag = "b75af73b-6266-4f03-93a2-437e1d24dea3";
            cbbPrint.Image = 7;
            cbbPrint.ImageList = imageList16x16;
            cbbPrint.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            cbbPrint.Style = ADXMsoButtonStyle.msoButtonIcon;
            cbbPrint.Temporary = true;
            cbbPrint.UpdateCounter = 9;
            cbbPrint.Click += cbbPrint_Click;
            cbbPrint.Enabled = false;

            //
            // cbbSettings: CommandBarButton Common properties 
            //
            cbbSettings.BeginGroup = true;
            cbbSettings.ControlTag = "A48ED8B2-033A-4FE5-8D65-81093BF85C11";
            cbbSettings.Image = 6;
            cbbSettings.ImageList = imageList16x16;
            cbbSettings.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            cbbSettings.Style = ADXMsoButtonStyle.msoButtonIcon;
            cbbSettings.Temporary = true;
            cbbSettings.UpdateCounter = 9;
            cbbSettings.Click += cbbSettings_Click;

            //
            // cbbHelp: CommandBarButton Common properties 
            //
            cbbHelp.BeginGroup = false;
            cbbHelp.ControlTag = "b65af73b-6266-4f03-93a2-437e1d24dea3";
            cbbHelp.Image = 5;
            cbbHelp.ImageList = imageList16x16;
            cbbHelp.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            cbbHelp.Style = ADXMsoButtonStyle.msoButtonIcon;
            cbbHelp.Temporary = true;
            cbbHelp.UpdateCounter = 9;
            cbbHelp.Click += cbbHelp_Click;
        }

        /// <summary>
        /// Builds the Outlook Explorer ribbon tab, used for Outlook major version 14 and above. It
        /// receives outlookVersion but does not read it.
        /// </summary>
        private void CreateRibbonTab(ImageList imageList16x16, ImageList imageList32x32, int outlookVersion)
        {
            //
            // Create Ribbon Tab.
            //
            ribbonTab = new ADXRibbonTab(components);
            ribbonGroup = new ADXRibbonGroup(components);
            ribbonBox = new ADXRibbonBox(components);
            rbbLogo = new ADXRibbonButton(components);
            rbeQuickSearch = new ADXRibbonEditBox(components);
            rbs1 = new ADXRibbonSeparator(components);
            rbbSearch = new ADXRibbonButton(components);
            rbbBrowse = new ADXRibbonButton(components);
            rbs2 = new ADXRibbonSeparator(components);
            rbbOpen = new ADXRibbonButton(components);
            rbbRestore = new ADXRibbonButton(components);
            rbbPrint = new ADXRibbonButton(components);
            rbs3 = new ADXRibbonSeparator(components);
            rbbSettings = new ADXRibbonButton(components);
            rbbHelp = new ADXRibbonButton(components);


            //
            // ribbonTab: RibbonTabCommon properties
            //
            ribbonTab.Controls.Add(ribbonGroup);
            // Ribbon Ids must be unique within the ribbon XML and stay stable, because Office
            // identifies controls by them.
            ribbonTab.Id = "adxRibbonTab_3704e413a1ba411eb47077d0136e9bcc";
            ribbonTab.Ribbons = ADXRibbons.msrOutlookExplorer;

            //
            // ribbonGroup: RibbonGroupCommon properties
            //
            ribbonGroup.Controls.Add(ribbonBox);
            // Separators are placed between control groups. The order of the Controls.Add calls is
            // the display order inside the group.
            ribbonGroup.Controls.Add(rbs1);
            ribbonGroup.Controls.Add(rbbSearch);
            ribbonGroup.Controls.Add(rbbBrowse);
            ribbonGroup.Controls.Add(rbs2);
            ribbonGroup.Controls.Add(rbbOpen);
            ribbonGroup.Controls.Add(rbbRestore);
            ribbonGroup.Controls.Add(rbbPrint);
            ribbonGroup.Controls.Add(rbs3);
            ribbonGroup.Controls.Add(rbbSettings);
            ribbonGroup.Controls.Add(rbbHelp);
            ribbonGroup.Id = "adxRibbonGroup_7430519fd8b34437bcf428d5b32bf658";
            ribbonGroup.ImageTransparentColor = System.Drawing.Color.Transparent;
            ribbonGroup.Ribbons = ADXRibbons.msrOutlookExplorer;

            //
            // ribbonBox: RibbonXBoxCommon properties
            //
            ribbonBox.BoxStyle = ADXRibbonXBoxStyle.Vertical;
            ribbonBox.Controls.Add(rbbLogo);
            ribbonBox.Controls.Add(rbeQuickSearch);
            ribbonBox.Id = "adxRibbonBox_f0eb949fb4ed4644ac87f8d6ac028eb0";
            ribbonBox.Ribbons = ADXRibbons.msrOutlookExplorer;

            //
            // rbbLogo: RibbonButtonCommon properties
            //
            rbbLogo.Id = "adxRibbonButton_1ddb0ab03d1842e9a87c74e13e93a956";
            rbbLogo.Image = 0;
            rbbLogo.ImageList = imageList16x16;
            rbbLogo.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            rbbLogo.Ribbons = ADXRibbons.msrOutlookExplorer;
            rbbLogo.OnClick += rbbLogo_Click;

            //
            // rbeQuickSearch: RibbonEditBoxCommon properties
            //
            rbeQuickSearch.Id = "adxRibbonEditBox_bf771c720f8948a39a0117a491190bfc";
            rbeQuickSearch.ImageTransparentColor = System.Drawing.Color.Transparent;
            rbeQuickSearch.Ribbons = ADXRibbons.msrOutlookExplorer;
            rbeQuickSearch.ShowCaption = false;
            // The edit box is sized to fit this 16-character sample string, not to a fixed pixel
            // width.
            rbeQuickSearch.SizeString = "MMMMMMMMMMMMMMMM";
            rbeQuickSearch.OnChange += rbeQuickSearch_Change;

            //
            // rbs1: RibbonSeparatorCommon properties
            //
            rbs1.Id = "adxRibbonSeparator_e3f1e469cb7e4b5380f097b132e4252f";
            rbs1.Ribbons = ADXRibbons.msrOutlookExplorer;

            //
            // rbbSearch: RibbonButtonCommon properties
            //
            rbbSearch.Id = "adxRibbonButton_2c71847c601142c7abd0c8cf4367c508";
            // The indexes refer to the 32x32 image list, whose order differs from the 16x16 list
            // used by the command bar.
            rbbSearch.Image = 0;
            rbbSearch.ImageList = imageList32x32;
            rbbSearch.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            rbbSearch.Ribbons = ADXRibbons.msrOutlookExplorer;
            rbbSearch.Size = ADXRibbonXControlSize.Large;
            rbbSearch.OnClick += rbbSearch_Click;

            //
            // rbbBrowse: RibbonButtonCommon properties
            //
            rbbBrowse.Id = "adxRibbonButton_d64ab0214329420992acee3fd12c5669";
            rbbBrowse.Image = 1;
            rbbBrowse.ImageList = imageList32x32;
            rbbBrowse.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            rbbBrowse.Ribbons = ADXRibbons.msrOutlookExplorer;
            rbbBrowse.Size = ADXRibbonXControlSize.Large;
            rbbBrowse.OnClick += rbbBrowse_Click;

            //
            // rbs2: RibbonSeparatorCommon properties
            //
            rbs2.Id = "adxRibbonSeparator_ba8a1a75db084deb91c3de1b5bedc98b";
            rbs2.Ribbons = ADXRibbons.msrOutlookExplorer;

            //
            // rbbOpen: RibbonButtonCommon properties
            //
            rbbOpen.Id = "adxRibbonButton_1de8986d74194954956cd2a8230e7a8f";
            rbbOpen.Image = 2;
            rbbOpen.ImageList = imageList32x32;
            rbbOpen.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            rbbOpen.Ribbons = ADXRibbons.msrOutlookExplorer;
            rbbOpen.Size = ADXRibbonXControlSize.Large;
            rbbOpen.OnClick += rbbOpen_Click;
            // Disabled until the archive web page is shown; see MSAddinWebAccessPageShown.
            rbbOpen.Enabled = false;

            //
            // rbbRestore: RibbonButtonCommon properties
            //
            rbbRestore.Id = "adxRibbonButton_16422e100119487e8420352868eb36e9";
            rbbRestore.Image = 3;
            rbbRestore.ImageList = imageList32x32;
            rbbRestore.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            rbbRestore.Ribbons = ADXRibbons.msrOutlookExplorer;
            rbbRestore.Size = ADXRibbonXControlSize.Large;
            rbbRestore.OnClick += rbbRestore_Click;
            rbbRestore.Enabled = false;

            //
            // rbbPrint: RibbonButtonCommon properties
            //
            rbbPrint.Id = "adxRibbonButton_D50BBEF0E5294AA3837BA56ACFBAC3A7";
            rbbPrint.Image = 6;
            rbbPrint.ImageList = imageList32x32;
            rbbPrint.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            rbbPrint.Ribbons = ADXRibbons.msrOutlookExplorer;
            rbbPrint.Size = ADXRibbonXControlSize.Large;
            rbbPrint.OnClick += rbbPrint_Click;
            rbbPrint.Enabled = false;

            //
            // rbs3: RibbonSeparatorCommon properties
            //
            rbs3.Id = "adxRibbonSeparator_4ef3f263fefa42f9969d93b767aaefde";
            rbs3.Ribbons = ADXRibbons.msrOutlookExplorer;

            //
            // rbbSettings: RibbonButtonCommon properties
            //
            rbbSettings.Id = "adxRibbonButton_C50BBEF0E5294AA3837BA56ACFBAC3A7";
            rbbSettings.Image = 5;
            rbbSettings.ImageList = imageList32x32;
            rbbSettings.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            rbbSettings.Ribbons = ADXRibbons.msrOutlookExplorer;
            rbbSettings.Size = ADXRibbonXControlSize.Large;
            rbbSettings.OnClick += rbbSettings_Click;

            //
            // rbbHelp: RibbonButtonCommon properties
            //
            rbbHelp.Id = "adxRibbonButton_b3a669f3649349f6976db850917e0282";
            rbbHelp.Image = 4;
            rbbHelp.ImageList = imageList32x32;
            rbbHelp.ImageTransparentColor = System.Drawing.Color.Fuchsia;
            rbbHelp.Ribbons = ADXRibbons.msrOutlookExplorer;
            rbbHelp.Size = ADXRibbonXControlSize.Large;
            rbbHelp.OnClick += rbbHelp_Click;
        }

        /// <summary>
        /// Add-in Express asks for this container. It is created lazily so a non-null container is
        /// returned even if this is called before MyInitializeComponent.
        /// </summary>
        public override IContainer GetContainer()
        {
            if (components == null)
            {
                components = new Container();
            }

            return components;
        }

        /// <summary>
        /// Automatically generated method that handles the AddinInitialize event
        /// of the AddinModule control.
        /// 
        /// 
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/>
        /// instance containing the event data.</param>
        private void AddinModule_AddinInitialize(object sender, EventArgs e)
        {
            // The current process is Outlook, so the main module is the Outlook executable. The
            // version is the host's, as the framework read it from the application object
            // (e.g. "16.0.0.0" gives Major 16).
            var processModule = Process.GetCurrentProcess().MainModule;

            _outlookExecutablePath = processModule.FileName;
            _outlookVersion = new Version(HostVersion);

            // The add-in core is built only once Office initializes the add-in. Subscribing before
            // Initialize means no page-shown notification raised during initialization is missed.
            _msAddin = new Addin(this, _outlookExecutablePath, _outlookVersion);
            _msAddin.OnWebAccessPageShown += MSAddinWebAccessPageShown;
            _msAddin.Initialize();
            // Captions are applied here, after the core initializes, and applied again whenever
            // settings may have changed.
            Localize();
        }

        /// <summary>
        /// Sets the product type and the rebranded name before the captions, so anything reading
        /// AppInfo afterwards sees the edition that matches the captions. Safe to call repeatedly:
        /// it only assigns values.
        /// </summary>
        private void Localize()
        {
            var productType = AppInfo.IsWhitelabel
                ? ProductType.ServiceProviderEdition
                : ProductType.Server;
            AppInfo.ProductType = productType;
            string rocname = AppInfo.IsWhitelabel
                ? SR.RibbonOrCommandBarNameWhitelabel
                : SR.RibbonOrCommandBarName;
            if (AppInfo.IsWhitelabel)
            {
                // Only the rebranded edition replaces the full application name. The standard
                // edition keeps its default name.
                AppInfo.OverrideFullAppName = rocname;
            }
            // Only the UI that was actually built gets captions. Either branch, or both, may be
            // skipped when the version or group policy prevented creating it.
            if (commandBar != null)
            {
                commandBar.CommandBarName = rocname;
                cbbLogo.Caption = SR.BtnLogo;
                cbbSearch.Caption = SR.BtnSearch;
                cbbBrowse.Caption = SR.BtnBrowse;
                cbbOpen.Caption = SR.BtnOpen;
                cbbRestore.Caption = SR.BtnRestore;
                cbbPrint.Caption = SR.BtnPrint;
                cbbSettings.Caption = SR.BtnSettings;
                cbbHelp.Caption = SR.BtnHelp;
            }
            if (ribbonTab != null)
            {
                // Outlook 15 shows its ribbon tab names in upper case, so this caption is
                // upper-cased to match. Other versions keep the name as is.
                ribbonTab.Caption = _outlookVersion.Major == 15
                    ? rocname.ToUpper() : rocname;
                // The ribbon uses the same localized text for each control's caption and its
                // screen tip.
                ribbonGroup.Caption = ribbonGroup.ScreenTip = rocname;
                rbbLogo.Caption = rbbLogo.ScreenTip = SR.BtnLogo;
                rbbSearch.Caption = rbbSearch.ScreenTip = SR.BtnSearch;
                rbbBrowse.Caption = rbbBrowse.ScreenTip = SR.BtnBrowse;
                rbbOpen.Caption = rbbOpen.ScreenTip = SR.BtnOpen;
                rbbRestore.Caption = rbbRestore.ScreenTip = SR.BtnRestore;
                rbbPrint.Caption = rbbPrint.ScreenTip = SR.BtnPrint;
                rbbSettings.Caption = rbbSettings.ScreenTip = SR.BtnSettings;
                rbbHelp.Caption = rbbHelp.ScreenTip = SR.BtnHelp;
                rbeQuickSearch.Caption = rbeQuickSearch.ScreenTip = SR.EdtQuickSearch;
            }
        }

        /// <summary>
        /// CmdSettings may have changed the language. The language is applied first so that
        /// Localize reads the new resource strings.
        /// </summary>
        private void MaybeAddinSettingsChanged()
        {
            _msAddin.Settings.ApplyLanguage();
            Localize();
        }

        /// <summary>
        /// Automatically generated method that handles the AddinFinalize event of the AddinModule control.
        /// 
        /// 
        /// 
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void AddinModule_AddinFinalize(object sender, EventArgs e)
        {
            // Uninitialize the add-in
            if (_msAddin != null)
            {
                _msAddin.Uninitialize();
                _msAddin.Dispose();
                _msAddin = null;
            }
        }

        /// <summary>
        /// Automatically generated method that handles the OnError event of the AddinModule control.
        /// 
        /// 
        /// 
        /// </summary>
        /// <param name="e">The <see cref="ObroVik.MSO.ADXErrorEventArgs"/> instance containing the event data.</param>
        private void AddinModule_OnError(ADXErrorEventArgs e)
        {
            // Exceptions raised inside Office callbacks arrive wrapped in ADXExternalException.
            // The inner exception is what the user is shown.
            Exception ex = e.ADXError;
            if (ex is ADXExternalException && ex.InnerException != null)
            {
                ex = ex.InnerException;
            }
            // A ServerCancelledException is not reported to the user.
            if (!(ex is ServerCancelledException))
            {
                ErrorDialog.Exception(null, ex);
            }
            // Every error is marked handled, including the ones not shown, so Add-in Express shows
            // no dialog of its own.
            e.Handled = true;
        }

        /// <summary>
        /// The value of the OnFolderSwitchNavigateUrl property
        /// </summary>
        public string OnFolderSwitchNavigateUrl
        {
            get
            {
                return _onFolderSwitchNavigateUrl;
            }
            set
            {
                _onFolderSwitchNavigateUrl = value;
            }
        }


        /// <summary>
        /// Every Explorer folder switch is forwarded to the core. Before initialization and after
        /// finalization the switch is ignored.
        /// </summary>
        private void OutlookEvents_ExplorerFolderSwitch(object sender, object explorer)
        {
            if (_msAddin != null)
            {
                _msAddin.OutlookFolderSwitch();
            }
        }

        #region ReBars

        /// <summary>
        /// Generated method that handles the Click event of the cbbLogo control.
        /// 
        /// 
        /// 
        /// </summary>
        /// <param name="sender">The Office command bar control that raised the event.</param>
        private void cbbLogo_Click(object sender)
        {
            if (_msAddin != null) _msAddin.CmdLogo();
        }


        /// <summary>
        /// Generated method that handles the Change event of the cbeQuickSearch control.
        /// 
        /// 
        /// 
        /// </summary>
        /// <param name="sender">
        /// The Office command bar combo box control that raised the event.
        /// </param>
        private void cbeQuickSearch_Change(object sender)
        {
            // The text is sent only when it differs from the previous text, which is always empty
            // after a handled change. Example: the user enters "invoice",
            // CmdQuickSearch("invoice") runs, and the box is cleared. If clearing raises Change
            // again, the text "" equals the previous text, so nothing is sent a second time.
            string currentText = cbeQuickSearch.Text;
            if (currentText != _quickSearchEditorPrevText)
            {
                // The box is cleared even when the core is not yet available, so the typed text is
                // dropped.
                if (_msAddin != null) _msAddin.CmdQuickSearch(currentText);
                _quickSearchEditorPrevText = string.Empty;
                // Garantiert, dass sich der Text immer sofort wieder loescht
                cbeQuickSearch.Text = string.Empty;
            }
        }

        /// <summary>
        /// Generated method that handles the Click event of the cbbSearch control.
        /// 
        /// 
        /// 
        /// </summary>
        /// <param name="sender">
        /// The Office command bar control that raised the event.
        /// </param>
        private void cbbSearch_Click(object sender)
        {
            if (_msAddin != null) _msAddin.CmdSearch();
        }

        /// <summary>
        /// Generated method that handles the Click event of the cbbBrowse control.
        /// 
        /// 
        /// 
        /// </summary>
        /// <param name="sender">
        /// The Office command bar control that raised the event.
        /// </param>
        private void cbbBrowse_Click(object sender)
        {
            if (_msAddin != null) _msAddin.CmdBrowse();
        }

        /// <summary>
        /// Generated method that handles the Click event of the cbbOpen control.
        /// 
        /// 
        /// 
        /// </summary>
        /// <param name="sender">
        /// The Office command bar control that raised the event.
        /// </param>
        private void cbbOpen_Click(object sender)
        {
            if (_msAddin != null) _msAddin.CmdOpen();
        }

        /// <summary>
        /// Generated method that handles the Click event of the cbbRestore control.
        /// 
        /// 
        /// 
        /// </summary>
        /// <param name="sender">
        /// The Office command bar control that raised the event.
        /// </param>
        private void cbbRestore_Click(object sender)
        {
            if (_msAddin != null) _msAddin.CmdRestore();
        }

        /// <summary>
        /// Generated method that handles the Click event of the cbbSettings control.
        /// 
        /// 
        /// 
        /// </summary>
        /// <param name="sender">
        /// The Office command bar control that raised the event.
        /// </param>
        private void cbbSettings_Click(object sender)
        {
            // The labels are refreshed only after the settings command returns, because it may
            // have switched the display language.
            if (_msAddin != null)
            {
                _msAddin.CmdSettings();
                MaybeAddinSettingsChanged();
            }
        }

        /// <summary>
        /// Print.
        /// </summary>
        /// <param name="sender">The Outlook command bar control that raised the event.</param>
        private void cbbPrint_Click(object sender)
        {
            if (_msAddin != null) _msAddin.CmdPrint();
        }


        private void cbbHelp_Click(object sender)
        {
            if (_msAddin != null) _msAddin.CmdHelp();
        }

        #endregion

        #region RibbonTab

        /// <summary>
        /// The entry point for 'On-Action' events.
        /// Generated method that handles the OnClick event of the rbbLogo control.
        /// 
        /// 
        /// 
        /// </summary>
        /// <param name="sender">A Ribbon Control that represents the control that raised the event.</param>
        /// <param name="control">The Office ribbon control that raised the event.</param>
        /// <param name="pressed">Determines whether the control should render pressed.</param>
        private void rbbLogo_Click(object sender, IRibbonControl control, bool pressed)
        {
            if (_msAddin != null) _msAddin.CmdLogo();
        }

        private void rbeQuickSearch_Change(object sender, IRibbonControl Control, string text)
        {
            // Reads the control's Text rather than the text argument. This follows the same rule
            // as the command bar: forward once, then clear, so that the change caused by clearing
            // sends nothing.
            string currentText = rbeQuickSearch.Text;
            if (currentText != _quickSearchEditorPrevText)
            {
                if (_msAddin != null) _msAddin.CmdQuickSearch(currentText);
                _quickSearchEditorPrevText = string.Empty;
                // Garantiert, dass sich der Text immer sofort wieder loescht
                rbeQuickSearch.Text = string.Empty;
            }
        }

        /// <summary>
        /// The entry point for 'On-Action' events.
        /// Generated method that handles the OnClick event of the rbbSearch control.
        /// 
        /// 
        /// 
        /// </summary>
        /// <param name="sender">A Ribbon Control that represents the control that raised the event.</param>
        /// <param name="control">The Office ribbon control that raised the event.</param>
        /// <param name="pressed">Determines whether the control should render pressed.</param>
        private void rbbSearch_Click(object sender, IRibbonControl control, bool pressed)
        {
            if (_msAddin != null) _msAddin.CmdSearch();
        }

        /// <summary>
        /// The entry point for 'On-Action' events.
        /// Generated method that handles the OnClick event of the rbbBrowse control.
        /// 
        /// 
        /// 
        /// </summary>
        /// <param name="sender">A Ribbon Control that represents the control that raised the event.</param>
        /// <param name="control">The Office ribbon control that raised the event.</param>
        /// <param name="pressed">Determines whether the control should render pressed.</param>
        private void rbbBrowse_Click(object sender, IRibbonControl control, bool pressed)
        {
            if (_msAddin != null) _msAddin.CmdBrowse();
        }

        /// <summary>
        /// The entry point for 'On-Action' events.
        /// Generated method that handles the OnClick event of the rbbOpen control.
        /// 
        /// 
        /// 
        /// </summary>
        /// <param name="sender">A Ribbon Control that represents the control that raised the event.</param>
        /// <param name="control">The Office ribbon control that raised the event.</param>
        /// <param name="pressed">Determines whether the control should render pressed.</param>
        private void rbbOpen_Click(object sender, IRibbonControl control, bool pressed)
        {
            if (_msAddin != null) _msAddin.CmdOpen();
        }

        /// <summary>
        /// The entry point for 'On-Action' events.
        /// Generated method that handles the OnClick event of the rbbRestore control.
        /// 
        /// 
        /// 
        /// </summary>
        /// <param name="sender">A Ribbon Control that represents the control that raised the event.</param>
        /// <param name="control">The Office ribbon control that raised the event.</param>
        /// <param name="pressed">Determines whether the control should render pressed.</param>
        private void rbbRestore_Click(object sender, IRibbonControl control, bool pressed)
        {
            if (_msAddin != null) _msAddin.CmdRestore();
        }

        /// <summary>
        /// The entry point for 'On-Action' events.
        /// Generated method that handles the OnClick event of the rbbSettings control.
        /// 
        /// 
        /// 
        /// </summary>
        /// <param name="sender">A Ribbon Control that represents the control that raised the event.</param>
        /// <param name="control">The Office ribbon control that raised the event.</param>
        /// <param name="pressed">Determines whether the control should render pressed.</param>
        private void rbbSettings_Click(object sender, IRibbonControl control, bool pressed)
        {
            // Same order as the command bar: first the settings command, then the language and
            // captions are reapplied.
            if (_msAddin != null)
            {
                _msAddin.CmdSettings();
                MaybeAddinSettingsChanged();
            }
        }

        /// <summary>
        /// The entry point for 'On-Action' events.
        /// Generated method that handles the OnClick event of the rbbPrint control.
        /// 
        /// 
        /// 
        /// </summary>
        /// <param name="sender">A Ribbon Control that represents the control that raised the event.</param>
        /// <param name="control">The Office ribbon control that raised the event.</param>
        /// <param name="pressed">Determines whether the control should render pressed.</param>
        private void rbbPrint_Click(object sender, IRibbonControl control, bool pressed)
        {
            if (_msAddin != null) _msAddin.CmdPrint();
        }

        /// <summary>
        /// The entry point for 'On-Action' events.
        /// Generated method that handles the OnClick event of the rbbHelp control.
        /// 
        /// 
        /// 
        /// </summary>
        /// <param name="sender">A Ribbon Control that represents the control that raised the event.</param>
        /// <param name="control">The Office ribbon control that raised the event.</param>
        /// <param name="pressed">Determines whether the control should render pressed.</param>
        private void rbbHelp_Click(object sender, IRibbonControl control, bool pressed)
        {
            if (_msAddin != null) _msAddin.CmdHelp();
        }
        #endregion

        /// <summary>
        /// Raised by the core once the archive web page is shown. It enables the item actions on
        /// whichever UI exists. Nothing in this class disables them again.
        /// </summary>
        private void MSAddinWebAccessPageShown(object sender, EventArgs e)
        {
            if (commandBar != null)
            {
                cbbOpen.Enabled = true;
                cbbRestore.Enabled = true;
                cbbPrint.Enabled = true;
            }
            if (ribbonTab != null)
            {
                rbbOpen.Enabled = true;
                rbbRestore.Enabled = true;
                rbbPrint.Enabled = true;
            }
        }
    }
}
