using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Security.Cryptography;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.IO;

using Google.Apis.Drive.v2;
using Dropbox.Api;

namespace Cloud_Drive_Migrator
{
    public class migration
    {
        // Checks user options and determines whether a file is to be added to the drive
        private static bool get_file_should_be_added_flag(string file_name, DateTime creation_date)
        {
            // Starts as included; each enabled filter can only turn it off, never back on.
            bool file_should_added = true;

            // Apply date filter
            if(global_var_func.date_filter == true)
            {
                // Both bounds are inclusive: a creation date exactly equal to from_creation_date
                // or to_creation_date is kept.
                if(creation_date < global_var_func.from_creation_date || creation_date > global_var_func.to_creation_date)
                {
                    file_should_added = false;
                }
            }

            // Apply file type filter
            if(global_var_func.file_types_filter == true)
            {
                // The extension check runs only when the date filter has not already rejected the
                // file.
                if(file_should_added == true)
                {
                    string file_ext = Path.GetExtension(file_name);
                    file_ext = file_ext.ToLower(); // convert to lower case

                    // The extension is lower-cased and keeps its leading dot, for example ".pdf",
                    // so file_types_to_include must hold entries in that form. A name without an
                    // extension yields "" and is kept only if "" is in the list.
                    if(global_var_func.file_types_to_include.Contains(file_ext) == false)
                    {
                        file_should_added = false;
                    }
                }
            }

            // all conditions evaluated
            return file_should_added;
        }

        // Represents local temp file name
        private static string get_local_temp_file_path(string file_name)
        {
            // All downloads go through one fixed folder under the user's Documents folder. Two
            // source files with the same name, after character replacement, map to the same temp
            // path, which is why each file is deleted right after its upload.
            string local_folder_path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\CubexSoftCloudDriveMigrator\Files";

            // create folder if it does not exist
            Directory.CreateDirectory(local_folder_path);

            // Replace invalid characters with underscores
            foreach (char c in System.IO.Path.GetInvalidFileNameChars())
            {
                // Example: "a:b?.txt" becomes "a_b_.txt". Only the local copy gets this name; the
                // name passed for upload is the unmodified one.
                file_name = file_name.Replace(c, '_');
            }

            // return the file path
            return local_folder_path + Path.DirectorySeparatorChar + file_name;
        }

        // Find the correct mime type for upload to source gdrive account
        private static string get_mime_type(string file_name)
        {
            string mime_type;

            // find file extension
            string file_ext = Path.GetExtension(file_name);
            file_ext = file_ext.ToLower();

            // no file extension found
            if(file_ext == "")
            {
                // No extension gives the generic binary type.
                mime_type = "application/octet-stream";
            }
            else
            {
                // Any lookup failure, including an extension missing from the map, falls back to
                // the generic binary type instead of stopping the upload.
                try
                {
                    mime_type = mapping.file_extension_mime_type_map[file_ext];
                }
                catch(Exception)
                {
                    mime_type = "application/octet-stream";
                }
            }

            return mime_type;
        }

        //========================================================
        //
        // Destination Folder Structure creation functions
        //
        //========================================================

        public static string create_dest_gdrive_folder_path
        (
            DriveService dest_service, 
            string folder_path, 
            string separator
        )
        {
            // first split the path wrt seperator
            string[] folder_names = folder_path.Split(separator[0]);

            // loop each item in the path (if it does not exist - create it)
            string temp_path = "";
            // this will be the ID of the deepest folder path
            string deepest_folder_id = null;
            // Each prefix of the path is looked up in the shared destination_folder_path_id_map,
            // so a folder is created only once per migration even when many files share it.
            // Example: "A/B/C" with separator "/" checks "A", then "A/B", then "A/B/C". A prefix
            // already in the map is reused, and only the missing deeper parts are created.
            foreach (string folder_name in folder_names)
            {
                // join the current id in the path
                if (temp_path == "")
                {
                    temp_path = folder_name;
                }
                else
                {
                    temp_path = temp_path + separator + folder_name;
                }

                // now check in the dictionary if this exists
                try
                {
                    // A failed lookup is the signal to create the folder. A new folder is created
                    // under deepest_folder_id, which at this point holds the ID of the previous
                    // prefix, or null at the top level. The order of the loop is therefore
                    // required: parents must be resolved before their children.
                    deepest_folder_id = global_var_func.destination_folder_path_id_map[temp_path];
                }
                catch (Exception)
                {
                    // create and get the new folder id
                    deepest_folder_id = google_drive.create_folder(dest_service, folder_name, deepest_folder_id);

                    // add the new path to the map
                    global_var_func.destination_folder_path_id_map[temp_path] = deepest_folder_id;
                }
            }

            // return the final folder path
            return deepest_folder_id;
        }

