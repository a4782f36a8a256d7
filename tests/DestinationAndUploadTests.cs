using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using Dropbox.Api;
using Stubs;
using Xunit;

namespace Cloud_Drive_Migrator.Tests
{
    public class DestinationAndUploadTests : Gui
    {
        [Fact]
        public void Each_drive_type_can_be_added_once_as_a_destination_and_chosen_for_a_source_row()
        {
            Account("gdrive", "src@corp.example", "a.txt");
            Run(() =>
            {
                AddSource("GDrive", "src@corp.example");
                AddDestination("GDrive", "g@corp.example");
                AddDestination("OneDrive", "o@corp.example");
                AddDestination("DropBox", "d@corp.example");
                // The second DropBox add uses the same id, so it must be refused. The refusal's
                // message box is answered and recorded by the Gui timer, which is why
                // messages.Last() holds its text.
                AddDestination("DropBox", "d@corp.example");
                Assert.Equal("Drive already present in the destination drives list", messages.Last());

                var column = (DataGridViewComboBoxColumn)main.exportDataGridView.Columns[1];
                // The combo column lists destinations in the order they were added, and the
                // refused duplicate adds no fourth entry.
                Assert.Equal(new object[] { "g@corp.example", "o@corp.example", "d@corp.example" }, column.Items.Cast<object>());
                var map = global_var_func.destination_drive_id_connection_map;
                Assert.NotNull(map["g@corp.example"].Item2);
                Assert.Equal("OneDrive", map["o@corp.example"].Item1);
                // Item5 pairs the OneDrive token with its credential folder. The next assertion
                // checks that the token equals the token.txt that SignIn.Write left in that
                // folder.
                Assert.EndsWith(@"\DODS\o@corp.example", map["o@corp.example"].Item5.Item2);
                Assert.Equal(map["o@corp.example"].Item5.Item1, File.ReadAllText(Path.Combine(global_var_func.credential_files_path, "DODS", "o@corp.example", "token.txt")));
                Assert.Equal("d@corp.example", StandIn.AccountOf("dropbox", map["d@corp.example"].Item3));

                WaitForTree("src@corp.example/a.txt");
                // Sets the cell value directly, so the source row's destination is chosen without
                // opening the drop-down.
                main.exportDataGridView.Rows[0].Cells[1].Value = "o@corp.example";
                Node("src@corp.example").Checked = true;
                Migrate();
                Assert.Equal("o@corp.example", global_var_func.source_drive_destination_drive_map["src@corp.example"]);
                // The migrated file lands in the OneDrive destination account under a folder named
                // after the source drive id.
                Assert.True(File.Exists(Path.Combine(root, "onedrive", "o@corp.example", "src@corp.example", "a.txt")));
            });
        }

        [Fact]
        public void A_DropBox_upload_over_the_chunk_size_arrives_whole()
        {
            string local = Path.Combine(Account("dropbox", "local@x.example"), "big.bin");
            using (var file = File.Create(local))
            {
                var bytes = new byte[1024 * 1024];
                new Random(7).NextBytes(bytes);
                // Writes chunk_size / 1 MiB blocks of seeded random bytes, then one more byte.
                // With a 4 MiB chunk size that gives 4 blocks plus 1 byte, or 4194305 bytes. The
                // length check below matches only when the chunk size is a whole number of MiB.
                for (int i = 0; i < global_var_func.dropbox_upload_chunk_size / bytes.Length; i++)
                    file.Write(bytes, 0, bytes.Length);
                file.WriteByte(42);
            }
            SignIn.Write(Path.Combine(root, "credentials"), "DDBS", "d@corp.example");
            string token = File.ReadAllText(Path.Combine(root, "credentials", "DDBS", "d@corp.example", "token.txt"));

            dropbox.upload_file(new DropboxClient(token), dropbox.create_folder(new DropboxClient(token), "Big"), "big.bin", local);

            string uploaded = Path.Combine(root, "dropbox", "d@corp.example", "Big", "big.bin");
            Assert.Equal(global_var_func.dropbox_upload_chunk_size + 1L, new FileInfo(uploaded).Length);
            using (var sha = SHA256.Create())
                Assert.Equal(sha.ComputeHash(File.ReadAllBytes(local)), sha.ComputeHash(File.ReadAllBytes(uploaded)));
        }
    }
}
