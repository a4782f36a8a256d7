/*
 * Runs the main window of a cloud-drive copier. Source drives come from a dialog, and a background
 * thread loads their folders and files into a checkable tree. Destination drives are added to a
 * drop-down column of the grid, and a background worker then copies the checked files one grid row
 * at a time. State passes through static global_var_func fields: the add dialogs leave
 * drive_added, added_drive_id and the connection maps behind, and the Migrate click stores the
 * filters and the source-to-destination pairing. Each row first calls the update_current_ methods,
 * and migrate_user_node then reads the cur_src_ and cur_dest_ fields. Tree nodes are keyed by
 * drive id or user name, and those keys index the connection maps.
 */
using Google.Apis.Drive.v2;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Dropbox.Api;

namespace Cloud_Drive_Migrator
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Signature of the node-adding callback that the tree walks pass back to the form.
        /// </summary>
        public delegate void TreeviewDelegateType(TreeNode node, TreeNode parent_node);

        /// <summary>
        /// Adds node under parent_node. The tree walks run on a worker thread and call it through
        /// the tree view's Invoke.
        /// </summary>
        public static TreeviewDelegateType treeviewDelegate = (node, parent_node) => parent_node.Nodes.Add(node);

        public frmMain()
        {
            InitializeComponent();

            // The product folder under the user's application data holds both the credential files
            // and the error log; CreateDirectory does nothing if the folder already exists.
            string product_folder_path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), global_var_func.product_folder_name);
            Directory.CreateDirectory(product_folder_path);
            global_var_func.credential_files_path = product_folder_path;
            global_var_func.error_log_file_path = Path.Combine(product_folder_path, "error_log.txt");

            // Source tuple parts used here: Item1 is the drive type ("GDrive", "OneDrive" or
            // "DropBox"), Item2 is the Administrator option, Item3 lists the selected users, Item4
            // maps a node name to its Google Drive service, Item5 is the access token given to
            // Dropbox clients, and Item7 maps a user to a Dropbox team member id.
            global_var_func.source_drive_id_connection_map = new Dictionary<string, Tuple<string, bool, List<string>, Dictionary<string, DriveService>, string, DateTime, Dictionary<string, string>, Tuple<string, string>>>();
            global_var_func.destination_drive_id_connection_map = new Dictionary<string, Tuple<string, DriveService, string, DateTime, Tuple<string, string>>>();
            global_var_func.source_drive_destination_drive_map = new Dictionary<string, string>();
            global_var_func.file_types_to_include = new List<string>();

            // A System.Timers.Timer raises Elapsed on a thread-pool thread, so its handler writes
            // to the grid through BeginInvoke.
            global_var_func.duration_timer = new System.Timers.Timer(1000);
            global_var_func.duration_timer.Elapsed += duration_timer_Elapsed;

            // This program activates no licence, so every run is the demo and the demo cap in
            // migration applies.
            global_var_func.license_demo = true;
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            this.Text = global_var_func.company_name + " " + global_var_func.product_name + " " + global_var_func.version;
        }

        /// <summary>
        /// Title for every message box, without the version that the window title adds.
        /// </summary>
        private static String caption
        {
            get { return global_var_func.company_name + " " + global_var_func.product_name; }
        }

        internal static bool is_network_error(Exception err)
        {
            // Only the exception itself and its direct inner exception are tested; a network error
            // wrapped two levels deep counts as an ordinary error.
            return err is System.Net.WebException || err is System.Net.Sockets.SocketException
                || err.InnerException is System.Net.WebException || err.InnerException is System.Net.Sockets.SocketException;
        }

        /// <summary>
        /// Checking or clearing a node does the same to everything under it.
        /// </summary>
        private void sourceDrivesTreeView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Setting a child's Checked raises this handler again for that child, so the change
            // moves down one level at a time.
            foreach (TreeNode child in e.Node.Nodes)
            {
                // A child that already has the state raises no event of its own, so its subtree is
                // walked here.
                if (child.Checked == e.Node.Checked)
                    sourceDrivesTreeView_AfterCheck(sender, new TreeViewEventArgs(child));
                else
                    child.Checked = e.Node.Checked;
            }
        }

        private void addSourceDriveButton_Click(object sender, EventArgs e)
        {
            // The flag is cleared first, so a dialog that is closed without adding a drive leaves
            // it false and nothing is added.
            global_var_func.drive_added = false;
            using (frmAddSourceDrive add_drive_form = new frmAddSourceDrive())
            {
                add_drive_form.ShowDialog(this);
            }
            if (global_var_func.drive_added == false)
                return;

            string drive_id = global_var_func.added_drive_id;
            // This relies on the dialog having stored an entry under added_drive_id; otherwise the
            // indexer throws KeyNotFoundException.
            var con_tup = global_var_func.source_drive_id_connection_map[drive_id];

            TreeNode drive_node = new TreeNode(drive_id);
            // The node's Name is the key that migrationBackgroundWorker_DoWork uses to find this
            // drive in the tree.
            drive_node.Name = drive_id;
            // Any type other than GDrive or OneDrive gets the Dropbox icon.
            if (con_tup.Item1 == "GDrive")
                drive_node.ImageIndex = drive_node.SelectedImageIndex = global_var_func.gdrive_image_index;
            else if (con_tup.Item1 == "OneDrive")
                drive_node.ImageIndex = drive_node.SelectedImageIndex = global_var_func.onedrive_image_index;
            else
                drive_node.ImageIndex = drive_node.SelectedImageIndex = global_var_func.dropbox_image_index;

            // An Administrator drive gets one node per selected user, and each user's files go
            // under that user's node.
            List<TreeNode> user_nodes = new List<TreeNode>();
            if (con_tup.Item2 == true)
            {
                foreach (String user in con_tup.Item3)
                {
                    TreeNode user_node = new TreeNode(user);
                    // The user name as node Name is the key into the per-user service and
                    // member-id maps.
                    user_node.Name = user;
                    user_node.ImageIndex = user_node.SelectedImageIndex = global_var_func.drives_image_index;
                    drive_node.Nodes.Add(user_node);
                    user_nodes.Add(user_node);
                }
            }
            else
            {
                // Without the Administrator option, the drive node itself is the only user node,
                // so the per-user maps are looked up by the drive id.
                user_nodes.Add(drive_node);
            }
            this.sourceDrivesTreeView.Nodes.Add(drive_node);
            // Cell 0 is the source id and cell 1 the destination, null until one is picked, which
            // migrateButton_Click checks; cell 3 receives the elapsed time from
            // duration_timer_Elapsed.
            this.exportDataGridView.Rows.Add(drive_id, null, "0", "");

            // The walk makes network calls, so it runs off the UI thread; as a background thread
            // it does not keep the process alive when the window closes.
            new Thread(() => fill_source_drive_tree(drive_id, user_nodes)) { IsBackground = true }.Start();
        }

        /// <summary>
        /// A Dropbox client for the drive, or for one member of an Administrator (team) drive.
        /// </summary>
        private static DropboxClient get_dropbox_client(string access_token, bool admin_option, Dictionary<string, string> member_id_map, string user)
        {
            if (admin_option == true)
                return new DropboxTeamClient(access_token).AsMember(member_id_map[user]);
            return new DropboxClient(access_token);
        }

        /// <summary>
        /// Runs on a worker thread: walks the drive, or each selected user's drive, and adds what
        /// it finds under that user's node.
        /// </summary>
        private void fill_source_drive_tree(string drive_id, List<TreeNode> user_nodes)
        {
            try
            {
                var con_tup = global_var_func.source_drive_id_connection_map[drive_id];
                // One failure stops the walk for the remaining users, but nodes already added stay
                // in the tree.
                foreach (TreeNode user_node in user_nodes)
                {
                    if (con_tup.Item1 == "GDrive")
                    {
                        // "root" is the Google Drive alias for the top folder of that user's
                        // drive.
                        google_drive.create_google_drive_hierarchy(con_tup.Item4[user_node.Name], "root", user_node, this);
                    }
                    else if (con_tup.Item1 == "OneDrive")
                    {
                        // The walk reads the access token from the cur_src_ fields.
                        global_var_func.update_current_source_drive_stats(drive_id);
                        // Path prefix for the walk, e.g. user "alex" gives "users/alex/", and a
                        // non-Administrator drive gives "me/".
                        string drive_user = con_tup.Item2 ? "users/" + user_node.Name + "/" : "me/";
                        onedrive.create_onedrive_hierarchy(drive_id, drive_user, "root/", user_node, this);
                    }
                    else if (con_tup.Item1 == "DropBox")
                    {
                        // An empty path means the Dropbox root.
                        dropbox.create_dropbox_hierarchy(get_dropbox_client(con_tup.Item5, con_tup.Item2, con_tup.Item7, user_node.Name), "", user_node, this);
                    }
                }
            }
            catch (Exception err)
            {
                if (is_network_error(err))
                {
                    // Invoke shows the message on the UI thread because this method runs on the
                    // worker thread.
                    this.Invoke((Action)(() => MessageBox.Show("Please check internet connection and try adding again", caption, MessageBoxButtons.OK, MessageBoxIcon.Information)));
                }
                else
                {
                    // Each log entry holds a header, the time to the minute and the full exception
                    // text, including its stack trace.
                    File.AppendAllText(global_var_func.error_log_file_path, "Source Drive Hierarchy-" + Environment.NewLine + DateTime.Now.ToString("yyyy-MM-dd_HH-mm") + Environment.NewLine + err + Environment.NewLine);
                    this.Invoke((Action)(() => MessageBox.Show("An error occured.\n\nPlease try again", caption, MessageBoxButtons.OK, MessageBoxIcon.Information)));
                }
            }
        }

        private void addDestinationDriveButton_Click(object sender, EventArgs e)
        {
            global_var_func.drive_added = false;
            using (frmAddDestinationDrive add_drive_form = new frmAddDestinationDrive())
            {
                add_drive_form.ShowDialog(this);
            }
            // Each source row can then pick the new drive as its destination.
            if (global_var_func.drive_added == true)
                this.destinationDriveColumn.Items.Add(global_var_func.added_drive_id);
        }

        /// <summary>
        /// Counts checked nodes that carry the file icon and recurses into every child, checked or
        /// not; e.g. a checked folder holding three checked files counts 3, not 4.
        /// </summary>
        private static int count_checked_files(TreeNodeCollection nodes)
        {
            int count = 0;
            foreach (TreeNode node in nodes)
            {
                if (node.ImageIndex == global_var_func.file_image_index && node.Checked == true)
                    count++;
                count += count_checked_files(node.Nodes);
            }
            return count;
        }

        private void migrateButton_Click(object sender, EventArgs e)
        {
            if (this.exportDataGridView.Rows.Count == 0)
            {
                MessageBox.Show("Please add a source drive first!", caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Rebuilt on every click, so pairings from an earlier run do not carry over.
            global_var_func.source_drive_destination_drive_map = new Dictionary<string, string>();
            foreach (DataGridViewRow row in this.exportDataGridView.Rows)
            {
                if (row.Cells[1].Value == null)
                {
                    MessageBox.Show("Please select a destination drive for " + row.Cells[0].Value, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                global_var_func.source_drive_destination_drive_map[(string)row.Cells[0].Value] = (string)row.Cells[1].Value;
            }

            // The total becomes the progress bar maximum and the denominator shown in the label.
            global_var_func.files_checked_count = count_checked_files(this.sourceDrivesTreeView.Nodes);
            if (global_var_func.files_checked_count == 0)
            {
                MessageBox.Show("Please select the files to migrate!", caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Both dates are whole days: a file created at any time on the last day is kept.
            global_var_func.date_filter = this.dateFilterCheckBox.Checked;
            global_var_func.from_creation_date = this.fromDateTimePicker.Value.Date;
            // Adding one day and subtracting one tick gives the last instant of the chosen day.
            global_var_func.to_creation_date = this.toDateTimePicker.Value.Date.AddDays(1).AddTicks(-1);

            // Entries such as "PDF, docx" become ".pdf" and ".docx", the form migration compares.
            global_var_func.file_types_filter = this.fileTypesFilterCheckBox.Checked;
            // E.g. " PDF; .Docx,,txt" splits into "PDF", ".Docx" and "txt", which become ".pdf",
            // ".docx" and ".txt"; empty text gives an empty list.
            global_var_func.file_types_to_include = this.fileTypesTextBox.Text
                .Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(ext => "." + ext.Trim().TrimStart('.').ToLower()).ToList();

            global_var_func.stop_migration = false;
            global_var_func.files_processed_count = 0;
            this.migrationProgressBar.Maximum = global_var_func.files_checked_count;
            this.migrationProgressBar.Value = 0;
            this.progressLabel.Text = "0 of " + global_var_func.files_checked_count + " files";
            // Disabling Migrate keeps a second RunWorkerAsync from starting while the worker is
            // busy, which would throw InvalidOperationException.
            this.migrateButton.Enabled = false;
            this.stopButton.Enabled = true;
            this.migrationBackgroundWorker.RunWorkerAsync();
        }

        private void stopButton_Click(object sender, EventArgs e)
        {
            // The copy functions check this flag before each item, so the run ends after the
            // current file.
            global_var_func.stop_migration = true;
            // migrationBackgroundWorker_DoWork also tests the flag before each grid row, so later
            // drives are not started.
            this.stopButton.Enabled = false;
        }

        private void duration_timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Whole seconds since the row started; 3725 seconds is shown as "01:02:05".
            global_var_func.current_drive_duration_seconds = (long)(DateTime.Now - global_var_func.current_drive_start_time).TotalSeconds;
            // current_drive_num is 1-based, so this is the grid row of the running drive.
            int row_index = global_var_func.current_drive_num - 1;
            string duration = TimeSpan.FromSeconds(global_var_func.current_drive_duration_seconds).ToString();
            // BeginInvoke posts the update without waiting, so neither the timer thread nor the
            // worker blocks on the UI.
            this.BeginInvoke((Action)(() => this.exportDataGridView.Rows[row_index].Cells[3].Value = duration));
        }

        private void migrationBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Rows are processed in grid order, and a Stop click ends the loop before the next
            // row.
            for (int row_index = 0; row_index < this.exportDataGridView.Rows.Count && global_var_func.stop_migration == false; row_index++)
            {
                string src_drive_id = (string)this.exportDataGridView.Rows[row_index].Cells[0].Value;
                string dest_drive_id = global_var_func.source_drive_destination_drive_map[src_drive_id];

                global_var_func.current_drive_num = row_index + 1;
                global_var_func.current_drive_document_count = 0;
                // The start time, count and duration are reset for each row so the timer reports
                // per drive.
                global_var_func.current_drive_start_time = DateTime.Now;
                global_var_func.current_drive_duration_seconds = 0;
                global_var_func.duration_timer.Start();
                try
                {
                    // These fill the cur_src_ and cur_dest_ fields that migrate_user_node reads,
                    // so they must run before it.
                    global_var_func.update_current_source_drive_stats(src_drive_id);
                    global_var_func.update_current_destination_drive_stats(dest_drive_id);
                    // Folder ids are remembered per destination path for one source drive only.
                    global_var_func.destination_folder_path_id_map = new Dictionary<string, string>();

                    TreeNode drive_node = this.sourceDrivesTreeView.Nodes[src_drive_id];
                    // ToList takes a snapshot of the user nodes; with the Administrator option
                    // each child of the drive node is one user.
                    IEnumerable<TreeNode> user_nodes = global_var_func.cur_src_admin_option ? drive_node.Nodes.Cast<TreeNode>().ToList() : new List<TreeNode> { drive_node };
                    foreach (TreeNode user_node in user_nodes)
                    {
                        migrate_user_node(src_drive_id, dest_drive_id, user_node);
                    }
                }
                finally
                {
                    // The final direct call writes the closing duration even when a copy throws;
                    // the exception then ends the whole run and arrives in RunWorkerCompleted as
                    // e.Error.
                    global_var_func.duration_timer.Stop();
                    duration_timer_Elapsed(null, null);
                }
            }
        }

        /// <summary>
        /// Calls the copy function for the current source and destination drive types with the
        /// node of the drive, or of one user of an Administrator drive.
        /// </summary>
        private void migrate_user_node(string src_drive_id, string dest_drive_id, TreeNode user_node)
        {
            // The node Name is the user name for Administrator drives and the drive id otherwise.
            string user = user_node.Name;
            string separator = global_var_func.path_separator;
            string dest_type = global_var_func.cur_dest_drive_type;
            DriveService dest_service = global_var_func.cur_dest_gdrive_service;

            if (global_var_func.cur_src_drive_type == "GDrive")
            {
                // Each copy call starts at an empty path and builds destination paths with the
                // shared separator.
                DriveService src_service = global_var_func.cur_src_gdrive_user_service_map[user];
                // A destination type other than GDrive or DropBox is treated as OneDrive; a new
                // Dropbox client is made from the destination token for each user node.
                if (dest_type == "GDrive")
                    migration.migrate_gdrive_to_gdrive_data(src_service, dest_service, user_node, "", separator, this);
                else if (dest_type == "DropBox")
                    migration.migrate_gdrive_to_dropbox_data(src_service, new DropboxClient(global_var_func.cur_dest_access_token), user_node, "", separator, this);
                else
                    migration.migrate_gdrive_to_onedrive_data(src_service, dest_drive_id, user_node, "", separator, this);
            }
            else if (global_var_func.cur_src_drive_type == "OneDrive")
            {
                // Same prefix rule as in fill_source_drive_tree.
                string src_drive_user = global_var_func.cur_src_admin_option ? "users/" + user + "/" : "me/";
                if (dest_type == "GDrive")
                    migration.migrate_onedrive_to_gdrive_data(src_drive_id, src_drive_user, dest_service, user_node, "", separator, this);
                else if (dest_type == "DropBox")
                    migration.migrate_onedrive_to_dropbox_data(src_drive_id, src_drive_user, new DropboxClient(global_var_func.cur_dest_access_token), user_node, "", separator, this);
                else
                    migration.migrate_onedrive_to_onedrive_data(src_drive_id, src_drive_user, dest_drive_id, user_node, "", separator, this);
            }
            else
            {
                // Any source type other than GDrive or OneDrive is treated as Dropbox.
                DropboxClient src_client = get_dropbox_client(global_var_func.cur_src_access_token, global_var_func.cur_src_admin_option, global_var_func.cur_src_dropbox_user_member_id_map, user);
                if (dest_type == "GDrive")
                    migration.migrate_dropbox_to_gdrive_data(src_client, dest_service, user_node, "", separator, this);
                else if (dest_type == "DropBox")
                    migration.migrate_dropbox_to_dropbox_data(src_client, new DropboxClient(global_var_func.cur_dest_access_token), user_node, "", separator, this);
                else
                    migration.migrate_dropbox_to_onedrive_data(src_client, dest_drive_id, user_node, "", separator, this);
            }
        }

        private void migrationBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ProgressPercentage carries a file count, not a percent; clamping keeps Value within
            // Maximum, since a larger value would throw ArgumentOutOfRangeException.
            this.migrationProgressBar.Value = Math.Min(e.ProgressPercentage, this.migrationProgressBar.Maximum);
            this.progressLabel.Text = e.ProgressPercentage + " of " + global_var_func.files_checked_count + " files";
        }

        /// <summary>
        /// Runs on the UI thread after DoWork returns or throws, so the buttons are restored in
        /// both cases.
        /// </summary>
        private void migrationBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.migrateButton.Enabled = true;
            this.stopButton.Enabled = false;
            // A Stop click ends DoWork without an exception, so it is reported as finished with
            // the count so far.
            if (e.Error != null)
            {
                // Same log format as the tree walk, with a "Migration-" header.
                File.AppendAllText(global_var_func.error_log_file_path, "Migration-" + Environment.NewLine + DateTime.Now.ToString("yyyy-MM-dd_HH-mm") + Environment.NewLine + e.Error + Environment.NewLine);
                MessageBox.Show("Migration stopped: " + e.Error.Message + "\n\n" + global_var_func.files_processed_count + " files were migrated", caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show("Migration finished!\n\n" + global_var_func.files_processed_count + " files were migrated", caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
