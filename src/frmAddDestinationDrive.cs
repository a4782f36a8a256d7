/*
 * Logs in to one destination drive chosen in the combo box and, on Add, records its connection in
 * global_var_func.destination_drive_id_connection_map under the entered drive id. Login first
 * resets the connection fields, then checks the selection, the license limit and the id, and calls
 * the matching provider login with a credential folder per drive id. On success, Login is disabled
 * and Add enabled; Add is disabled in the designer, so it can only run after a successful login.
 * Add either stores the drive and flags it for the caller or warns of a duplicate, and closes the
 * form in both cases.
 */
using Google.Apis.Drive.v2;
using System;
using System.Windows.Forms;
using System.IO;

namespace Cloud_Drive_Migrator
{
    public partial class frmAddDestinationDrive : Form
    {
        /// <summary>
        /// These fields hold the result of the last login; Add stores them as the destination
        /// drive's connection.
        /// </summary>
        String drive_id;
        String drive_option;

        /// <summary>
        /// Only GDrive fills gdrive_service, only OneDrive fills the expiration and refresh token,
        /// and DropBox fills only access_token.
        /// </summary>
        DriveService gdrive_service;
        String access_token;
        DateTime access_token_expiration_timestamp;
        String refresh_token;
        String cred_path;

        public frmAddDestinationDrive()
        {
            InitializeComponent();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void frmAddDrive_Load(object sender, EventArgs e)
        {
            this.Text = global_var_func.company_name + " " + global_var_func.product_name;
        }

        private void loginButton_Click(object sender, EventArgs e)
        {
            String caption = global_var_func.company_name + " " + global_var_func.product_name;
            try
            {
                this.drive_option = this.selectDriveComboBox.Text;
                this.drive_id = this.driveIdTextBox.Text;
                // Resetting before each attempt keeps values from an earlier provider out of the
                // tuple Add stores; after a GDrive login, for example, access_token stays empty
                // and the expiration stays at the login time.
                gdrive_service = null;
                access_token = String.Empty;
                access_token_expiration_timestamp = DateTime.Now;
                refresh_token = String.Empty;
                cred_path = String.Empty;

                // This is the combo box's initial text from the designer, so a form where nothing
                // was picked is rejected here.
                if (drive_option == "Select any option")
                {
                    MessageBox.Show("Please select a drive first!", caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // Skipped in demo mode; otherwise allowed_drive must be "All" or equal the option
                // text, so allowed_drive "OneDrive" rejects "DropBox".
                if (global_var_func.license_demo == false && global_var_func.allowed_drive != "All" && global_var_func.allowed_drive != drive_option)
                {
                    MessageBox.Show(global_var_func.allowed_drive + " is the only drive option allowed.", caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // Only an exact empty string is rejected; the id also becomes the last folder of
                // cred_path.
                if (drive_id == "")
                {
                    MessageBox.Show("Enter Drive Id!", caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // Destination credentials keep folders of their own (D = Destination), apart from
                // the source ones of the same id.
                if (drive_option == "GDrive")
                {
                    cred_path = global_var_func.credential_files_path + @"\DGDS\" + drive_id;
                    gdrive_service = google_drive.get_drive_service(drive_id, cred_path, global_var_func.gdrive_client_secret_path);
                }
                else if (drive_option == "OneDrive")
                {
                    cred_path = global_var_func.credential_files_path + @"\DODS\" + drive_id;
                    Tuple<String, DateTime, String> res_tup = onedrive.GetAccessToken(cred_path, global_var_func.onedrive_loopback_host, global_var_func.onedrive_client_id, global_var_func.onedrive_redirect_uri, global_var_func.onedrive_client_secret);
                    access_token = res_tup.Item1;
                    access_token_expiration_timestamp = res_tup.Item2;
                    refresh_token = res_tup.Item3;
                }
                else if (drive_option == "DropBox")
                {
                    cred_path = global_var_func.credential_files_path + @"\DDBS\" + drive_id;
                    // Returns the token saved under cred_path if there is one; otherwise it opens
                    // the browser and blocks until the redirect arrives.
                    access_token = dropbox.get_access_token(cred_path, global_var_func.dropbox_api_key, global_var_func.dropbox_redirect_uri, global_var_func.dropbox_loopback_host, global_var_func.dropbox_js_redirect_uri);
                }
                else
                {
                    // Any other combo text returns without a message, and the Login and Add
                    // buttons stay as they are.
                    return;
                }

                MessageBox.Show("Logged in successfully!\nClick Add to add it to the destination drives list", caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.loginButton.Enabled = false;
                this.addButton.Enabled = true;
            }
            catch (Exception err)
            {
                // Only non-network errors are appended to the error log, with a timestamp. Either
                // way the form closes, so nothing is added.
                if (frmMain.is_network_error(err))
                {
                    MessageBox.Show("Please check internet connection and try login again", caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    File.AppendAllText(global_var_func.error_log_file_path, "Destination Drive Login-" + Environment.NewLine + DateTime.Now.ToString("yyyy-MM-dd_HH-mm") + Environment.NewLine + err + Environment.NewLine);
                    MessageBox.Show("An error occured.\n\nPlease try again", caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                this.Close();
            }
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            // Duplicates are matched by drive id alone, so the same id under another provider is
            // also refused.
            if (global_var_func.destination_drive_id_connection_map.ContainsKey(drive_id))
            {
                String caption = global_var_func.company_name + " " + global_var_func.product_name;
                MessageBox.Show("Drive already present in the destination drives list", caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                var refresh_token_cred_path = new Tuple<String, String>(refresh_token, cred_path);
                // Readers of the map take the parts by position: option, Drive service, access
                // token, expiration, then the refresh token and cred_path pair.
                global_var_func.destination_drive_id_connection_map.Add(drive_id, new Tuple<String, DriveService, String, DateTime, Tuple<String, String>>(drive_option, gdrive_service, access_token, access_token_expiration_timestamp, refresh_token_cred_path));

                // These tell the code that opened this form which drive was added once it closes.
                global_var_func.drive_added = true;
                global_var_func.added_drive_id = drive_id;
            }
            this.Close();
        }
    }
}