        /// <summary>
        /// Returns nothing; callers upload by path and only need the folders to exist.
        /// </summary>
        public static void create_dest_onedrive_folder_path
        (
            string dest_drive_id, 
            string drive_user, 
            string folder_path, 
            string separator
        )
        {
            // first split the path wrt seperator
            string[] folder_names = folder_path.Split(separator[0]);

            // loop each item in the path (if it does not exist - create it)
            string temp_path = "";
            // this will be the ID of the deepest folder path
            string deepest_folder_id = null;

            // Same prefix walk as the Google Drive version. The new folder is created under the ID
            // of the previous prefix, and the result is recorded in the same shared map, so one
            // map serves whichever destination service is in use.
            foreach (string folder_name in folder_names)
            {
                // join the current id in the path
                if (temp_path == "")
                {
                    temp_path = folder_name;
                }
                else
                {
                    temp_path = temp_path + separator + folder_name;
                }

                // now check in the dictionary if this exists
                try
                {
                    deepest_folder_id = global_var_func.destination_folder_path_id_map[temp_path];
                }
                catch (Exception)
                {
                    // create and get the new folder for this path
                    deepest_folder_id = onedrive.create_folder(dest_drive_id, drive_user, deepest_folder_id, folder_name);

                    // add the new path to the map
                    global_var_func.destination_folder_path_id_map[temp_path] = deepest_folder_id;
                }
            }
        }

        /// <summary>
        /// Returns the value stored for the deepest prefix, which callers use as the folder path
        /// for the upload.
        /// </summary>
        public static string create_dest_dropbox_folder_path
        (
            DropboxClient dest_client, 
            string folder_path, 
            string separator
        )
        {
            // first split the path wrt seperator
            string[] folder_names = folder_path.Split(separator[0]);

            // loop each item in the path (if it does not exist - create it)
            string temp_path = "";
            // this will be the ID of the deepest folder path
            string deepest_folder_id = null;

            // Unlike the other destinations, Dropbox folders are created from the whole prefix
            // path (temp_path) rather than from a parent ID plus a name. The value stored in the
            // map and returned is whatever dropbox.create_folder gives back, and callers pass it
            // to dropbox.upload_file as the folder path.
            foreach (string folder_name in folder_names)
            {
                // join the current id in the path
                if (temp_path == "")
                {
                    temp_path = folder_name;
                }
                else
                {
                    temp_path = temp_path + separator + folder_name;
                }

                // now check in the dictionary if this exists
                try
                {
                    deepest_folder_id = global_var_func.destination_folder_path_id_map[temp_path];
                }
                catch (Exception)
                {
                    // create and get the new folder id
                    deepest_folder_id = dropbox.create_folder(dest_client, temp_path);

                    // add the new path in the temp map
                    global_var_func.destination_folder_path_id_map[temp_path] = deepest_folder_id;
                }
            }

            // return the deepest folder id
            return deepest_folder_id;
        }

        // Google Drive docs are converted to open source downloadable formats (like doc to docx)
        // During migration to other drives, this has to be taken into account, otherwise
        // the file will be in binary format which is not readable
        public static string get_updated_item_name(string item_name, string mime_type)
        {
            // separate the extension from file name
            string file_name_wo_ext = Path.GetFileNameWithoutExtension(item_name);

            // get the new extension
            string new_mime_type = mapping.gdrive_mime_type_file_extension_map[mime_type];

            // return the updated file name
            return (file_name_wo_ext + new_mime_type);
        }

