/*
 * Checks the source-drive side of the main window: the start state, the add-source dialog's
 * guards, how each service's single-user and administrator drives fill the tree and grid,
 * duplicate refusal and token refresh. Each test seeds accounts, then inside Run drives the
 * dialogs through the Gui helpers. It compares Tree(), a list of slash-joined node paths from each
 * drive id down, with expected lists. The messages shown to the user build up in messages in
 * order, so several tests assert the exact sequence. The administrator tests seed 100 or 1000
 * extra users, and every one must be listed, in order, after the named ones.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Cloud_Drive_Migrator.Tests
{
    public class SourceDriveTests : Gui
    {
        [Fact]
        public void Start_opens_the_main_window_as_the_demo()
        {
            Run(() =>
            {
                // A fresh start uses the demo licence and has no connected sources.
                Assert.Equal("BelvoTo Cloud Drive Migrator v1.0", main.Text);
                Assert.True(global_var_func.license_demo);
                Assert.Empty(global_var_func.source_drive_id_connection_map);
            });
        }

        [Fact]
        public void Login_refuses_no_drive_no_id_and_a_drive_the_licence_does_not_allow_and_logs_a_failed_sign_in()
        {
            Directory.CreateDirectory(root);
            // OnDialog opens the dialog with the main window's add button and runs the callback
            // against it.
            Run(() => OnDialog<frmAddSourceDrive>(() => Click(main, "addSourceDriveButton"), dialog =>
            {
                var combo = Field<ImageComboBox.ImageComboBox>(dialog, "selectDriveComboBox");
                // The first three login clicks each meet a different guard in turn: no drive
                // picked, no id typed, then a drive the licence does not allow. Index 0 is GDrive
                // while only OneDrive is allowed.
                Click(dialog, "loginButton");
                combo.SelectedIndex = 0;
                Assert.Equal("GDrive", combo.Text);
                Click(dialog, "loginButton");
                global_var_func.license_demo = false;
                global_var_func.allowed_drive = "OneDrive";
                Click(dialog, "loginButton");
                // A refused login leaves Add disabled.
                Assert.False(Field<Button>(dialog, "addButton").Enabled);
                // No sign-in was made for this id, and no browser can open here.
                combo.SelectedIndex = 2;
                Field<TextBox>(dialog, "driveIdTextBox").Text = "nobody@corp.example";
                Click(dialog, "loginButton");
                Assert.Equal(new[] { "Please select a drive first!", "Enter Drive Id!", "OneDrive is the only drive option allowed.", "An error occured.\n\nPlease try again" }, messages);
                // The failed sign-in is logged under a "Source Drive Login-" prefix, and the
                // dialog closes.
                Assert.StartsWith("Source Drive Login-", File.ReadAllText(global_var_func.error_log_file_path));
                Assert.False(dialog.Visible);
            }));
        }

        [Fact]
        public void GDrive_and_DropBox_single_user_drives_fill_the_tree_and_checking_a_folder_checks_its_files()
        {
            // The .gdoc file appears in the tree as "Plan", without an extension.
            Account("gdrive", "alice@corp.example", "Docs/a.pdf", "Docs/2020/b.txt", "Plan.gdoc");
            Account("dropbox", "carol@team.example", "Photos/p1.jpg", "Photos/Trips/p2.jpg");
            Run(() =>
            {
                AddSource("GDrive", "alice@corp.example");
                Assert.Equal("Logged in successfully!\nClick Add to add it to the source drives list", messages[0]);
                AddSource("DropBox", "carol@team.example");
                WaitForTree("alice@corp.example/Docs/2020/b.txt", "carol@team.example/Photos/Trips/p2.jpg");

                // The paths are depth-first, with each parent before its children and siblings in
                // ordinal order.
                Assert.Equal(new[] { "alice@corp.example", "alice@corp.example/Docs", "alice@corp.example/Docs/2020", "alice@corp.example/Docs/2020/b.txt", "alice@corp.example/Docs/a.pdf", "alice@corp.example/Plan",
                    "carol@team.example", "carol@team.example/Photos", "carol@team.example/Photos/Trips", "carol@team.example/Photos/Trips/p2.jpg", "carol@team.example/Photos/p1.jpg" }, Tree());
                // Each source adds one grid row, with its id in column 0, in the order the sources
                // were added.
                Assert.Equal(new[] { "alice@corp.example", "carol@team.example" }, main.exportDataGridView.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value));

                // Checking a folder checks every descendant, but not Plan at the drive root.
                // Unchecking clears the descendants again.
                Node("alice@corp.example/Docs").Checked = true;
                Assert.True(Node("alice@corp.example/Docs/2020/b.txt").Checked);
                Assert.True(Node("alice@corp.example/Docs/a.pdf").Checked);
                Assert.False(Node("alice@corp.example/Plan").Checked);
                Node("alice@corp.example/Docs").Checked = false;
                Assert.False(Node("alice@corp.example/Docs/2020/b.txt").Checked);
            });
        }

        [Fact]
        public void A_drive_already_in_the_list_is_not_added_twice()
        {
            Account("onedrive", "erin@corp.example", "Work/w1.docx");
            Run(() =>
            {
                AddSource("OneDrive", "erin@corp.example");
                // The re-add waits for the first tree, so the duplicate check sees a finished
                // entry.
                WaitForTree("erin@corp.example/Work/w1.docx");
                AddSource("OneDrive", "erin@corp.example");
                // The duplicate is refused with a message, and the grid keeps a single row.
                Assert.Equal("Drive already present in the source drives list", messages.Last());
                Assert.Equal(1, main.exportDataGridView.Rows.Count);
            });
        }

        [Fact]
        public void GDrive_administrator_lists_the_domain_users_and_adds_only_the_checked_ones()
        {
            Account("gdrive", "admin@corp.example");
            Account("gdrive", "bob@corp.example", "Bob/b1.txt");
            Account("gdrive", "dan@corp.example", "Dan/d1.txt");
            // This account is in another domain, and the listing below leaves it out.
            Account("gdrive", "eve@other.example", "Eve/e1.txt");
            string[] more_than_a_page = Enumerable.Range(0, 100).Select(i => "u" + i.ToString("000") + "@corp.example").ToArray();
            foreach (string user in more_than_a_page)
                Account("gdrive", user);
            Run(() =>
            {
                AddAdminSource("GDrive", "admin@corp.example", dialog =>
                {
                    // The listing holds only the administrator's domain: the named accounts first,
                    // then all 100 extra users.
                    Assert.Equal(new[] { "admin@corp.example", "bob@corp.example", "dan@corp.example" }.Concat(more_than_a_page), ListedUsers(dialog));
                    Click(dialog, "addButton");
                    // Add with no user checked is refused, and the callback then checks one user
                    // so the dialog can finish.
                    Assert.Equal("Select atleast one user account", messages.Last());
                    CheckUsers(dialog, "bob@corp.example");
                });
                WaitForTree("admin@corp.example/bob@corp.example/Bob/b1.txt");
                // Only the checked user appears under the administrator; the unchecked user with
                // files is absent.
                Assert.Equal(new[] { "admin@corp.example", "admin@corp.example/bob@corp.example", "admin@corp.example/bob@corp.example/Bob", "admin@corp.example/bob@corp.example/Bob/b1.txt" }, Tree());
            });
        }

        [Fact]
        public void DropBox_administrator_keeps_only_the_checked_members()
        {
            Account("dropbox", "boss@team.example");
            Account("dropbox", "fay@team.example", "Fay/f1.txt");
            Account("dropbox", "gil@team.example", "Gil/g1.txt");
            string[] more_than_a_page = Enumerable.Range(0, 1000).Select(i => "u" + i.ToString("0000") + "@team.example").ToArray();
            foreach (string user in more_than_a_page)
                Account("dropbox", user);
            Run(() =>
            {
                AddAdminSource("DropBox", "boss@team.example", dialog =>
                {
                    Assert.Equal(new[] { "boss@team.example", "fay@team.example", "gil@team.example" }.Concat(more_than_a_page), ListedUsers(dialog));
                    CheckUsers(dialog, "gil@team.example");
                });
                WaitForTree("boss@team.example/gil@team.example/Gil/g1.txt");
                Assert.Equal(new[] { "boss@team.example", "boss@team.example/gil@team.example", "boss@team.example/gil@team.example/Gil", "boss@team.example/gil@team.example/Gil/g1.txt" }, Tree());
                // The seventh item of the connection entry is keyed by member id and holds only
                // the checked member.
                Assert.Equal(new[] { "gil@team.example" }, global_var_func.source_drive_id_connection_map["boss@team.example"].Item7.Keys);
            });
        }

        [Fact]
        public void OneDrive_single_user_and_administrator_drives_fill_the_tree()
        {
            string[] more_than_a_page = Enumerable.Range(0, 201).Select(i => "erin@corp.example/Work/Many/f" + i.ToString("000") + ".txt").ToArray();
            // The drive id is 17 characters, so Substring(18) drops it and the following slash,
            // turning the expected tree paths back into paths inside the account.
            string erin = Account("onedrive", "erin@corp.example", new[] { "Work/w1.docx", "Work/Old/w0.xlsx" }.Concat(more_than_a_page.Select(f => f.Substring(18))).ToArray());
            using (var over_2_gb = File.Create(Path.Combine(erin, "Work", "big.iso")))
                over_2_gb.SetLength(3L << 30);
            Account("onedrive", "admin@corp.example");
            Account("onedrive", "hal@corp.example", "Hal/h1.txt");
            Account("onedrive", "ivy@else.example", "Ivy/i1.txt");
            string[] more_than_a_page_of_users = Enumerable.Range(0, 100).Select(i => "u" + i.ToString("000") + "@corp.example").ToArray();
            foreach (string user in more_than_a_page_of_users)
                Account("onedrive", user);
            Run(() =>
            {
                AddSource("OneDrive", "erin@corp.example");
                // The walk reads the current source's token, so the next drive waits for it.
                WaitForTree("erin@corp.example/Work/w1.docx");
                AddAdminSource("OneDrive", "admin@corp.example", dialog =>
                {
                    // The earlier single-user account is in the same domain, so it is listed too;
                    // the other-domain account is not.
                    Assert.Equal(new[] { "admin@corp.example", "erin@corp.example", "hal@corp.example" }.Concat(more_than_a_page_of_users), ListedUsers(dialog));
                    CheckUsers(dialog, "hal@corp.example");
                });
                WaitForTree("admin@corp.example/hal@corp.example/Hal/h1.txt");
                Assert.Equal(new[] { "erin@corp.example", "erin@corp.example/Work", "erin@corp.example/Work/Many" }.Concat(more_than_a_page).Concat(new[] { "erin@corp.example/Work/Old", "erin@corp.example/Work/Old/w0.xlsx", "erin@corp.example/Work/big.iso", "erin@corp.example/Work/w1.docx",
                    "admin@corp.example", "admin@corp.example/hal@corp.example", "admin@corp.example/hal@corp.example/Hal", "admin@corp.example/hal@corp.example/Hal/h1.txt" }), Tree());
            });
        }

        [Fact]
        public void OneDrive_access_token_close_to_expiry_is_refreshed_into_the_map()
        {
            Account("onedrive", "erin@corp.example", "Work/w1.docx");
            Run(() =>
            {
                AddSource("OneDrive", "erin@corp.example");
                WaitForTree("erin@corp.example/Work/w1.docx");
                var before = global_var_func.source_drive_id_connection_map["erin@corp.example"];
                // Loads the current-source fields from the map, so the expiry set next applies to
                // this drive.
                global_var_func.update_current_source_drive_stats("erin@corp.example");
                // An expiry one minute away counts as close enough that the next API call
                // refreshes the token first.
                global_var_func.cur_src_access_token_expiration_timestamp = System.DateTime.Now.AddMinutes(1);

                onedrive.get_file_metadata("erin@corp.example", "me/", Stubs.StandIn.Id("Work/w1.docx"));

                var after = global_var_func.source_drive_id_connection_map["erin@corp.example"];
                // The refresh replaces both the access token in Item5 and the value in Rest.Item1,
                // writes the new token into the current-source field, and saves Rest.Item1 to
                // token.txt in the folder held by Rest.Item2.
                Assert.NotEqual(before.Item5, after.Item5);
                Assert.NotEqual(before.Rest.Item1, after.Rest.Item1);
                Assert.Equal(after.Item5, global_var_func.cur_src_access_token);
                Assert.Equal(after.Rest.Item1, File.ReadAllText(Path.Combine(before.Rest.Item2, "token.txt")));
                // The new expiry is more than 30 minutes away.
                Assert.True(after.Item6 > System.DateTime.Now.AddMinutes(30));
            });
        }
    }
}
