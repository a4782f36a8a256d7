/*
 * Signs in to one of three cloud drive providers, either as a single user or as an administrator
 * who then picks user accounts, and registers the resulting connection in the shared
 * global_var_func.source_drive_id_connection_map under the entered drive ID. loginButton_Click
 * checks the inputs, resets every per-login field, calls the provider helper for the chosen
 * provider and mode, fills the account list in admin mode, and then enables Add. addButton_Click
 * packs those fields into an eight-item tuple and adds it to the map unless the ID is already a
 * key. It then sets drive_added and added_drive_id. Login must run before Add, and the designer
 * keeps Add disabled until drive_login_completion runs.
 */
using Google.Apis.Drive.v2;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

namespace Cloud_Drive_Migrator
{
    public partial class frmAddSourceDrive : Form
    {
        /// <summary>
        /// Drive ID text captured at login. It becomes the key in the global connection map and the
        /// last segment of the credential folder path.
        /// </summary>
        String drive_id;
        /// <summary>
        /// Combo box text captured at login. It is compared with the literals "GDrive", "OneDrive"
        /// and "DropBox", which must match the item texts set in the designer.
        /// </summary>
        String drive_option;
        /// <summary>
        /// Captured once at login and not reread in Add. Toggling the checkbox after a successful
        /// login does not change which Add branch runs.
        /// </summary>
        Boolean admin_option;
        /// <summary>
        /// Accounts returned by the provider at login. In admin mode, Add replaces this with only
        /// the checked subset before storing it.
        /// </summary>
        List<String> admin_account_users;

        /// <summary>
        /// Filled only for GDrive. In single-user mode it is keyed by drive_id at login. In admin
        /// mode it is keyed by each checked email during Add.
        /// </summary>
        Dictionary<String, DriveService> gdrive_user_service_map;
        /// <summary>
        /// Set by the OneDrive and Dropbox branches. Only OneDrive also sets the expiry. For the
        /// other providers the expiry keeps the DateTime.Now value from the login reset.
        /// </summary>
        String access_token;
        DateTime access_token_expiration_timestamp;
        /// <summary>
        /// Dropbox team members, keyed by the names shown in the list. Add removes the unchecked
        /// names so this map covers the same accounts as admin_account_users.
        /// </summary>
        Dictionary<String, String> dropbox_user_member_id_map;
        /// <summary>
        /// Assigned only by the OneDrive branches. It stays empty for the other providers.
        /// </summary>
        String refresh_token;
        /// <summary>
        /// Credential folder chosen at login. It is stored with the refresh token as the last tuple
        /// item.
        /// </summary>
        String cred_path;

        public frmAddSourceDrive()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closes without touching global state, so drive_added and the connection map are left as
        /// they were.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void frmAddDrive_Load(object sender, EventArgs e)
        {
            this.Text = global_var_func.company_name + " " + global_var_func.product_name;
        }

        /// <summary>
        /// Pushes the box's state onto every list item. Checking or unchecking single items
        /// afterwards does not update this box.
        /// </summary>
        private void selectAllCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (this.selectAllCheckBox.Checked == true)
            {
                foreach (ListViewItem itm in this.userAccountsListView.Items)
                {
                    itm.Checked = true;
                }
            }
            else
            {
                foreach (ListViewItem itm in this.userAccountsListView.Items)
                {
                    itm.Checked = false;
                }
            }
        }

