/*
 * Modal settings dialog for the server name, the display language and the culture used for date
 * and number formats. ShowDialog fills the controls from the add-in's settings and disables any
 * field that an enabled policy pins. It then shows the form, and on OK writes back the unlocked
 * values, resetting the session when the server name changes. The OK button handler checks the
 * server name and tests the connection inside a progress dialog before it lets the dialog close
 * with OK. The clear-credentials button writes settings and resets the session at once, whatever
 * button later closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using RalviRio.Common;
using RalviRio.Common.Progress;
using RalviRio.Controls;
using RalviRio.Core;

namespace RalviRio.OutlookAddin3
{
    public class AddinSettingsDialog : Form
    {
        #region Construction / Destruction

        public AddinSettingsDialog()
        {
            InitializeComponent();
        }

        #endregion

        #region Public static methods

        /// <summary>
        /// Loads, shows and performs validation on the settings dialog.
        /// </summary>
        /// <param name="owner">Parent window for the dialog.</param>
        /// <param name="addin">Current <see cref="Addin"/> object.</param>
        /// <returns>True if the user pressed the OK button or false if the dialog was cancelled.</returns>
        public static bool ShowDialog(IWin32Window owner, Addin addin)
        {
            // The using block disposes the dialog after its result has been read back into the
            // settings.
            using (AddinSettingsDialog dlg = new AddinSettingsDialog())
            {
                dlg._addin = addin;

                dlg.lblAddinVersion.Text = MSEnv.AppVersion;

                dlg.Text = SR.BtnSettings;
                dlg.lblServerName.Text = SR.SettingsServerName;
                dlg.lblLanguage.Text = SR.SettingsUiDisplayLanguage + ":";
                dlg.lblWebAccessCulture.Text = SR.SettingsUiDateTimeOrNumberFormat + ":";
                dlg.btnClearCachedCredentials.Text = SR.OptClearCachedCredentials;
                dlg.btnOK.Text = SR.LoginOK;
                dlg.btnCancel.Text = SR.LoginCancel;

                dlg.cmbLanguage.Items.Clear();
                // The auto-detect entry carries a null value. Choosing it stores null in the
                // setting, and a null setting selects it again, through SelectValue's fallback to
                // index 0.
                dlg.cmbLanguage.Items.Add(new ListItem<string>("(" + SR.SettingsUiAutoDetect + ")", null));
                dlg.cmbLanguage.Items.AddRange(LanguageListItems);

                List<ListItem<string>> cultures = new List<ListItem<string>>();
                // Lists every specific culture, with its display name as the text and its culture
                // name as the value. The list is then sorted by text, ignoring case, in the
                // current culture.
                foreach (CultureInfo cultureInfo in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
                {
                    cultures.Add(new ListItem<string>(cultureInfo.DisplayName, cultureInfo.Name));
                }
                cultures.Sort(delegate(ListItem<string> a, ListItem<string> b)
                { return string.Compare(a.Text, b.Text, StringComparison.CurrentCultureIgnoreCase); });
                dlg.cmbWebAccessCulture.Items.Clear();
                dlg.cmbWebAccessCulture.Items.Add(new ListItem<string>("(" + SR.SettingsUiAutoDetect + ")", null));
                dlg.cmbWebAccessCulture.Items.AddRange(cultures.ToArray());

                // A field is locked only when policies are enabled and that particular policy
                // value is non-null. An enabled policy with a null value leaves the user free to
                // edit it.
                bool uiLanguageLocked = addin.Policies.PoliciesEnabled && (addin.Policies.Language != null);
                bool dateTimeLocked = addin.Policies.PoliciesEnabled && (addin.Policies.WebAccessCulture != null);
                bool serverNameLocked = addin.Policies.PoliciesEnabled && (addin.Policies.ServerName != null);

                dlg.edtServerName.Text = addin.Settings.ServerName;
                dlg.edtServerName.Enabled = !serverNameLocked;

                // Falls back to index 0, auto-detect, when the setting is null or no item matches
                // it.
                SelectValue(dlg.cmbLanguage, addin.Settings.Language, 0);
                dlg.cmbLanguage.Enabled = !uiLanguageLocked;

                SelectValue(dlg.cmbWebAccessCulture, addin.Settings.WebAccessCulture, 0);
                dlg.cmbWebAccessCulture.Enabled = !dateTimeLocked;

                // The button is hidden only when all three hold: policies are enabled, policy auth
                // is Windows, and a non-empty policy server name is set.
                dlg.btnClearCachedCredentials.Visible = !addin.Policies.PoliciesEnabled || addin.Policies.Auth != AuthenticationKind.Windows
                    || (addin.Policies.ServerName == null || addin.Policies.ServerName == "");

                // Sets the OK button's initial state explicitly. Assigning the server name above
                // raises TextChanged only if the text actually changed.
                dlg.UpdateUI();

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    if (!serverNameLocked)
                    {
                        // The name is normalized and given the default port before it is compared,
                        // so that only a real change, ignoring case, replaces it and calls
                        // ResetSession.
                        string serverName = StringUtil.Normalize(dlg.edtServerName.Text);
                        serverName = AddinUtils.AppendDefaultPortToServerName(serverName);

                        if ((addin.Settings.ServerName == null) || (!addin.Settings.ServerName.Equals(serverName, StringComparison.InvariantCultureIgnoreCase)))
                        {
                            addin.Settings.ServerName = serverName;
                            addin.ResetSession();
                        }
                    }

                    if (!uiLanguageLocked)
                    {
                        // Stores null when auto-detect is selected.
                        addin.Settings.Language = GetSelectedListItemValue<string>(dlg.cmbLanguage);
                    }
                    if (!dateTimeLocked)
                    {
                        addin.Settings.WebAccessCulture = GetSelectedListItemValue<string>(dlg.cmbWebAccessCulture);
                    }
                    // We don't change the policy settings, so only save if something else than the policy settings changed.
                    if (!uiLanguageLocked || !dateTimeLocked || !serverNameLocked)
                    {
                        // Settings are skipped only when all three fields are locked.
                        addin.Settings.Write();
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        #endregion

        #region Event callbacks

        /// <summary>
        /// Only Standard authentication has its user name, password and trusted-device token
        /// cleared. For any auth kind the settings are still written and the session reset,
        /// immediately and independent of OK or Cancel.
        /// </summary>
        private void btnClearCachedCredentials_Click(object sender, EventArgs e)
        {
            if (_addin.Settings.Auth == AuthenticationKind.Standard)
            {
                _addin.Settings.UserName = null;
                _addin.Settings.Password = null;
                _addin.Settings.TrustedDeviceToken = null;
            }

            _addin.Settings.Write();
            _addin.ResetSession();

            // Disable the button as we have now cleared the (potential) cached credentials.

            btnClearCachedCredentials.Enabled = false;
        }

        /// <summary>
        /// IndexOf returns -1 when nothing matches. A null value skips the lookup and goes straight
        /// to defaultIndex.
        /// </summary>
        private static void SelectValue(ComboBox comboBox, object value, int defaultIndex)
        {
            int index = -1;
            if (value != null)
            {
                index = comboBox.Items.IndexOf(value);
            }
            if (index == -1)
            {
                index = defaultIndex;
            }
            comboBox.SelectedIndex = index;
        }

        /// <summary>
        /// Returns default(T), which is null for string, when nothing is selected or the selected
        /// item is not a ListItem of T.
        /// </summary>
        private static T GetSelectedListItemValue<T>(ComboBox comboBox)
        {
            ListItem<T> listItem = comboBox.SelectedItem as ListItem<T>;
            if (listItem != null)
            {
                return listItem.Value;
            }
            return default(T);
        }

        /// <summary>
        /// btnOK has no DialogResult of its own, so the modal dialog stays open unless this handler
        /// assigns DialogResult. Assigning it closes the dialog and ends ShowDialog.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (!edtServerName.Enabled)
            {
                // ServerName is grayed out which means it was already checked on dialog entry time
                // and does not need to be checked anymore.
                DialogResult = DialogResult.OK;
                return;
            }

            // An invalid name skips the connection test and falls through to the validation
            // message at the end.
            if (AddinUtils.IsValidServerName(edtServerName.Text))
            {
                bool connectionOkay = false;

                // Auto-detect resolves to the current UI culture for the test. For example, en-US
                // gives "en" for the UI language and "en-US" for the format culture.
                string uiCulture = GetSelectedListItemValue<string>(cmbLanguage)
                    ?? Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
                string webAccessCulture = GetSelectedListItemValue<string>(cmbWebAccessCulture)
                    ?? Thread.CurrentThread.CurrentUICulture.Name;
                // The delegate writes the captured connectionOkay, which is read after
                // ProgressDialog.Show returns.
                ProgressDialog.Show(this, SR.LoginPleaseWait, ProgressDialogOptions.Threadsafe,
                    delegate(ProgressDialogContext dialog)
                    {
                        string errorMessage;
                        connectionOkay = AddinUtils.CheckConnection(
                            AddinUtils.AppendDefaultPortToServerName(edtServerName.Text),
                            uiCulture, webAccessCulture, out errorMessage);
                    });
                if (connectionOkay)
                {
                    DialogResult = DialogResult.OK;
                    return;
                }
                else
                {
                    // After the error is shown, control falls through to the validation below, so
                    // the dialog stays open.
                    ErrorDialog.Error(this, SR.ConnectionFailed);
                }
            }

            // Invalid inputs, show one error message at least.
            ControlHelpers.Validate(false, edtServerName);
        }

        private void edtServerName_TextChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        /// <summary>
        /// OK is enabled only while StringUtil.Normalize returns non-null for the typed text.
        /// </summary>
        private void UpdateUI()
        {
            btnOK.Enabled = StringUtil.Normalize(edtServerName.Text) != null;
        }

        #endregion

        #region Private constants

        /// <summary>
        /// Fixed display-language choices, whose values are language or culture codes. They appear
        /// in this order after the auto-detect entry and are not sorted at runtime.
        /// </summary>
        private static readonly ListItem<string>[] LanguageListItems = new ListItem<string>[]
        {
            new ListItem<string>("Chinese (Simplified)", "zh-cn"),
            new ListItem<string>("Chinese (Traditional)", "zh-hk"),
            new ListItem<string>("Czech", "cs"),
            new ListItem<string>("Dutch", "nl"),
            new ListItem<string>("English", "en"),
            new ListItem<string>("French", "fr"),
            new ListItem<string>("German", "de"),
            new ListItem<string>("Hungarian", "hu"),
            new ListItem<string>("Italian", "it"),
            new ListItem<string>("Japanese", "ja"),
            new ListItem<string>("Korean", "ko"),
            new ListItem<string>("Polish", "pl"),
            new ListItem<string>("Portuguese", "pt"),
            new ListItem<string>("Russian", "ru"),
            new ListItem<string>("Slovenian", "sl"),
            new ListItem<string>("Spanish", "es"),
            new ListItem<string>("Turkish", "tr")
        };

        #endregion

        #region Designer modifications

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AcceptButton routes Enter through btnOK_Click. btnCancel's DialogResult of Cancel closes
        /// the dialog directly. The bracketed texts and the version label are overwritten in
        /// ShowDialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnClearCachedCredentials = new System.Windows.Forms.Button();
            this.lblLanguage = new System.Windows.Forms.Label();
            this.cmbLanguage = new System.Windows.Forms.ComboBox();
            this.cmbWebAccessCulture = new System.Windows.Forms.ComboBox();
            this.lblWebAccessCulture = new System.Windows.Forms.Label();
            this.lblAddinVersion = new System.Windows.Forms.Label();
            this.edtServerName = new System.Windows.Forms.TextBox();
            this.lblServerName = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(261, 157);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 23);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "[OK]";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(347, 157);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 23);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "[Cancel]";
            // 
            // btnClearCachedCredentials
            // 
            this.btnClearCachedCredentials.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClearCachedCredentials.Location = new System.Drawing.Point(218, 105);
            this.btnClearCachedCredentials.Name = "btnClearCachedCredentials";
            this.btnClearCachedCredentials.Size = new System.Drawing.Size(209, 23);
            this.btnClearCachedCredentials.TabIndex = 6;
            this.btnClearCachedCredentials.Text = "[ClearCachedCredentials]";
            this.btnClearCachedCredentials.UseVisualStyleBackColor = true;
            this.btnClearCachedCredentials.Click += new System.EventHandler(this.btnClearCachedCredentials_Click);
            // 
            // lblLanguage
            // 
            this.lblLanguage.AutoSize = true;
            this.lblLanguage.Location = new System.Drawing.Point(12, 42);
            this.lblLanguage.Name = "lblLanguage";
            this.lblLanguage.Size = new System.Drawing.Size(99, 13);
            this.lblLanguage.TabIndex = 2;
            this.lblLanguage.Text = "[Display Language]";
            // 
            // cmbLanguage
            // 
            this.cmbLanguage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLanguage.FormattingEnabled = true;
            this.cmbLanguage.Location = new System.Drawing.Point(218, 39);
            this.cmbLanguage.Name = "cmbLanguage";
            this.cmbLanguage.Size = new System.Drawing.Size(209, 21);
            this.cmbLanguage.TabIndex = 3;
            // 
            // cmbWebAccessCulture
            // 
            this.cmbWebAccessCulture.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbWebAccessCulture.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWebAccessCulture.FormattingEnabled = true;
            this.cmbWebAccessCulture.Location = new System.Drawing.Point(218, 68);
            this.cmbWebAccessCulture.Name = "cmbWebAccessCulture";
            this.cmbWebAccessCulture.Size = new System.Drawing.Size(209, 21);
            this.cmbWebAccessCulture.TabIndex = 5;
            // 
            // lblWebAccessCulture
            // 
            this.lblWebAccessCulture.AutoSize = true;
            this.lblWebAccessCulture.Location = new System.Drawing.Point(12, 71);
            this.lblWebAccessCulture.Name = "lblWebAccessCulture";
            this.lblWebAccessCulture.Size = new System.Drawing.Size(143, 13);
            this.lblWebAccessCulture.TabIndex = 4;
            this.lblWebAccessCulture.Text = "[DateTimeOrNumberFormat]";
            // 
            // lblAddinVersion
            // 
            this.lblAddinVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblAddinVersion.AutoSize = true;
            this.lblAddinVersion.ForeColor = System.Drawing.Color.Gray;
            this.lblAddinVersion.Location = new System.Drawing.Point(12, 162);
            this.lblAddinVersion.Name = "lblAddinVersion";
            this.lblAddinVersion.Size = new System.Drawing.Size(61, 13);
            this.lblAddinVersion.TabIndex = 9;
            this.lblAddinVersion.Text = "1.2.3.4000";
            // 
            // edtServerName
            // 
            this.edtServerName.Location = new System.Drawing.Point(218, 12);
            this.edtServerName.Name = "edtServerName";
            this.edtServerName.Size = new System.Drawing.Size(209, 21);
            this.edtServerName.TabIndex = 1;
            this.edtServerName.TextChanged += new System.EventHandler(this.edtServerName_TextChanged);
            // 
            // lblServerName
            // 
            this.lblServerName.AutoSize = true;
            this.lblServerName.Location = new System.Drawing.Point(12, 15);
            this.lblServerName.Name = "lblServerName";
            this.lblServerName.Size = new System.Drawing.Size(77, 13);
            this.lblServerName.TabIndex = 0;
            this.lblServerName.Text = "[Server Name]";
            // 
            // AddinSettingsDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(439, 192);
            this.Controls.Add(this.lblServerName);
            this.Controls.Add(this.edtServerName);
            this.Controls.Add(this.lblAddinVersion);
            this.Controls.Add(this.lblWebAccessCulture);
            this.Controls.Add(this.cmbWebAccessCulture);
            this.Controls.Add(this.cmbLanguage);
            this.Controls.Add(this.lblLanguage);
            this.Controls.Add(this.btnClearCachedCredentials);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddinSettingsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "[Settings]";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        public System.Windows.Forms.Button btnClearCachedCredentials;
        private System.Windows.Forms.Label lblLanguage;
        private System.Windows.Forms.ComboBox cmbLanguage;
        private System.Windows.Forms.ComboBox cmbWebAccessCulture;
        private System.Windows.Forms.Label lblWebAccessCulture;
        private System.Windows.Forms.Label lblAddinVersion;
        private System.Windows.Forms.TextBox edtServerName;
        private System.Windows.Forms.Label lblServerName;

        #endregion

        #region Private fields

        /// <summary>
        /// Set by ShowDialog before the form is shown. The clear-credentials handler uses it while
        /// the dialog is open.
        /// </summary>
        private Addin _addin;

        #endregion
    }
}
