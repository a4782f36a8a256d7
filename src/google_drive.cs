/*
 * Wraps the Google Drive v2 and Admin Directory APIs for the migrator. A Drive service is built in
 * one of two ways: through the installed-app OAuth flow, using a client secret embedded as a
 * manifest resource and a token cache folder, or through a P12 service account acting as a named
 * user. create_google_drive_hierarchy and get_file_metadata_and_add_to_parent call each other to
 * walk a folder tree and add nodes to the main form's source tree view. The remaining methods read
 * metadata, create folders, download or export content, and upload files. Every API call blocks
 * until it returns.
 */
using System;
using System.IO;
using System.Reflection;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Drive.v2;
using Google.Apis.Drive.v2.Data;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using Google.Apis.Util.Store;
using Google.Apis.Upload;
using Google.Apis.Download;
using Google.Apis.Admin.Directory.directory_v1;
using Google.Apis.Admin.Directory.directory_v1.Data;
using Google.Apis.Services;
using System.Security.Cryptography.X509Certificates;


namespace Cloud_Drive_Migrator
{
    public class google_drive
    {
        /// <summary>
        /// The driveId is the user key in the FileDataStore, so each drive id keeps its own cached
        /// token under credPath; passing true makes credPath a full path instead of a folder under
        /// the application data directory. Reading .Result blocks the caller until the user
        /// completes the consent flow.
        /// </summary>
        public static DriveService get_drive_service(string driveId, string credPath, string clientSecretPath)
        {
            var assembly = Assembly.GetExecutingAssembly();
            string[] scopes = {
                              DriveService.Scope.Drive ,
                              DriveService.Scope.DriveAppdata,
                              DriveService.Scope.DriveFile ,
                              DriveService.Scope.DriveMetadata
                              };
            UserCredential credential;
            // GetManifestResourceStream returns null for a resource name that is not embedded, so
            // clientSecretPath must match the embedded resource's full name.
            using (var stream = assembly.GetManifestResourceStream(clientSecretPath))
            {
                credential = GoogleWebAuthorizationBroker.AuthorizeAsync(GoogleClientSecrets.Load(stream).Secrets, scopes, driveId, CancellationToken.None, new FileDataStore(credPath, true)).Result;
            }
            var applicationName = String.Format("{0} {1}", global_var_func.company_name, global_var_func.product_name);
            return new DriveService(new BaseClientService.Initializer()
            {
                HttpClientInitializer = credential,
                ApplicationName = applicationName,
            });
        }

        // Google Users Management

        public static List<string> get_admin_users(string driveId, string credPath, string clientSecretPath)
        {
            var assembly = Assembly.GetExecutingAssembly();
            string[] scopes = { DirectoryService.Scope.AdminDirectoryUser };
            UserCredential credential;
            using (var stream = assembly.GetManifestResourceStream(clientSecretPath))
            {
                credential = GoogleWebAuthorizationBroker.AuthorizeAsync(GoogleClientSecrets.Load(stream).Secrets, scopes, driveId, CancellationToken.None, new FileDataStore(credPath, true)).Result;
            }

            var applicationName = String.Format("{0} {1}", global_var_func.company_name, global_var_func.product_name);
            DirectoryService service = new DirectoryService(new BaseClientService.Initializer()
            {
                HttpClientInitializer = credential,
                ApplicationName = applicationName,
            });

            UsersResource.ListRequest request = service.Users.List();
            // "my_customer" is the Directory API alias for the account of the authorized
            // administrator.
            request.Customer = "my_customer";
            request.OrderBy = UsersResource.ListRequest.OrderByEnum.Email;
            List<string> list_user_email = new List<string>();
            // Pages through the users until NextPageToken is empty.
            do
            {
                var users_page = request.Execute();
                IList<User> users = users_page.UsersValue;

                // UsersValue can be null on a page with no users, so the null check avoids a
                // failure when the domain is empty.
                if (users != null && users.Count > 0)
                {
                    foreach (var user in users)
                    {
                        // Only the primary address is collected; because the request orders by
                        // email, the returned list is sorted by it across all pages.
                        list_user_email.Add(user.PrimaryEmail);
                    }
                }
                request.PageToken = users_page.NextPageToken;
            } while (!String.IsNullOrEmpty(request.PageToken));
            return list_user_email;
        }

