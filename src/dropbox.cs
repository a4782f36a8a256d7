using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Dropbox.Api;
using Dropbox.Api.Files;
using Dropbox.Api.Team;

namespace Cloud_Drive_Migrator
{
    /// <summary>
    /// Static helpers around the Dropbox API. Every call blocks on .Result or Wait, so they belong
    /// on a worker thread, not the UI thread.
    /// </summary>
    public class dropbox
    {
        /// <summary>
        /// Blocks until a request for redirect_uri's path reaches the listener; other requests
        /// are answered empty.
        /// </summary>
        private static HttpListenerContext wait_for_request(HttpListener http, Uri redirect_uri)
        {
            HttpListenerContext context = http.GetContext();
            while (context.Request.Url.AbsolutePath != redirect_uri.AbsolutePath)
            {
                context.Response.Close();
                context = http.GetContext();
            }
            return context;
        }

        /// <summary>
        /// Returns the access token saved in token.txt under cred_path. Without one it runs the
        /// browser sign-in: the authorize page sends the browser to redirect_uri with the token in
        /// the URL fragment, the page served there hands that URL to js_redirect_uri, and the
        /// token parsed from it is saved for the next login.
        /// </summary>
        public static string get_access_token(string cred_path, string api_key, Uri redirect_uri, string loopback_host, Uri js_redirect_uri)
        {
            string token_file = cred_path + @"\token.txt";
            if (File.Exists(token_file))
            {
                string saved_token = File.ReadAllText(token_file);
                if (!String.IsNullOrEmpty(saved_token))
                    return saved_token;
            }

            var http = new HttpListener
            {
                Prefixes = { loopback_host }
            };
            http.Start();

            Uri authorize_uri = DropboxOAuth2Helper.GetAuthorizeUri(OAuthResponseType.Token, api_key, redirect_uri);
            System.Diagnostics.Process.Start(authorize_uri.ToString());

            string page;
            using (var reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("Cloud_Drive_Migrator.dropbox_redirect.html")))
            {
                page = reader.ReadToEnd().Replace("JS_REDIRECT_URI", js_redirect_uri.ToString());
            }
            HttpListenerContext context = wait_for_request(http, redirect_uri);
            byte[] page_bytes = Encoding.UTF8.GetBytes(page);
            context.Response.ContentType = "text/html";
            context.Response.OutputStream.Write(page_bytes, 0, page_bytes.Length);
            context.Response.Close();

            context = wait_for_request(http, js_redirect_uri);
            Uri redirected_uri = new Uri(context.Request.QueryString["url_with_fragment"]);
            context.Response.Close();
            http.Stop();

            string access_token = DropboxOAuth2Helper.ParseTokenFragment(redirected_uri).AccessToken;
            Directory.CreateDirectory(cred_path);
            File.WriteAllText(token_file, access_token);
            return access_token;
        }

        /// <summary>
        /// Team member email to team member id, for the administrator login.
        /// </summary>
        public static Dictionary<string, string> get_team_members(string access_token)
        {
            Dictionary<string, string> member_map = new Dictionary<string, string>();
            using (var team_client = new DropboxTeamClient(access_token))
            {
                MembersListResult members = team_client.Team.MembersListAsync().Result;
                while (true)
                {
                    foreach (TeamMemberInfo member in members.Members)
                    {
                        member_map[member.Profile.Email] = member.Profile.TeamMemberId;
                    }
                    if (!members.HasMore)
                        break;
                    members = team_client.Team.MembersListContinueAsync(members.Cursor).Result;
                }
            }
            return member_map;
        }

        /// <summary>
        /// Creates the folder at path (relative to the root, "/" as separator) and returns its
        /// full path, which upload_file takes; a folder already there is reused.
        /// </summary>
        public static string create_folder(DropboxClient client, string path)
        {
            string folder_path = "/" + path;
            try
            {
                return client.Files.CreateFolderV2Async(folder_path).Result.Metadata.PathDisplay;
            }
            catch (AggregateException e) when (e.InnerException is ApiException<CreateFolderError>)
            {
                return folder_path;
            }
        }

        /// <summary>
        /// Files up to dropbox_upload_chunk_size go in one request; larger ones through an upload
        /// session in chunks of that size, overwriting a file of the same name.
        /// </summary>
        public static void upload_file(DropboxClient client, string folder_path, string file_name, string local_path)
        {
            string path = folder_path + "/" + file_name;
            using (var stream = File.OpenRead(local_path))
            {
                if (stream.Length <= global_var_func.dropbox_upload_chunk_size)
                {
                    client.Files.UploadAsync(path, WriteMode.Overwrite.Instance, body: stream).Wait();
                    return;
                }

                byte[] buffer = new byte[global_var_func.dropbox_upload_chunk_size];
                string session_id = null;
                ulong offset = 0;
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    using (var chunk = new MemoryStream(buffer, 0, read))
                    {
                        if (session_id == null)
                            session_id = client.Files.UploadSessionStartAsync(body: chunk).Result.SessionId;
                        else if ((long)offset + read < stream.Length)
                            client.Files.UploadSessionAppendV2Async(new UploadSessionCursor(session_id, offset), body: chunk).Wait();
                        else
                            client.Files.UploadSessionFinishAsync(new UploadSessionCursor(session_id, offset), new CommitInfo(path, WriteMode.Overwrite.Instance), body: chunk).Wait();
                    }
                    offset += (ulong)read;
                }
            }
        }

        /// <summary>
        /// Dropbox keeps no creation date, so the file's client modified time stands for it.
        /// </summary>
        public static DateTime get_file_metadata(DropboxClient client, string file_id)
        {
            return client.Files.GetMetadataAsync(file_id).Result.AsFile.ClientModified.ToLocalTime();
        }

        public static void download_file(DropboxClient client, string file_id, string local_path)
        {
            using (var response = client.Files.DownloadAsync(file_id).Result)
            using (var content = response.GetContentAsStreamAsync().Result)
            using (var file = new FileStream(local_path, FileMode.Create, FileAccess.Write))
            {
                content.CopyTo(file);
            }
        }

        /// <summary>
        /// Adds every entry under folder_path ("" for the root, or a folder id) to the tree,
        /// depth first, through Invoke; node Name is the entry's id.
        /// </summary>
        public static void create_dropbox_hierarchy(DropboxClient client, string folder_path, TreeNode parent_node, frmMain mainForm)
        {
            ListFolderResult result = client.Files.ListFolderAsync(folder_path).Result;
            while (true)
            {
                foreach (Metadata entry in result.Entries)
                {
                    TreeNode node = new TreeNode(entry.Name);
                    if (entry.IsFolder)
                    {
                        node.Name = entry.AsFolder.Id;
                        node.ImageIndex = node.SelectedImageIndex = global_var_func.folder_image_index;
                    }
                    else
                    {
                        node.Name = entry.AsFile.Id;
                        node.ImageIndex = node.SelectedImageIndex = global_var_func.file_image_index;
                    }
                    mainForm.sourceDrivesTreeView.Invoke(frmMain.treeviewDelegate, node, parent_node);
                    if (entry.IsFolder)
                        create_dropbox_hierarchy(client, entry.AsFolder.Id, node, mainForm);
                }
                if (!result.HasMore)
                    break;
                result = client.Files.ListFolderContinueAsync(result.Cursor).Result;
            }
        }
    }
}