        //=======================================================
        //
        // Functions to handle Migration Exceptions
        // 
        //=======================================================
        private static bool get_resume_flag()
        {
            // The dialog title is built from the company and product names.
            string product_version = string.Format("{0} {1}", global_var_func.company_name, global_var_func.product_name);

            DialogResult result = MessageBox.Show("Internet Connection Error!" + "\n\n" + "Please check internet connection." + "\n\n" + "Resume?", product_version, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            // Any answer other than "No" counts as resume.
            if (result == DialogResult.No)
            {
                return false; 
            }

            return true;
        }

        /// <summary>
        /// Retries once a second for as long as the delete raises IOException, for example while
        /// the file is still held open. The call blocks until the file is gone or was never there.
        /// Any other exception type is not caught and goes to the caller.
        /// </summary>
        private static void file_delete(string file_path)
        {
            while (true)
            {
                try
                {
                    if (System.IO.File.Exists(file_path))
                    {
                        System.IO.File.Delete(file_path);
                    }
                }
                catch (System.IO.IOException)
                {
                    // Wait before retrying so the holder of the file has time to release it.
                    Thread.Sleep(1000);
                    continue;
                }

                // Reached only when the delete succeeded or the file did not exist.
                break;
            }
        }

        /// <summary>
        /// Returns only when the user chooses to resume. Otherwise it throws, and that exception
        /// travels up through every recursive migrate call to the task.
        /// </summary>
        private static void resume_migration()
        {
            bool resume_migration_flag = get_resume_flag();

            if(resume_migration_flag == false)
            {
                throw new Exception("Convertion Stopped Manually");
            }
        }

        /// <summary>
        /// Network failures (WebException, SocketException, TaskCanceledException), thrown directly
        /// or as the inner exception, ask the user whether to resume. On "Yes" this returns
        /// normally, so the current file is left uncopied and the tree walk goes on with the next
        /// node. On "No" an exception is thrown that ends the migration task. Any other exception
        /// is wrapped with the pair-specific message and rethrown.
        /// </summary>
        private static void handle_migration_exception(Exception ex, string exception_message)
        {
            if(ex is WebException || ex is SocketException || ex is TaskCanceledException
                || ex.InnerException is WebException || ex.InnerException is SocketException || ex.InnerException is TaskCanceledException)
            {
                resume_migration();
            }
            else
            {
                // throw an exception to come out of the migration task
                throw new Exception(exception_message, ex);
            }
        }

        //==============================================================
        //
        // All Migration Types
        //
        //==============================================================

        public static void migrate_gdrive_to_gdrive_data
        (
            DriveService src_service, 
            DriveService dest_service, 
            TreeNode treenode, 
            string parent_path,
            string separator,
            frmMain mainForm
        )
        {
            // A node with ImageIndex 1 is a file and its Name holds the source ID. Any other
            // ImageIndex is a folder, whose Text becomes one segment of the destination path for
            // its children.
            string file_name = treenode.Text;

            // Migrate Drive Files
            if (treenode.ImageIndex == global_var_func.file_image_index)
            {
                // check if this file is to be included
                if (treenode.Checked == true)
                {
                    try
                    {
                        // get file/folder id
                        string file_id = treenode.Name;

                        Tuple<string, DateTime> file_metadata = google_drive.get_file_metadata(src_service, file_id);
                        string mime_type = file_metadata.Item1;
                        DateTime creation_date = file_metadata.Item2;

                        bool is_doc_converted = false;

                        // this is a google converted document - modify the metadata accordingly
                        if(mapping.gdrive_mime_type_to_mime_type_map.Keys.ToList().Contains(mime_type) == true)
                        {
                            // The name must be rewritten before get_file_should_be_added_flag
                            // runs, because the extension filter reads file_name.
                            file_name = get_updated_item_name(file_name, mime_type);
                            mime_type = mapping.gdrive_mime_type_to_mime_type_map[mime_type];
                            // Tells download_file to export the document in the mapped format
                            // instead of fetching raw bytes.
                            is_doc_converted = true;
                        }

                        // file is included for uploading
                        if (get_file_should_be_added_flag(file_name, creation_date) == true)
                        {
                            // get filepath
                            string file_path = get_local_temp_file_path(file_name);

                            // download file to destination
                            google_drive.download_file(src_service, file_id, file_path, mime_type, is_doc_converted);

                            // create folder path at the destination
                            // The destination path is built only after a successful download, so a
                            // file that fails to download leaves no new empty folders behind.
                            string dest_folder_id = create_dest_gdrive_folder_path(dest_service, parent_path, separator);

                            // upload the file to the created folder path
                            google_drive.upload_file(dest_service, file_path, file_name, dest_folder_id, mime_type);

                            // delete the file from local storage
                            file_delete(file_path);

                            // increment the count for the current drive to be migrated
                            global_var_func.current_drive_document_count++;

                            // increment the count for all drives to be migrated
                            global_var_func.files_processed_count++;

                            // update the count for the current drive to be migrated in datagridview
                            mainForm.exportDataGridView.Rows[global_var_func.current_drive_num - 1].Cells[2].Value = global_var_func.current_drive_document_count.ToString();

                            // update progress
                            mainForm.migrationBackgroundWorker.ReportProgress(global_var_func.files_processed_count);
                        }
                    }
                    catch (Exception e)
                    {
                        // This message is used only when the error is not a network error; see
                        // handle_migration_exception.
                        string exception_message = "GDrive to GDrive Migration Failed";
                        handle_migration_exception(e, exception_message);
                    }
                }
            }

            // Folder file is checked
            else
            {
                int child_node_count = 0;
                foreach (TreeNode child_treenode in treenode.Nodes)
                {
                    // stop migration of files
                    if (global_var_func.stop_migration == true)
                    {
                        return;
                    }

                    // demo control
                    if (global_var_func.license_demo == true && (child_node_count == global_var_func.demo_file_count && child_treenode.ImageIndex == 1))
                    {
                        continue;
                    }

                    // determine the new parent path
                    string child_parent_path;
                    // The top call passes parent_path "", so the first folder's own name starts
                    // the path with no leading separator. Example: root "Docs", then child folder
                    // "2020" gives child path "Docs/2020" with separator "/".
                    if (parent_path == "")
                    {
                        child_parent_path = file_name;
                    }
                    else
                    {
                        child_parent_path = parent_path + separator + file_name;
                    }

                    // call a recursive function
                    migrate_gdrive_to_gdrive_data(src_service, dest_service, child_treenode, child_parent_path, separator, mainForm);

                    // if child node is file then increment the counter
                    if (child_treenode.ImageIndex == 1)
                    {
                        // Every file child raises the counter, whether or not it was checked or
                        // passed the filters, so the demo cap counts visited files rather than
                        // uploaded ones. Example: with demo_file_count = 3 and five file children,
                        // the first three are visited and the last two are skipped.
                        child_node_count++;
                    }
                }
            }
        }

        /// <summary>
        /// Same walk, filtering and counting as the Google Drive to Google Drive copy, but the
        /// destination folders and uploads go to Dropbox by path.
        /// </summary>
        public static void migrate_gdrive_to_dropbox_data
        (
            DriveService src_service, 
            DropboxClient dest_client, 
            TreeNode treenode, 
            string parent_path,
            string separator,
            frmMain mainForm
        )
        {
            string file_name = treenode.Text;

            // Migrate Drive Files
            if (treenode.ImageIndex == global_var_func.file_image_index)
            {
                // check if this file is to be included
                if (treenode.Checked == true)
                {
                    try
                    {
                        // get file/folder id
                        string file_id = treenode.Name;

                        Tuple<string, DateTime> file_metadata = google_drive.get_file_metadata(src_service, file_id);
                        string mime_type = file_metadata.Item1;
                        DateTime creation_date = file_metadata.Item2;

                        bool is_doc_converted = false;

                        // this is a google converted document - modify the metadata accordingly
                        if (mapping.gdrive_mime_type_to_mime_type_map.Keys.ToList().Contains(mime_type) == true)
                        {
                            file_name = get_updated_item_name(file_name, mime_type);
                            mime_type = mapping.gdrive_mime_type_to_mime_type_map[mime_type];
                            is_doc_converted = true;
                        }

                        // file is included for uploading
                        if (get_file_should_be_added_flag(file_name, creation_date) == true)
                        {
                            // get filepath
                            string file_path = get_local_temp_file_path(file_name);

                            // download file to destination
                            google_drive.download_file(src_service, file_id, file_path, mime_type, is_doc_converted);

                            // create folder path at the destination
                            string dest_folder_path = create_dest_dropbox_folder_path(dest_client, parent_path, separator);

                            // upload the file to the created folder path
                            dropbox.upload_file(dest_client, dest_folder_path, file_name, file_path);

                            // delete the file from local storage
                            file_delete(file_path);

                            // increment the count for the current drive to be migrated
                            global_var_func.current_drive_document_count++;

                            // increment the count for all drives to be migrated
                            global_var_func.files_processed_count++;

                            // update the count for the current drive to be migrated in datagridview
                            mainForm.exportDataGridView.Rows[global_var_func.current_drive_num - 1].Cells[2].Value = global_var_func.current_drive_document_count.ToString();

                            // update progress
                            mainForm.migrationBackgroundWorker.ReportProgress(global_var_func.files_processed_count);
                        }
                    }
                    catch (Exception e)
                    {
                        string exception_message = "GDrive to DropBox Migration Failed";
                        handle_migration_exception(e, exception_message);
                    }
                }
            }

            // Folder file is checked
            else
            {
                int child_node_count = 0;
                foreach (TreeNode child_treenode in treenode.Nodes)
                {
                    // stop migration of files
                    if (global_var_func.stop_migration == true)
                    {
                        return;
                    }

                    // demo control
                    if (global_var_func.license_demo == true && (child_node_count == global_var_func.demo_file_count && child_treenode.ImageIndex == 1))
                    {
                        continue;
                    }

                    // determine the new parent path
                    string child_parent_path;
                    if (parent_path == "")
                    {
                        child_parent_path = file_name;
                    }
                    else
                    {
                        child_parent_path = parent_path + separator + file_name;
                    }

                    // recursive function
                    migrate_gdrive_to_dropbox_data(src_service, dest_client, child_treenode, child_parent_path, separator, mainForm);

                    // if child node is file then increment the counter
                    if (child_treenode.ImageIndex == 1)
                    {
                        child_node_count++;
                    }
                }
            }
        }

        /// <summary>
        /// Same walk as the other Google Drive copies. The destination is OneDrive, addressed by
        /// "me/" and a root-relative path.
        /// </summary>
        public static void migrate_gdrive_to_onedrive_data
        (
            DriveService src_service, 
            string dest_drive_id, 
            TreeNode treenode, 
            string parent_path,
            string separator,
            frmMain mainForm
        )
        {
            string file_name = treenode.Text;

            // Migrate Drive Files
            if (treenode.ImageIndex == global_var_func.file_image_index)
            {
                // check if this file is to be included
                if (treenode.Checked == true)
                {
                    try
                    {
                        // get file/folder id
                        string file_id = treenode.Name;

                        Tuple<string, DateTime> file_metadata = google_drive.get_file_metadata(src_service, file_id);
                        string mime_type = file_metadata.Item1;
                        DateTime creation_date = file_metadata.Item2;

                        bool is_doc_converted = false;

                        // this is a google converted document - modify the metadata accordingly
                        if (mapping.gdrive_mime_type_to_mime_type_map.Keys.ToList().Contains(mime_type) == true)
                        {
                            file_name = get_updated_item_name(file_name, mime_type);
                            mime_type = mapping.gdrive_mime_type_to_mime_type_map[mime_type];
                            is_doc_converted = true;
                        }

                        // file is included for uploading
                        if (get_file_should_be_added_flag(file_name, creation_date) == true)
                        {
                            // get filepath
                            string file_path = get_local_temp_file_path(file_name);

                            // download file to destination
                            google_drive.download_file(src_service, file_id, file_path, mime_type, is_doc_converted);

                            // create folder path at the destination
                            string drive_user = "me/";

                            // The OneDrive folder step only makes sure the folders exist. Its IDs
                            // are not used for the upload, which addresses the file by path from
                            // the drive root instead.
                            create_dest_onedrive_folder_path(dest_drive_id, drive_user, parent_path, separator);

                            // create upload path for the file
                            string dest_file_path = "root:/" + parent_path + "/" + file_name + ":/";

                            // upload the file to the created folder path
                            onedrive.upload_file(dest_drive_id, drive_user, dest_file_path, file_path);

                            // delete the file from local storage
                            file_delete(file_path);

                            // increment the count for the current drive to be migrated
                            global_var_func.current_drive_document_count++;

                            // increment the count for all drives to be migrated
                            global_var_func.files_processed_count++;

                            // update the count for the current drive to be migrated in datagridview
                            mainForm.exportDataGridView.Rows[global_var_func.current_drive_num - 1].Cells[2].Value = global_var_func.current_drive_document_count.ToString();

                            // update progress
                            mainForm.migrationBackgroundWorker.ReportProgress(global_var_func.files_processed_count);
                        }
                    }
                    catch (Exception e)
                    {
                        string exception_message = "GDrive to OneDrive Migration Failed";
                        handle_migration_exception(e, exception_message);
                    }
                }
            }

            // Folder file is checked
            else
            {
                int child_node_count = 0;
                foreach (TreeNode child_treenode in treenode.Nodes)
                {
                    // stop migration of files
                    if (global_var_func.stop_migration == true)
                    {
                        return;
                    }

                    // demo control
                    if (global_var_func.license_demo == true && (child_node_count == global_var_func.demo_file_count && child_treenode.ImageIndex == 1))
                    {
                        continue;
                    }

                    // determine the new parent path
                    string child_parent_path;
                    if (parent_path == "")
                    {
                        child_parent_path = file_name;
                    }
                    else
                    {
                        child_parent_path = parent_path + separator + file_name;
                    }

                    // recursive function
                    migrate_gdrive_to_onedrive_data(src_service, dest_drive_id, child_treenode, child_parent_path, separator, mainForm);

                    // if child node is file then increment the counter
                    if (child_treenode.ImageIndex == 1)
                    {
                        child_node_count++;
                    }
                }
            }
        }

        /// <summary>
        /// Dropbox source: no document conversion, so file names are kept exactly as they are.
        /// </summary>
        public static void migrate_dropbox_to_gdrive_data
        (
            DropboxClient src_client, 
            DriveService dest_service, 
            TreeNode treenode, 
            string parent_path,
            string separator,
            frmMain mainForm
        )
        {
            string file_name = treenode.Text;

            // Migrate Drive Files
            if (treenode.ImageIndex == global_var_func.file_image_index)
            {
                // condition because for some reason not all folders have a .ext in their name
                if (Path.GetExtension(file_name) == "")
                {
                    return;
                }

                // check if this file is to be included
                if (treenode.Checked == true)
                {
                    try
                    {
                        // get file/folder id
                        string file_id = treenode.Name;

                        // Only the creation date comes from Dropbox metadata; nothing is converted
                        // on this path.
                        DateTime creation_date = dropbox.get_file_metadata(src_client, file_id);

                        // file is included for uploading
                        if (get_file_should_be_added_flag(file_name, creation_date) == true)
                        {
                            // get filepath
                            string file_path = get_local_temp_file_path(file_name);

                            // download file to destination
                            dropbox.download_file(src_client, file_id, file_path);

                            // create folder path at the destination
                            string dest_folder_id = create_dest_gdrive_folder_path(dest_service, parent_path, separator);

                            // upload the file to the created folder path
                            string mime_type = get_mime_type(file_name);
                            google_drive.upload_file(dest_service, file_path, file_name, dest_folder_id, mime_type);

                            // delete the file from local storage
                            file_delete(file_path);

                            // increment the count for the current drive to be migrated
                            global_var_func.current_drive_document_count++;

                            // increment the count for all drives to be migrated
                            global_var_func.files_processed_count++;

                            // update the count for the current drive to be migrated in datagridview
                            mainForm.exportDataGridView.Rows[global_var_func.current_drive_num - 1].Cells[2].Value = global_var_func.current_drive_document_count.ToString();

                            // update progress
                            mainForm.migrationBackgroundWorker.ReportProgress(global_var_func.files_processed_count);
                        }
                    }
                    catch (Exception e)
                    {
                        string exception_message = "DropBox to GDrive Migration Failed";
                        handle_migration_exception(e, exception_message);
                    }
                }
            }

            // Folder file is checked
            else
            {
                int child_node_count = 0;
                foreach (TreeNode child_treenode in treenode.Nodes)
                {
                    // stop migration of files
                    if (global_var_func.stop_migration == true)
                    {
                        return;
                    }

                    // demo control
                    if (global_var_func.license_demo == true && (child_node_count == global_var_func.demo_file_count && child_treenode.ImageIndex == 1))
                    {
                        continue;
                    }

                    // determine the new parent path
                    string child_parent_path;
                    if (parent_path == "")
                    {
                        child_parent_path = file_name;
                    }
                    else
                    {
                        child_parent_path = parent_path + separator + file_name;
                    }

                    // recursive function
                    migrate_dropbox_to_gdrive_data(src_client, dest_service, child_treenode, child_parent_path, separator, mainForm);

                    // if child node is file then increment the counter
                    if (child_treenode.ImageIndex == 1)
                    {
                        child_node_count++;
                    }
                }
            }
        }

        public static void migrate_dropbox_to_dropbox_data
        (
            DropboxClient src_client, 
            DropboxClient dest_client, 
            TreeNode treenode, 
            string parent_path,
            string separator,
            frmMain mainForm
        )
        {
            string file_name = treenode.Text;

            // Migrate Drive Files
            if (treenode.ImageIndex == global_var_func.file_image_index)
            {
                // condition because for some reason not all folders have a .ext in their name
                if (Path.GetExtension(file_name) == "")
                {
                    return;
                }

                // check if this file is to be included
                if (treenode.Checked == true)
                {
                    try
                    {
                        // get file/folder id
                        string file_id = treenode.Name;

                        DateTime creation_date = dropbox.get_file_metadata(src_client, file_id);

                        // file is included for uploading
                        if (get_file_should_be_added_flag(file_name, creation_date) == true)
                        {
                            // get filepath
                            string file_path = get_local_temp_file_path(file_name);

                            // download file to destination
                            dropbox.download_file(src_client, file_id, file_path);

                            // create folder path at the destination
                            string dest_folder_path = create_dest_dropbox_folder_path(dest_client, parent_path, separator); 

                            // upload the file to the created folder path
                            dropbox.upload_file(dest_client, dest_folder_path, file_name, file_path);

                            // delete the file from local storage
                            file_delete(file_path);

                            // increment the count for the current drive to be migrated
                            global_var_func.current_drive_document_count++;

                            // increment the count for all drives to be migrated
                            global_var_func.files_processed_count++;

                            // update the count for the current drive to be migrated in datagridview
                            mainForm.exportDataGridView.Rows[global_var_func.current_drive_num - 1].Cells[2].Value = global_var_func.current_drive_document_count.ToString();

                            // update progress
                            mainForm.migrationBackgroundWorker.ReportProgress(global_var_func.files_processed_count);
                        }
                    }
                    catch (Exception e)
                    {
                        string exception_message = "DropBox to DropBox Migration Failed";
                        handle_migration_exception(e, exception_message);
                    }
                }
            }

            // Folder file is checked
            else
            {
                int child_node_count = 0;
                foreach (TreeNode child_treenode in treenode.Nodes)
                {
                    // stop migration of files
                    if (global_var_func.stop_migration == true)
                    {
                        return;
                    }

                    // demo control
                    if (global_var_func.license_demo == true && (child_node_count == global_var_func.demo_file_count && child_treenode.ImageIndex == 1))
                    {
                        continue;
                    }

                    // determine the new parent path
                    string child_parent_path;
                    if (parent_path == "")
                    {
                        child_parent_path = file_name;
                    }
                    else
                    {
                        child_parent_path = parent_path + separator + file_name;
                    }

                    // recursive function
                    migrate_dropbox_to_dropbox_data(src_client, dest_client, child_treenode, child_parent_path, separator, mainForm);

                    // if child node is file then increment the counter
                    if (child_treenode.ImageIndex == 1)
                    {
                        child_node_count++;
                    }
                }
            }
        }

        public static void migrate_dropbox_to_onedrive_data
        (
            DropboxClient src_client, 
            string dest_drive_id, 
            TreeNode treenode, 
            string parent_path,
            string separator,
            frmMain mainForm
        )
        {
            string file_name = treenode.Text;

            // Migrate Drive Files
            if (treenode.ImageIndex == global_var_func.file_image_index)
            {
                // condition because for some reason not all folders have a .ext in their name
                if (Path.GetExtension(file_name) == "")
                {
                    return;
                }

                // check if this file is to be included
                if (treenode.Checked == true)
                {
                    try
                    {
                        // get file/folder id
                        string file_id = treenode.Name;

                        DateTime creation_date = dropbox.get_file_metadata(src_client, file_id);

                        // file is included for uploading
                        if (get_file_should_be_added_flag(file_name, creation_date) == true)
                        {
                            // get filepath
                            string file_path = get_local_temp_file_path(file_name);

                            // download file to destination
                            dropbox.download_file(src_client, file_id, file_path);

                            // create folder path at the destination
                            string drive_user = "me/";

                            create_dest_onedrive_folder_path(dest_drive_id, drive_user, parent_path, separator);

                            // create upload path for the file
                            string dest_file_path = "root:/" + parent_path + "/" + file_name + ":/";

                            // upload the file to the created folder path
                            onedrive.upload_file(dest_drive_id, drive_user, dest_file_path, file_path);

                            // delete the file from local storage
                            file_delete(file_path);

                            // increment the count for the current drive to be migrated
                            global_var_func.current_drive_document_count++;

                            // increment the count for all drives to be migrated
                            global_var_func.files_processed_count++;

                            // update the count for the current drive to be migrated in datagridview
                            mainForm.exportDataGridView.Rows[global_var_func.current_drive_num - 1].Cells[2].Value = global_var_func.current_drive_document_count.ToString();

                            // update progress
                            mainForm.migrationBackgroundWorker.ReportProgress(global_var_func.files_processed_count);
                        }
                    }
                    catch (Exception e)
                    {
                        string exception_message = "DropBox to OneDrive Migration Failed";
                        handle_migration_exception(e, exception_message);
                    }
                }
            }

            // Folder file is checked
            else
            {
                int child_node_count = 0;
                foreach (TreeNode child_treenode in treenode.Nodes)
                {
                    // stop migration of files
                    if (global_var_func.stop_migration == true)
                    {
                        return;
                    }

                    // demo control
                    if (global_var_func.license_demo == true && (child_node_count == global_var_func.demo_file_count && child_treenode.ImageIndex == 1))
                    {
                        continue;
                    }

                    // determine the new parent path
                    string child_parent_path;
                    if (parent_path == "")
                    {
                        child_parent_path = file_name;
                    }
                    else
                    {
                        child_parent_path = parent_path + separator + file_name;
                    }

                    // recursive function
                    migrate_dropbox_to_onedrive_data(src_client, dest_drive_id, child_treenode, child_parent_path, separator, mainForm);

                    // if child node is file then increment the counter
                    if (child_treenode.ImageIndex == 1)
                    {
                        child_node_count++;
                    }
                }
            }
        }

        /// <summary>
        /// OneDrive source: the download uses the URL from the metadata, not the file ID.
        /// </summary>
        public static void migrate_onedrive_to_gdrive_data
        (
            string src_drive_id, 
            string src_drive_user, 
            DriveService dest_service, 
            TreeNode treenode, 
            string parent_path,
            string separator,
            frmMain mainForm
        )
        {
            string file_name = treenode.Text;

            // Migrate Drive Files
            if (treenode.ImageIndex == global_var_func.file_image_index)
            {
                // check if this file is to be included
                if (treenode.Checked == true)
                {
                    try
                    {
                        // get file/folder id
                        string file_id = treenode.Name;

                        // OneDrive metadata supplies the mime type, creation date and a direct
                        // download URL. The URL is used as is for the download, so no further call
                        // with the file ID is needed.
                        Tuple<string, DateTime, string> file_metadata = onedrive.get_file_metadata(src_drive_id, src_drive_user, file_id);
                        string mime_type = file_metadata.Item1;
                        DateTime creation_date = file_metadata.Item2;
                        string download_url = file_metadata.Item3;

                        // file is included for uploading
                        if (get_file_should_be_added_flag(file_name, creation_date) == true)
                        {
                            // get filepath
                            string file_path = get_local_temp_file_path(file_name);

                            // download file to destination
                            onedrive.download_file(download_url, file_path);

                            // create folder path at the destination
                            string dest_folder_id = create_dest_gdrive_folder_path(dest_service, parent_path, separator);

                            // upload the file to the created folder path
                            google_drive.upload_file(dest_service, file_path, file_name, dest_folder_id, mime_type);

                            // delete the file from local storage
                            file_delete(file_path);

                            // increment the count for the current drive to be migrated
                            global_var_func.current_drive_document_count++;

                            // increment the count for all drives to be migrated
                            global_var_func.files_processed_count++;

                            // update the count for the current drive to be migrated in datagridview
                            mainForm.exportDataGridView.Rows[global_var_func.current_drive_num - 1].Cells[2].Value = global_var_func.current_drive_document_count.ToString();

                            // update progress
                            mainForm.migrationBackgroundWorker.ReportProgress(global_var_func.files_processed_count);
                        }
                    }
                    catch (Exception e)
                    {
                        string exception_message = "OneDrive to GDrive Migration Failed";
                        handle_migration_exception(e, exception_message);
                    }
                }
            }

            // Folder file is checked
            else
            {
                int child_node_count = 0;
                foreach (TreeNode child_treenode in treenode.Nodes)
                {
                    // stop migration of files
                    if (global_var_func.stop_migration == true)
                    {
                        return;
                    }

                    // demo control
                    if (global_var_func.license_demo == true && (child_node_count == global_var_func.demo_file_count && child_treenode.ImageIndex == 1))
                    {
                        continue;
                    }

                    // determine the new parent path
                    string child_parent_path;
                    if (parent_path == "")
                    {
                        child_parent_path = file_name;
                    }
                    else
                    {
                        child_parent_path = parent_path + separator + file_name;
                    }

                    // recursive function
                    migrate_onedrive_to_gdrive_data(src_drive_id, src_drive_user, dest_service, child_treenode, child_parent_path, separator, mainForm);

                    // if child node is file then increment the counter
                    if (child_treenode.ImageIndex == 1)
                    {
                        child_node_count++;
                    }
                }
            }
        }

        public static void migrate_onedrive_to_dropbox_data
        (
            string src_drive_id, 
            string src_drive_user, 
            DropboxClient dest_client, 
            TreeNode treenode, 
            string parent_path,
            string separator,
            frmMain mainForm
        )
        {
            string file_name = treenode.Text;

            // Migrate Drive Files
            if (treenode.ImageIndex == global_var_func.file_image_index)
            {
                // check if this file is to be included
                if (treenode.Checked == true)
                {
                    try
                    {
                        // get file/folder id
                        string file_id = treenode.Name;

                        Tuple<string, DateTime, string> file_metadata = onedrive.get_file_metadata(src_drive_id, src_drive_user, file_id);
                        // Read but not needed for a Dropbox upload, which takes only the path and
                        // the local file.
                        string mime_type = file_metadata.Item1;
                        DateTime creation_date = file_metadata.Item2;
                        string download_url = file_metadata.Item3;

                        // file is included for uploading
                        if (get_file_should_be_added_flag(file_name, creation_date) == true)
                        {
                            // get filepath
                            string file_path = get_local_temp_file_path(file_name);

                            // download file to destination
                            onedrive.download_file(download_url, file_path);

                            // create folder path at the destination
                            string dest_folder_path = create_dest_dropbox_folder_path(dest_client, parent_path, separator);
                            
                            // upload the file to the created folder path
                            dropbox.upload_file(dest_client, dest_folder_path, file_name, file_path);

                            // delete the file from local storage
                            file_delete(file_path);

                            // increment the count for the current drive to be migrated
                            global_var_func.current_drive_document_count++;

                            // increment the count for all drives to be migrated
                            global_var_func.files_processed_count++;

                            // update the count for the current drive to be migrated in datagridview
                            mainForm.exportDataGridView.Rows[global_var_func.current_drive_num - 1].Cells[2].Value = global_var_func.current_drive_document_count.ToString();

                            // update progress
                            mainForm.migrationBackgroundWorker.ReportProgress(global_var_func.files_processed_count);
                        }
                    }
                    catch (Exception e)
                    {
                        string exception_message = "OneDrive to DropBox Migration Failed";
                        handle_migration_exception(e, exception_message);
                    }
                }
            }

            // Folder file is checked
            else
            {
                int child_node_count = 0;
                foreach (TreeNode child_treenode in treenode.Nodes)
                {
                    // stop migration of files
                    if (global_var_func.stop_migration == true)
                    {
                        return;
                    }

                    // demo control
                    if (global_var_func.license_demo == true && (child_node_count == global_var_func.demo_file_count && child_treenode.ImageIndex == 1))
                    {
                        continue;
                    }

                    // determine the new parent path
                    string child_parent_path;
                    if (parent_path == "")
                    {
                        child_parent_path = file_name;
                    }
                    else
                    {
                        child_parent_path = parent_path + separator + file_name;
                    }

                    // recursive function
                    migrate_onedrive_to_dropbox_data(src_drive_id, src_drive_user, dest_client, child_treenode, child_parent_path, separator, mainForm);

                    // if child node is file then increment the counter
                    if (child_treenode.ImageIndex == 1)
                    {
                        child_node_count++;
                    }
                }
            }
        }

        /// <summary>
        /// Both ends are OneDrive. src_drive_user is used only to read metadata; uploads always go
        /// to "me/" on dest_drive_id.
        /// </summary>
        public static void migrate_onedrive_to_onedrive_data
        (
            string src_drive_id, 
            string src_drive_user, 
            string dest_drive_id, 
            TreeNode treenode, 
            string parent_path,
            string separator,
            frmMain mainForm
        )
        {
            string file_name = treenode.Text;

            // Migrate Drive Files
            if (treenode.ImageIndex == global_var_func.file_image_index)
            {
                // check if this file is to be included
                if (treenode.Checked == true)
                {
                    try
                    {
                        // get file/folder id
                        string file_id = treenode.Name;

                        Tuple<string, DateTime, string> onedrive_file_metadata = onedrive.get_file_metadata(src_drive_id, src_drive_user, file_id);
                        string mime_type = onedrive_file_metadata.Item1;
                        DateTime creation_date = onedrive_file_metadata.Item2;
                        string download_url = onedrive_file_metadata.Item3;

                        // file is included for uploading
                        if (get_file_should_be_added_flag(file_name, creation_date) == true)
                        {
                            // get filepath
                            string file_path = get_local_temp_file_path(file_name);

                            // download file to destination
                            onedrive.download_file(download_url, file_path);

                            // create folder path at the destination
                            string drive_user = "me/";

                            create_dest_onedrive_folder_path(dest_drive_id, drive_user, parent_path, separator);

                            // create upload path for the file
                            string dest_file_path = "root:/" + parent_path + "/" + file_name + ":/";

                            // upload the file to the created folder path
                            onedrive.upload_file(dest_drive_id, drive_user, dest_file_path, file_path);
                            
                            // delete the file from local storage
                            file_delete(file_path);

                            // increment the count for the current drive to be migrated
                            global_var_func.current_drive_document_count++;

                            // increment the count for all drives to be migrated
                            global_var_func.files_processed_count++;

                            // update the count for the current drive to be migrated in datagridview
                            mainForm.exportDataGridView.Rows[global_var_func.current_drive_num - 1].Cells[2].Value = global_var_func.current_drive_document_count.ToString();

                            // update progress
                            mainForm.migrationBackgroundWorker.ReportProgress(global_var_func.files_processed_count);
                        }
                    }
                    catch (Exception e)
                    {
                        string exception_message = "OneDrive to OneDrive Migration Failed";
                        handle_migration_exception(e, exception_message);
                    }
                }
            }

            // Folder file is checked
            else
            {
                int child_node_count = 0;
                foreach (TreeNode child_treenode in treenode.Nodes)
                {
                    // stop migration of files
                    if (global_var_func.stop_migration == true)
                    {
                        return;
                    }

                    // demo control
                    if (global_var_func.license_demo == true && (child_node_count == global_var_func.demo_file_count && child_treenode.ImageIndex == 1))
                    {
                        continue;
                    }

                    // determine the new parent path
                    string child_parent_path;
                    if (parent_path == "")
                    {
                        child_parent_path = file_name;
                    }
                    else
                    {
                        child_parent_path = parent_path + separator + file_name;
                    }

                    // recursive function
                    migrate_onedrive_to_onedrive_data(src_drive_id, src_drive_user, dest_drive_id, child_treenode, child_parent_path, separator, mainForm);

                    // if child node is file then increment the counter
                    if (child_treenode.ImageIndex == 1)
                    {
                        child_node_count++;
                    }
                }
            }
        }
    }
}