        /// <summary>
        /// Builds a service account credential whose User is driveId, so requests run as that user
        /// through domain-wide delegation. Every failure, including the empty-email check, is
        /// rethrown as a new Exception with message "CreateServiceAccountDriveFailed" and the
        /// original exception as InnerException.
        /// </summary>
        public static DriveService AuthenticateServiceAccount(string driveId, string serviceAccountEmail, string[] scopes, string p12FileSecret, string p12FilePath)
        {
            try
            {
                if (string.IsNullOrEmpty(serviceAccountEmail))
                {
                    throw new Exception("ServiceAccountEmail is required.");
                }

                Stream manifest_resource_file = Assembly.GetExecutingAssembly().GetManifestResourceStream(p12FilePath);
                long manifest_resource_file_length = manifest_resource_file.Length;
                byte[] p12KeyCert = new byte[manifest_resource_file_length];

                // The loop runs exactly Length times, so the whole resource is read into
                // p12KeyCert one byte at a time.
                for (long i = 0; i < manifest_resource_file_length; i++)
                {
                    p12KeyCert[i] = (byte)manifest_resource_file.ReadByte();
                }

                // MachineKeySet puts the private key in the machine key store instead of the user
                // profile, and Exportable lets the credential read the key back when it signs
                // tokens.
                var certificate = new X509Certificate2(p12KeyCert, p12FileSecret, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable);

                var credential = new ServiceAccountCredential(new ServiceAccountCredential.Initializer(serviceAccountEmail)
                {
                    User = driveId,
                    Scopes = scopes
                }.FromCertificate(certificate));

                var applicationName = String.Format("{0} {1}", global_var_func.company_name, global_var_func.product_name);
                var service = new DriveService(new BaseClientService.Initializer()
                {
                    HttpClientInitializer = credential,
                    ApplicationName = applicationName,
                });

                return service;
            }
            catch (Exception ex)
            {
                throw new Exception("CreateServiceAccountDriveFailed", ex);
            }
        }

        /// <summary>
        /// Requests the same four Drive scopes as get_drive_service, so both kinds of service have
        /// the same access.
        /// </summary>
        public static DriveService get_drive_service_admin(string driveId, string serviceAccountEmail, string p12FileSecret, string p12FilePath)
        {
            string[] scopes = { DriveService.Scope.Drive, DriveService.Scope.DriveAppdata, DriveService.Scope.DriveFile, DriveService.Scope.DriveMetadata };
            return AuthenticateServiceAccount(driveId, serviceAccountEmail, scopes, p12FileSecret, p12FilePath);
        }

        private static void get_file_metadata_and_add_to_parent(DriveService service, string fileId, TreeNode parent_node, frmMain mainForm)
        {
            // Each child costs one extra Files.Get request, because the child listing gives only
            // ids, not titles or MIME types.
            var request = service.Files.Get(fileId);
            var file = request.Execute();

            var title = file.Title;

            string file_type;
            // Only the Drive folder MIME type counts as a folder; every other item, Google Docs
            // included, becomes a file node and is not recursed into.
            if (file.MimeType == "application/vnd.google-apps.folder")
                file_type = "Folder";
            else
                file_type = "File";

            TreeNode node = new TreeNode(title);
            // The node's Name holds the Drive file id, so later code can find the file behind a
            // selected node.
            node.Name = fileId;
            if (file_type == "Folder")
                node.ImageIndex = node.SelectedImageIndex = global_var_func.folder_image_index;
            else
                node.ImageIndex = node.SelectedImageIndex = global_var_func.file_image_index;
            // Invoke runs frmMain.treeviewDelegate with node and parent_node on the tree view's
            // thread and waits for it to return, so the node is added before its children are
            // listed under it.
            mainForm.sourceDrivesTreeView.Invoke(frmMain.treeviewDelegate, node, parent_node);
            // if node is directory recursively go inside it
            if (file_type == "Folder")
                create_google_drive_hierarchy(service, fileId, node, mainForm);
        }

