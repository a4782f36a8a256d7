/*
 * Runs whole migrations through the main window and checks what lands on disk. Each test seeds
 * source and destination accounts with Account, whose returned folder is where the destination's
 * copies appear. Inside Run it adds the drives, maps the source's grid row to a destination,
 * checks tree nodes and calls Migrate, whose returned text is compared with the finished or
 * stopped message. Files then lists the destination folder, so every expected path starts with the
 * source drive id. Tests that clear license_demo do so after Prepare, so that every checked file
 * is copied and not only the demo's subset.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Cloud_Drive_Migrator.Tests
{
    public class MigrationTests : Gui
    {
        /// <summary>
        /// Parallel arrays: one index pairs the drive type used by the dialogs with the service
        /// name that Account takes.
        /// </summary>
        private static readonly string[] services = { "gdrive", "onedrive", "dropbox" };
        private static readonly string[] types = { "GDrive", "OneDrive", "DropBox" };

        private static string Service(string type)
        {
            // Looks a type up by position, so "OneDrive" at index 1 gives "onedrive"; an unknown
            // type makes IndexOf return -1, and the indexing throws.
            return services[Array.IndexOf(types, type)];
        }

        /// <summary>Adds a source and a destination drive, picks the destination for the row and checks the whole source.</summary>
        private void Prepare(string src_type, string src_id, string dest_type, string dest_id)
        {
            AddSource(src_type, src_id);
            AddDestination(dest_type, dest_id);
            // The tree fills in the background, so the nodes checked below exist only once the
            // source root has children.
            WaitFor(() => Node(src_id).Nodes.Count > 0);
            // The pause and DoEvents let queued window work run before the grid is edited.
            System.Threading.Thread.Sleep(300);
            Application.DoEvents();
            // Column 1 of the newest grid row names the destination for that source; with one
            // source this is row 0.
            main.exportDataGridView.Rows[main.exportDataGridView.Rows.Count - 1].Cells[1].Value = dest_id;
            // Checking the drive root checks every file under it, as the tree tests show.
            Node(src_id).Checked = true;
        }

        private static string[] Files(string folder)
        {
            // The extra 1 also strips the separator after the folder. Ordinal sorting puts upper
            // case before lower case, so "Sub/c.pdf" sorts before "a.pdf" and "last.pdf" before
            // "new.PDF", matching the expected arrays.
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(f => f.Substring(folder.Length + 1)).OrderBy(f => f, StringComparer.Ordinal).ToArray();
        }

        /// <summary>
        /// Covers all nine source and destination pairings.
        /// </summary>
        [Theory]
        [InlineData("GDrive", "GDrive")]
        [InlineData("GDrive", "OneDrive")]
        [InlineData("GDrive", "DropBox")]
        [InlineData("OneDrive", "GDrive")]
        [InlineData("OneDrive", "OneDrive")]
        [InlineData("OneDrive", "DropBox")]
        [InlineData("DropBox", "GDrive")]
        [InlineData("DropBox", "OneDrive")]
        [InlineData("DropBox", "DropBox")]
        public void Each_copy_function_copies_the_checked_files_under_the_drive_and_folder_path(string src_type, string dest_type)
        {
            // Only a GDrive source is given a .gdoc entry, and it is exported as a .docx file,
            // which adds one to the migrated count and one path.
            bool google_doc = src_type == "GDrive";
            Account(Service(src_type), "src@corp.example", google_doc ? new[] { "Docs/a.pdf", "Docs/2020/b.txt", "Docs/Plan.gdoc" } : new[] { "Docs/a.pdf", "Docs/2020/b.txt" });
            string dest = Account(Service(dest_type), "dest@corp.example");
            Run(() =>
            {
                Prepare(src_type, "src@corp.example", dest_type, "dest@corp.example");
                global_var_func.license_demo = false;
                // With the whole source checked, unchecking a.pdf leaves b.txt plus the exported
                // doc: 2 files from GDrive, 1 from the others.
                Node("src@corp.example/Docs/a.pdf").Checked = false;

                Assert.Equal("Migration finished!\n\n" + (google_doc ? 2 : 1) + " files were migrated", Migrate());
                Assert.Equal(google_doc ? new[] { "src@corp.example/Docs/2020/b.txt", "src@corp.example/Docs/Plan.docx" } : new[] { "src@corp.example/Docs/2020/b.txt" }, Files(dest));
                // The seeded content equals the file's relative path, so this shows the bytes came
                // from the matching source file.
                Assert.Equal("Docs/2020/b.txt", File.ReadAllText(Path.Combine(dest, "src@corp.example/Docs/2020/b.txt")));
                // Column 2 of the row shows the migrated count as text.
                Assert.Equal((google_doc ? 2 : 1).ToString(), main.exportDataGridView.Rows[0].Cells[2].Value);
                // Migrate records which destination each source went to in the shared map.
                Assert.Equal("dest@corp.example", global_var_func.source_drive_destination_drive_map["src@corp.example"]);
            });
        }

        [Fact]
        public void The_demo_copies_only_the_first_file_of_each_folder()
        {
            // Two folders with two files each; the demo flag stays on, so only a.pdf and Sub/c.pdf
            // are copied, giving 2.
            Account("dropbox", "src@corp.example", "Docs/a.pdf", "Docs/b.pdf", "Docs/Sub/c.pdf", "Docs/Sub/d.pdf");
            string dest = Account("dropbox", "dest@corp.example");
            Run(() =>
            {
                Prepare("DropBox", "src@corp.example", "DropBox", "dest@corp.example");
                Assert.Equal("Migration finished!\n\n2 files were migrated", Migrate());
                Assert.Equal(new[] { "src@corp.example/Docs/Sub/c.pdf", "src@corp.example/Docs/a.pdf" }, Files(dest));
            });
        }

        [Fact]
        public void A_file_over_2_GB_goes_from_GDrive_to_OneDrive_whole()
        {
            // Seeking to 2^31 (2,147,483,648) and writing one byte gives a file of 2^31 + 1 bytes,
            // one past the largest signed 32-bit value, without the test writing the bytes in
            // between.
            using (var file = File.Create(Path.Combine(Account("gdrive", "src@corp.example"), "big.iso")))
            {
                file.Seek(1L << 31, SeekOrigin.Begin);
                file.WriteByte(42);
            }
            string dest = Account("onedrive", "dest@corp.example");
            Run(() =>
            {
                Prepare("GDrive", "src@corp.example", "OneDrive", "dest@corp.example");
                Assert.Equal("Migration finished!\n\n1 files were migrated", Migrate());
                using (var copy = File.OpenRead(Path.Combine(dest, "src@corp.example", "big.iso")))
                {
                    // Checking both the length and the final byte shows the copy reached the end
                    // of the file, not just the right size.
                    Assert.Equal((1L << 31) + 1, copy.Length);
                    copy.Seek(-1, SeekOrigin.End);
                    Assert.Equal(42, copy.ReadByte());
                }
            });
        }

        [Fact]
        public void Administrator_drive_copies_each_checked_user_under_the_user_name()
        {
            Account("onedrive", "admin@corp.example");
            Account("onedrive", "hal@corp.example", "Hal/h1.txt");
            string dest = Account("gdrive", "dest@corp.example");
            Run(() =>
            {
                // The callback checks the chosen user in the administrator's user dialog before it
                // closes.
                AddAdminSource("OneDrive", "admin@corp.example", dialog => CheckUsers(dialog, "hal@corp.example"));
                AddDestination("GDrive", "dest@corp.example");
                WaitForTree("admin@corp.example/hal@corp.example/Hal/h1.txt");
                main.exportDataGridView.Rows[0].Cells[1].Value = "dest@corp.example";
                Node("admin@corp.example").Checked = true;
                Assert.Equal("Migration finished!\n\n1 files were migrated", Migrate());
                // The destination path starts at the user id; the administrator id that heads the
                // tree path is not part of it.
                Assert.Equal(new[] { "hal@corp.example/Hal/h1.txt" }, Files(dest));
            });
        }

        [Fact]
        public void Date_and_type_filters_leave_out_other_files()
        {
            // Four files test each filter edge: old.pdf is an hour before the from day, new.PDF is
            // at its very start, new.txt is in range but has the wrong type, and last.pdf is late
            // on the to day.
            string src = Account("gdrive", "src@corp.example", "Docs/old.pdf", "Docs/new.PDF", "Docs/new.txt", "Docs/last.pdf");
            File.SetLastWriteTime(Path.Combine(src, "Docs/old.pdf"), new DateTime(2019, 12, 31, 23, 0, 0));
            File.SetLastWriteTime(Path.Combine(src, "Docs/new.PDF"), new DateTime(2020, 1, 1, 0, 0, 0));
            File.SetLastWriteTime(Path.Combine(src, "Docs/new.txt"), new DateTime(2020, 6, 1));
            File.SetLastWriteTime(Path.Combine(src, "Docs/last.pdf"), new DateTime(2020, 12, 31, 22, 0, 0));
            string dest = Account("gdrive", "dest@corp.example");
            Run(() =>
            {
                Prepare("GDrive", "src@corp.example", "GDrive", "dest@corp.example");
                global_var_func.license_demo = false;
                Field<CheckBox>(main, "dateFilterCheckBox").Checked = true;
                Field<DateTimePicker>(main, "fromDateTimePicker").Value = new DateTime(2020, 1, 1);
                Field<DateTimePicker>(main, "toDateTimePicker").Value = new DateTime(2020, 12, 31);
                Field<CheckBox>(main, "fileTypesFilterCheckBox").Checked = true;
                Field<TextBox>(main, "fileTypesTextBox").Text = "PDF, .docx";

                Migrate();
                // Only last.pdf and new.PDF remain, so the from bound is inclusive, the whole to
                // day counts and the extension match ignores case.
                Assert.Equal(new[] { "src@corp.example/Docs/last.pdf", "src@corp.example/Docs/new.PDF" }, Files(dest));
                // The typed list is split on commas, trimmed, lower-cased and given a leading dot
                // where one is missing, with order kept: "PDF, .docx" becomes ".pdf", ".docx".
                Assert.Equal(new[] { ".pdf", ".docx" }, global_var_func.file_types_to_include);
            });
        }

        [Fact]
        public void Migrate_refuses_no_source_no_destination_and_no_checked_file()
        {
            Account("gdrive", "src@corp.example", "a.txt");
            Run(() =>
            {
                // Each call hits the next guard in turn: no source, a source with no destination
                // picked, then a destination with nothing checked.
                Assert.Equal("Please add a source drive first!", Migrate());
                AddSource("GDrive", "src@corp.example");
                WaitForTree("src@corp.example/a.txt");
                Assert.Equal("Please select a destination drive for src@corp.example", Migrate());
                // The destination is the same account; the guard only needs the grid cell filled.
                AddDestination("GDrive", "src@corp.example");
                main.exportDataGridView.Rows[0].Cells[1].Value = "src@corp.example";
                Assert.Equal("Please select the files to migrate!", Migrate());
            });
        }

        [Fact]
        public void Stop_ends_the_run_after_the_current_file()
        {
            // Sixty files named f00 to f59; two-digit padding keeps their order stable.
            string[] many = Enumerable.Range(0, 60).Select(i => "Docs/f" + i.ToString("00") + ".txt").ToArray();
            Account("gdrive", "src@corp.example", many);
            string dest = Account("gdrive", "dest@corp.example");
            Run(() =>
            {
                Prepare("GDrive", "src@corp.example", "GDrive", "dest@corp.example");
                // All 60 nodes must exist first, or the re-check below would miss late ones.
                WaitFor(() => Node("src@corp.example/Docs").Nodes.Count == 60);
                // Toggling the root off and on re-cascades the check to the files that loaded
                // after Prepare checked it.
                Node("src@corp.example").Checked = false;
                Node("src@corp.example").Checked = true;
                // With the demo on, only the folder's first file would be sent, leaving nothing
                // for stop to cut short.
                global_var_func.license_demo = false;
                // Stop is clicked from the first progress report. The run must then report exactly
                // the files it processed and leave between 1 and 59 copies, not zero and not all
                // 60.
                main.migrationBackgroundWorker.ProgressChanged += (s, e) => Click(main, "stopButton");
                string end = Migrate();
                Assert.Equal("Migration finished!\n\n" + global_var_func.files_processed_count + " files were migrated", end);
                Assert.InRange(Files(dest).Length, 1, 59);
            });
        }

        /// <summary>
        /// A blocker with no trailing slash is a file in place of a folder; one ending in a slash
        /// is a folder in place of a file.
        /// </summary>
        [Theory]
        [InlineData("GDrive", "src@corp.example")]
        [InlineData("GDrive", "src@corp.example/Docs/a.txt/")]
        [InlineData("DropBox", "src@corp.example")]
        public void A_file_that_fails_goes_to_the_error_log(string dest_type, string blocker)
        {
            Account("gdrive", "src@corp.example", "Docs/a.txt");
            string dest = Account(Service(dest_type), "dest@corp.example");
            // A file where a folder should go, or a folder where the file should go.
            if (blocker.EndsWith("/"))
                Directory.CreateDirectory(Path.Combine(dest, blocker));
            else
                File.WriteAllText(Path.Combine(dest, blocker), "a file where the folder should go");
            Run(() =>
            {
                Prepare("GDrive", "src@corp.example", dest_type, "dest@corp.example");
                // The run stops at the failure with "<source> to <destination> Migration Failed",
                // and the same text is written to the error log.
                Assert.StartsWith("Migration stopped: GDrive to " + dest_type + " Migration Failed", Migrate());
                Assert.Contains("GDrive to " + dest_type + " Migration Failed", File.ReadAllText(global_var_func.error_log_file_path));
            });
        }

        [Fact]
        public void A_network_failure_asks_whether_to_resume()
        {
            Account("gdrive", "src@corp.example", "Docs/a.txt");
            Account("onedrive", "dest@corp.example");
            Run(() =>
            {
                Prepare("GDrive", "src@corp.example", "OneDrive", "dest@corp.example");
                // Sends Graph calls to a local address where the connection fails, which raises
                // the resume question.
                global_var_func.onedrive_graph_host = "http://127.0.0.1:9/";
                // Answering No declines the resume, so Migrate reports a manual stop after showing
                // the connection error first.
                yes_no_answer = DialogResult.No;
                Assert.StartsWith("Migration stopped: Convertion Stopped Manually", Migrate());
                Assert.StartsWith("Internet Connection Error!", messages[0]);
            });
        }

        [Fact]
        public void Unknown_extensions_upload_to_GDrive_as_octet_stream()
        {
            // get_mime_type is private and static, so reflection reaches it and Invoke takes null
            // as the target.
            MethodInfo get_mime_type = typeof(migration).GetMethod("get_mime_type", BindingFlags.NonPublic | BindingFlags.Static);
            // An unknown extension or no extension at all falls back to octet-stream, while the
            // extension check ignores case: "Report.PDF" gives application/pdf.
            Assert.Equal("application/octet-stream", get_mime_type.Invoke(null, new object[] { "data.unknownext" }));
            Assert.Equal("application/octet-stream", get_mime_type.Invoke(null, new object[] { "README" }));
            Assert.Equal("application/pdf", get_mime_type.Invoke(null, new object[] { "Report.PDF" }));
        }
    }
}