        /// <summary>
        /// Enabling the panel enables both the account list and Select All. Before an admin login
        /// the list is empty.
        /// </summary>
        private void adminOptionCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (this.adminOptionCheckBox.Checked == true)
            {
                this.userAccountsPanel.Enabled = true;
            }
            else
            {
                this.userAccountsPanel.Enabled = false;
            }
        }

        /// <summary>
        /// Runs only after a provider call has returned without throwing. Disabling Login keeps the
        /// fields from this login in place until Add reads them, because another Login click would
        /// reset them.
        /// </summary>
        private void drive_login_completion()
        {
            String caption = global_var_func.company_name + " " + global_var_func.product_name;
            MessageBox.Show("Logged in successfully!\nClick Add to add it to the source drives list", caption, MessageBoxButtons.OK, MessageBoxIcon.Information);

            this.loginButton.Enabled = false;
            this.addButton.Enabled = true;
        }

        private void loginButton_Click(object sender, EventArgs e)
        {
            try
            {
                // All user inputs are read here once. Add works only from these captured values,
                // not from the controls.
                this.drive_option = this.selectDriveComboBox.Text;
                this.drive_id = this.driveIdTextBox.Text;
                this.admin_option = this.adminOptionCheckBox.Checked;
                // Every field is reset so a retry after a rejected attempt starts from empty
                // values. Add packs all of them, so fields a provider does not use are stored as
                // these defaults.
                admin_account_users = new List<String>();

                gdrive_user_service_map = new Dictionary<String, DriveService>();
                access_token = String.Empty;
                access_token_expiration_timestamp = DateTime.Now;
                dropbox_user_member_id_map = new Dictionary<String, String>();


                refresh_token = String.Empty;

                cred_path = String.Empty;

                // The placeholder equals the combo box's initial Text from the designer, so
                // matching it means no provider was picked.
                if (drive_option == "Select any option")
                {
                    String caption = global_var_func.company_name + " " + global_var_func.product_name;
                    MessageBox.Show("Please select a drive first!", caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // License check: outside demo mode, unless allowed_drive is "All", only the
                // matching provider passes. For example, with allowed_drive "OneDrive", choosing
                // "GDrive" shows the message and returns before any login.
                if (global_var_func.license_demo == false)
                {
                    if (global_var_func.allowed_drive != "All")
                    {
                        if (global_var_func.allowed_drive != drive_option)
                        {
                            String caption = global_var_func.company_name + " " + global_var_func.product_name;
                            MessageBox.Show(global_var_func.allowed_drive + " is the only drive option allowed.", caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }
                    }
                }

                // Only an exactly empty string is rejected. Whitespace passes through into the
                // credential path.
                if (drive_id == "")
                {
                    String caption = global_var_func.company_name + " " + global_var_func.product_name;
                    MessageBox.Show("Enter Drive Id!", caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                if (drive_option == "GDrive")
                {
                    if (admin_option == false)
                    {
                        // Each provider and mode pair uses its own subfolder. A drive ID "x"
                        // therefore gives credential_files_path + "\SGDS\x" here but "\SGDA\x" in
                        // admin mode.
                        String individual_credential_path = global_var_func.credential_files_path + @"\SGDS\" + drive_id;
                        DriveService service = google_drive.get_drive_service(drive_id, individual_credential_path, global_var_func.gdrive_client_secret_path);
                        // The single-user service is keyed by the drive ID itself rather than by a
                        // user email.
                        gdrive_user_service_map.Add(drive_id, service);
                        cred_path = individual_credential_path;

                        drive_login_completion();
                    }
                    else
                    {
                        String admin_credential_path = global_var_func.credential_files_path + @"\SGDA\" + drive_id;
                        // Admin mode only fetches the account list here. Per-user services are
                        // created later in Add, and only for the accounts the user checks.
                        admin_account_users = google_drive.get_admin_users(drive_id, admin_credential_path, global_var_func.gdrive_client_secret_path);

                        // The list is cleared before refilling so a repeat admin login does not
                        // show duplicate rows.
                        this.userAccountsListView.Items.Clear();

                        foreach (String admin_user in admin_account_users)
                        {
                            this.userAccountsListView.Items.Add(admin_user);
                        }

                        cred_path = admin_credential_path;

                        drive_login_completion();
                    }
                }
                else if (drive_option == "OneDrive")
                {
                    if (admin_option == false)
                    {
                        String individual_credential_path = global_var_func.credential_files_path + @"\SODS\" + drive_id;
                        // The returned tuple holds, in order, the access token, its expiry and the
                        // refresh token.
                        Tuple<String, DateTime, String> res_tup = onedrive.GetAccessToken(individual_credential_path, global_var_func.onedrive_loopback_host, global_var_func.onedrive_client_id, global_var_func.onedrive_redirect_uri, global_var_func.onedrive_client_secret);
                        access_token = res_tup.Item1;
                        access_token_expiration_timestamp = res_tup.Item2;
                        refresh_token = res_tup.Item3;

                        cred_path = individual_credential_path;

                        drive_login_completion();
                    }
                    else
                    {
                        String admin_credential_path = global_var_func.credential_files_path + @"\SODA\" + drive_id;

                        Tuple<String, DateTime, String> res_tup = onedrive.GetAccessToken(admin_credential_path, global_var_func.onedrive_loopback_host, global_var_func.onedrive_client_id, global_var_func.onedrive_redirect_uri, global_var_func.onedrive_client_secret);
                        access_token = res_tup.Item1;
                        access_token_expiration_timestamp = res_tup.Item2;
                        refresh_token = res_tup.Item3;

                        // The admin account list is fetched with the token just obtained, so it
                        // reflects that signed-in account.
                        admin_account_users = onedrive.get_admin_users(access_token);

                        this.userAccountsListView.Items.Clear();

                        foreach (String admin_user in admin_account_users)
                        {
                            this.userAccountsListView.Items.Add(admin_user);
                        }

                        cred_path = admin_credential_path;

                        drive_login_completion();
                    }

                }
                else if (drive_option == "DropBox")
                {
                    if (admin_option == false)
                    {
                        String individual_credential_path = global_var_func.credential_files_path + @"\SDBS\" + drive_id;
                        // Single-user Dropbox uses dropbox_api_key. The admin branch below uses
                        // dropbox_api_key_business instead.
                        access_token = dropbox.get_access_token(individual_credential_path, global_var_func.dropbox_api_key, global_var_func.dropbox_redirect_uri, global_var_func.dropbox_loopback_host, global_var_func.dropbox_js_redirect_uri);

                        cred_path = individual_credential_path;

                        drive_login_completion();
                    }
                    else
                    {
                        String admin_credential_path = global_var_func.credential_files_path + @"\SDBA\" + drive_id;
                        access_token = dropbox.get_access_token(admin_credential_path, global_var_func.dropbox_api_key_business, global_var_func.dropbox_redirect_uri, global_var_func.dropbox_loopback_host, global_var_func.dropbox_js_redirect_uri);

                        // The list rows are the map's keys. This keeps the row texts identical to
                        // the keys that Add later removes.
                        dropbox_user_member_id_map = dropbox.get_team_members(access_token);
                        admin_account_users = dropbox_user_member_id_map.Keys.ToList();

                        this.userAccountsListView.Items.Clear();

                        foreach (String admin_user in admin_account_users)
                        {
                            this.userAccountsListView.Items.Add(admin_user);
                        }

                        cred_path = admin_credential_path;

                        drive_login_completion();
                    }
                }
            }
            catch (Exception err)
            {
                String caption = global_var_func.company_name + " " + global_var_func.product_name;
                
                // Network failures, whether thrown directly or wrapped as the inner exception,
                // close the dialog without writing to the log. Every other exception reaches the
                // error log below.
                if (frmMain.is_network_error(err))
                {
                    MessageBox.Show("Please check internet connection and try login again", caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.Close();
                }
                else
                {
                    // The log entry is a header line, a timestamp to the minute, and then the full
                    // exception text. Either branch closes the dialog, so the user must reopen it
                    // to retry.
                    File.AppendAllText(global_var_func.error_log_file_path, "Source Drive Login-" + Environment.NewLine + DateTime.Now.ToString("yyyy-MM-dd_HH-mm") + Environment.NewLine + err + Environment.NewLine);
                    MessageBox.Show("An error occured.\n\nPlease try again", caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.Close();
                }
            }
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Uses the admin_option captured at login, not the current checkbox state.
                if (admin_option == false)
                {
                    // The tuple is the layout stored in the map: provider, admin flag, users,
                    // GDrive services, access token, expiry, Dropbox map, and then (refresh token,
                    // credential path) as the eighth item. Changing the order changes what each
                    // ItemN holds for readers of the map.
                    var refresh_token_cred_path = new Tuple<String, String>(refresh_token, cred_path);
                    var con_tup = new Tuple<String, Boolean, List<String>, Dictionary<String, DriveService>, String, DateTime, Dictionary<String, String>, Tuple<String, String>>(drive_option, admin_option, admin_account_users, gdrive_user_service_map, access_token, access_token_expiration_timestamp, dropbox_user_member_id_map, refresh_token_cred_path);

                    // A duplicate ID shows a message and still closes the form, but leaves
                    // drive_added unset. Without this check, Dictionary.Add would throw on the
                    // existing key.
                    if (global_var_func.source_drive_id_connection_map.Keys.ToList().Contains(drive_id))
                    {
                        String caption = global_var_func.company_name + " " + global_var_func.product_name;
                        MessageBox.Show("Drive already present in the source drives list", caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        global_var_func.source_drive_id_connection_map.Add(drive_id, con_tup);

                        // These two globals report to whoever opened the dialog that a drive was
                        // added, and which one.
                        global_var_func.drive_added = true;
                        global_var_func.added_drive_id = drive_id;
                    }
                    this.Close();
                }
                else
                {
                    // Collects the text of every checked row. These texts are the emails or member
                    // names that came from the provider at login.
                    List<String> checked_users = new List<string>();
                    foreach (ListViewItem itm in this.userAccountsListView.Items)
                    {
                        if (itm.Checked == true)
                        {
                            checked_users.Add(itm.Text);
                        }
                    }

                    // With nothing checked, the form stays open so the user can pick accounts and
                    // press Add again.
                    if (checked_users.Count == 0)
                    {
                        String caption = global_var_func.company_name + " " + global_var_func.product_name;
                        MessageBox.Show("Select atleast one user account", caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else if (drive_option == "GDrive")
                    {
                        foreach (String email in checked_users)
                        {
                            // Each checked account gets its own service built from the service
                            // account and the p12 key file, keyed by that email. This replaces the
                            // login credentials for the per-user calls.
                            DriveService service = google_drive.get_drive_service_admin(email, global_var_func.service_account_email, global_var_func.p12_file_secret, global_var_func.gdrive_p12_file_path);
                            gdrive_user_service_map.Add(email, service);
                        }
                        admin_account_users = checked_users;

                        var refresh_token_cred_path = new Tuple<String, String>(refresh_token, cred_path);
                        var con_tup = new Tuple<String, Boolean, List<String>, Dictionary<String, DriveService>, String, DateTime, Dictionary<String, String>, Tuple<String, String>>(drive_option, admin_option, admin_account_users, gdrive_user_service_map, access_token, access_token_expiration_timestamp, dropbox_user_member_id_map, refresh_token_cred_path);

                        if (global_var_func.source_drive_id_connection_map.Keys.ToList().Contains(drive_id))
                        {
                            String caption = global_var_func.company_name + " " + global_var_func.product_name;
                            MessageBox.Show("Drive already present in the source drives list", caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        else
                        {
                            global_var_func.source_drive_id_connection_map.Add(drive_id, con_tup);

                            global_var_func.drive_added = true;
                            global_var_func.added_drive_id = drive_id;
                        }

                        this.Close();
                    }
                    else if (drive_option == "OneDrive")
                    {
                        // OneDrive admin mode keeps the single admin token and only narrows the
                        // stored account list.
                        admin_account_users = checked_users;

                        var refresh_token_cred_path = new Tuple<String, String>(refresh_token, cred_path);
                        var con_tup = new Tuple<String, Boolean, List<String>, Dictionary<String, DriveService>, String, DateTime, Dictionary<String, String>, Tuple<String, String>>(drive_option, admin_option, admin_account_users, gdrive_user_service_map, access_token, access_token_expiration_timestamp, dropbox_user_member_id_map, refresh_token_cred_path);

                        if (global_var_func.source_drive_id_connection_map.Keys.ToList().Contains(drive_id))
                        {
                            String caption = global_var_func.company_name + " " + global_var_func.product_name;
                            MessageBox.Show("Drive already present in the source drives list", caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        else
                        {
                            global_var_func.source_drive_id_connection_map.Add(drive_id, con_tup);

                            global_var_func.drive_added = true;
                            global_var_func.added_drive_id = drive_id;
                        }

                        this.Close();
                    }
                    else if (drive_option == "DropBox")
                    {
                        // The loop walks admin_account_users, not the map, so removing map entries
                        // inside it is allowed. For example, users [a, b, c] with [a, c] checked
                        // removes b from the map.
                        foreach (String email in admin_account_users)
                        {
                            if (checked_users.Contains(email) == false)
                            {
                                dropbox_user_member_id_map.Remove(email);
                            }
                        }

                        admin_account_users = checked_users;

                        var refresh_token_cred_path = new Tuple<String, String>(refresh_token, cred_path);
                        var con_tup = new Tuple<String, Boolean, List<String>, Dictionary<String, DriveService>, String, DateTime, Dictionary<String, String>, Tuple<String, String>>(drive_option, admin_option, admin_account_users, gdrive_user_service_map, access_token, access_token_expiration_timestamp, dropbox_user_member_id_map, refresh_token_cred_path);

                        if (global_var_func.source_drive_id_connection_map.Keys.ToList().Contains(drive_id))
                        {
                            String caption = global_var_func.company_name + " " + global_var_func.product_name;
                            MessageBox.Show("Drive already present in the source drives list", caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        else
                        {
                            global_var_func.source_drive_id_connection_map.Add(drive_id, con_tup);

                            global_var_func.drive_added = true;
                            global_var_func.added_drive_id = drive_id;
                        }

                        this.Close();
                    }
                }
            }
            catch (System.Net.WebException)
            {
                String caption = global_var_func.company_name + " " + global_var_func.product_name;
                MessageBox.Show("Please check internet connection and try adding again", caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.Close();
            }
            catch (Exception exc)
            {
                // Same log format as the login handler, with a different header line.
                File.AppendAllText(global_var_func.error_log_file_path, "Source Drive Add-" + Environment.NewLine + DateTime.Now.ToString("yyyy-MM-dd_HH-mm") + Environment.NewLine + exc + Environment.NewLine);
                String caption = global_var_func.company_name + " " + global_var_func.product_name;
                MessageBox.Show("An error occured.\n\nPlease try again", caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.Close();
            }
        }

        /// <summary>
        /// Opens the administrator help page through Process.Start. The dialog's fields and
        /// controls are unchanged.
        /// </summary>
        private void adminOptionHelpButton_Click(object sender, EventArgs e)
        {
            Process.Start("https://www.vendor.example/help/drive-administrator-settings.html");
        }
    }
}