        /// <summary>
        /// Recursion depth equals the folder nesting depth, since every folder child calls back
        /// into this method through get_file_metadata_and_add_to_parent.
        /// </summary>
        public static void create_google_drive_hierarchy(DriveService service, string folderId, TreeNode parent_node, frmMain mainForm)
        {
            var request = service.Children.List(folderId);
            do
            {
                var children = request.Execute();

                foreach (var child in children.Items)
                {
                    get_file_metadata_and_add_to_parent(service, child.Id, parent_node, mainForm);
                }
                // An empty NextPageToken ends the loop after the last page has been processed.
                request.PageToken = children.NextPageToken;
            } while (!String.IsNullOrEmpty(request.PageToken));
        }

        public static Tuple<string, DateTime> get_file_metadata(DriveService service, string file_id)
        {
            var request = service.Files.Get(file_id);
            var file = request.Execute();
            // CreatedDate.Value throws InvalidOperationException when the file has no creation
            // date.
            return new Tuple<string, DateTime>(file.MimeType, file.CreatedDate.Value);
        }

        public static string create_folder(DriveService service, string folder_name, string parent_folder_id)
        {
            // Create metaData for a new Drive file
            Google.Apis.Drive.v2.Data.File fileMetadata = new Google.Apis.Drive.v2.Data.File();
            fileMetadata.Title = folder_name;
            fileMetadata.MimeType = "application/vnd.google-apps.folder";

            // With a null or empty parent id, no Parents list is sent and Drive places the folder
            // in the user's root.
            if (!String.IsNullOrEmpty(parent_folder_id))
                fileMetadata.Parents = new List<ParentReference>() { new ParentReference() { Id = parent_folder_id } };

            // Create a new file on Google Drive
            var request = service.Files.Insert(fileMetadata);
            // Restricting the response to "id" returns only the field this method uses.
            request.Fields = "id";
            var file = request.Execute();
            return file.Id;
        }

        /// <summary>
        /// The download is written straight to to_file_path. FileMode.Create overwrites an existing
        /// file at to_file_path. A failed download rethrows the exception it ended with.
        /// </summary>
        public static void download_file(DriveService service, string from_file_id, string to_file_path, string mime_type, bool google_doc_flag)
        {
            // mime_type is used only on the export path; ordinary files are fetched as stored
            // content.
            var file_stream = new FileStream(to_file_path, FileMode.Create, FileAccess.Write);
            IDownloadProgress download_progress;

            if (!google_doc_flag)
            {
                // Is not a google doc
                var request = service.Files.Get(from_file_id);
                download_progress = request.Download(file_stream);
            }
            else
            {
                // Is a google doc
                var request = service.Files.Export(from_file_id, mime_type);
                download_progress = request.Download(file_stream);
            }
            // The stream is closed before the status check, so after a failed download a partly
            // written file stays at to_file_path.
            file_stream.Close();
            if (download_progress.Status == DownloadStatus.Failed)
                throw download_progress.Exception;
        }

        /// <summary>
        /// Uploads the file with a media insert, titled to_file_title under the single parent
        /// parent_id with content type mime_type.
        /// </summary>
        public static void upload_file(DriveService service, string from_file_path, string to_file_title, string parent_id, string mime_type)
        {
            // https://developers.google.com/drive/v2/reference/files/insert
            FileStream uploadStream = new FileStream(from_file_path, FileMode.Open, FileAccess.Read);
            var progress = service.Files.Insert(
                new Google.Apis.Drive.v2.Data.File()
                {
                    Title = to_file_title,
                    Parents = new List<ParentReference>() { new ParentReference() { Id = parent_id } }
                }, uploadStream, mime_type).UploadAsync();
            // The continuation disposes the read stream once the upload task completes, whatever
            // its result.
            progress.ContinueWith(t =>
            {
                uploadStream.Dispose();
            });
            // Blocks until the upload finishes. A failed upload rethrows the exception it ended
            // with.
            progress.Wait();
            if (progress.Result.Status == UploadStatus.Failed)
                throw progress.Result.Exception;
        }
    }
}
