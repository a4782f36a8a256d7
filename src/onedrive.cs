/*
 * Obtains Microsoft Graph access tokens and makes the OneDrive calls the migrator needs: listing
 * users, walking a drive's folders into a tree view, reading file metadata, creating folders,
 * downloading files and uploading them in chunks. GetAccessToken either reuses a refresh token
 * kept in token.txt under the credential folder or runs a browser sign-in caught by a local
 * HttpListener, and both token exchanges rewrite that file. The drive helpers other than
 * download_file read the current source or destination token from global_var_func. When that token
 * is near expiry they refresh it first, writing the new token to the shared current-token fields
 * and to the matching connection-map entry. Every response body is read as text and parsed with
 * Json.NET into the types of onedrive_api_response.
 */
using System;
using System.Windows.Forms;
using Google.Apis.Admin.Directory.directory_v1;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Drive.v2;
using Google.Apis.Drive.v2.Data;
using Google.Apis.Util.Store;
using System.Text;
using Google.Apis.Services;
using System.Net;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using Newtonsoft.Json;

namespace Cloud_Drive_Migrator
{
    /// <summary>
    /// All members are static and the class keeps no state of its own; tokens and connections live
    /// in global_var_func.
    /// </summary>
    public class onedrive
    {
        /// <summary>
        /// Blocks on the listener until a request arrives whose path equals the redirect URI's
        /// path, then returns that request's "code" query value, or null when the query has none.
        /// The caller must have started the listener first.
        /// </summary>
        private static string HandleOAuth2Redirect(HttpListener http, Uri redirectUri)
        {
            HttpListenerContext context = http.GetContext();

            // Sometimes, there are multiple requests processed at HTTP endpoint.
            // The desired one is distinguished by having the redirect path
            while (context.Request.Url.AbsolutePath != redirectUri.AbsolutePath)
                context = http.GetContext();

            return context.Request.QueryString.Get("code");
        }

        #region onedrive Authentication

        /// <summary>
        /// Returns the whole text of token.txt in cred_path, or null when that file does not exist.
        /// GetAccessToken treats null and an empty file alike and falls back to interactive
        /// sign-in.
        /// </summary>
        private static string get_saved_refresh_token(string cred_path)
        {
            string saved_refresh_token = null;

            if (System.IO.File.Exists(cred_path + @"\token.txt"))
            {
                //// Read the file as one string.
                using (StreamReader token_sr = new StreamReader(cred_path + @"\token.txt"))
                {
                    saved_refresh_token = token_sr.ReadToEnd();
                }
            }

            return saved_refresh_token;
        }

        /// <summary>
        /// Runs the interactive part of the authorization-code flow. It starts a listener on
        /// loopbackHost, opens the authorization URL in the default browser and waits with no
        /// timeout until the redirect reaches the listener, then returns the code it carries.
        /// </summary>
        private static string GetCode(string loopbackHost, string clientId, Uri redirectUri)
        {
            var http = new HttpListener
            {
                Prefixes = { loopbackHost }
            };

            // Started before the browser opens, so the redirect cannot arrive before anything is
            // listening.
            http.Start();

            // offline_access is what makes the token endpoint return a refresh token, and the rest
            // of this class depends on having one.
            string scopes = "offline_access Files.ReadWrite.All User.ReadWrite.All Directory.ReadWrite.All";

            // Creates the OAuth 2.0 authorization request.
            var authReqURL = $"{global_var_func.onedrive_login_host}common/oauth2/v2.0/authorize?client_id={clientId}&scope={scopes}&response_type=code&redirect_uri={redirectUri}";

            // Opens request in the browser.
            System.Diagnostics.Process.Start(authReqURL);

            var code = HandleOAuth2Redirect(http, redirectUri);
            // Stopped once the code is in hand; each call builds a new listener.
            http.Stop();

            return code;
        }

        /// <summary>
        /// Creates cred_path if needed and overwrites token.txt with the given refresh token, so
        /// the next GetAccessToken call takes the refresh path.
        /// </summary>
        private static void save_refresh_token(string refresh_token, string cred_path)
        {
            System.IO.Directory.CreateDirectory(cred_path);
            //// Write the string to a file.
            using (StreamWriter token_sw = new StreamWriter(cred_path + @"\token.txt"))
            {
                token_sw.Write(refresh_token);
            }
        }

        /// <summary>
        /// Exchanges an authorization code at the token endpoint and returns (access token, local
        /// expiry time, refresh token), storing the refresh token on disk before returning.
        /// redirect_uri must be the same one used when the code was requested.
        /// </summary>
        private static Tuple<string, DateTime, string> fetch_access_token_using_code(string code, string client_id, Uri redirect_uri, string client_secret, string cred_path)
        {
            // Each value is URL-encoded because the body is form-encoded; an unencoded '&' or '='
            // in a value would split or corrupt the fields.
            string payload = String.Format("client_id={0}&redirect_uri={1}&client_secret={2}&code={3}&grant_type=authorization_code", WebUtility.UrlEncode(client_id), WebUtility.UrlEncode(redirect_uri.ToString()), WebUtility.UrlEncode(client_secret), WebUtility.UrlEncode(code));
            var payload_bytes = Encoding.UTF8.GetBytes(payload);

            var request = (HttpWebRequest)WebRequest.Create(global_var_func.onedrive_login_host + "common/oauth2/v2.0/token");
            request.Method = "POST";
            request.KeepAlive = true;
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = payload_bytes.Length;
            Stream newStream = request.GetRequestStream();
            newStream.Write(payload_bytes, 0, payload_bytes.Length);
            newStream.Close();

            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            string resp_json = "";

            using (var streamReader = new StreamReader(response.GetResponseStream()))
            {
                resp_json = streamReader.ReadToEnd();
            }

            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception("Fetch access token using code api call failed. Response = " + resp_json);
            }

            // When the target is object, Json.NET turns JSON integers into long, which is why
            // expires_in is unboxed as long. A missing key makes the dictionary indexer throw.
            var token_res_obj = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, Object>>(resp_json);

            string access_token = (string)token_res_obj["access_token"];
            string refresh_token = (string)token_res_obj["refresh_token"];
            long expires_in = (long)token_res_obj["expires_in"];
            // Expiry is counted from the local clock after the reply arrives; for expires_in 3600
            // it is now plus one hour.
            DateTime expiration_timestamp = DateTime.Now.AddSeconds(expires_in);

            save_refresh_token(refresh_token, cred_path);

            return new Tuple<string, DateTime, string>(access_token, expiration_timestamp, refresh_token);
        }

        /// <summary>
        /// Same exchange as fetch_access_token_using_code, but with the refresh_token grant. The
        /// refresh token in the response replaces the old one: it is saved to token.txt and
        /// returned, and the refresh helpers below store it in the connection maps for the next
        /// refresh.
        /// </summary>
        private static Tuple<string, DateTime, string> fetch_access_token_using_refresh_token(string refresh_token, string client_id, Uri redirect_uri, string client_secret, string cred_path)
        {
            string payload = String.Format("client_id={0}&redirect_uri={1}&client_secret={2}&refresh_token={3}&grant_type=refresh_token", WebUtility.UrlEncode(client_id), WebUtility.UrlEncode(redirect_uri.ToString()), WebUtility.UrlEncode(client_secret), WebUtility.UrlEncode(refresh_token));
            var payload_bytes = Encoding.UTF8.GetBytes(payload);

            var request = (HttpWebRequest)WebRequest.Create(global_var_func.onedrive_login_host + "common/oauth2/v2.0/token");
            request.Method = "POST";
            request.KeepAlive = true;
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = payload_bytes.Length;
            Stream newStream = request.GetRequestStream();
            newStream.Write(payload_bytes, 0, payload_bytes.Length);
            newStream.Close();

            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            string resp_json = "";

            using (var streamReader = new StreamReader(response.GetResponseStream()))
            {
                resp_json = streamReader.ReadToEnd();
            }

            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception("Fetch access token using refresh token api call failed. Response = " + resp_json);
            }

            var token_res_obj = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, Object>>(resp_json);

            string access_token = (string)token_res_obj["access_token"];
            string refresh_token_local = (string)token_res_obj["refresh_token"];
            long expires_in = (long)token_res_obj["expires_in"];
            DateTime expiration_timestamp = DateTime.Now.AddSeconds(expires_in);

            save_refresh_token(refresh_token_local, cred_path);

            return new Tuple<string, DateTime, string>(access_token, expiration_timestamp, refresh_token_local);
        }

        /// <summary>
        /// Entry point for authentication. A saved refresh token selects the silent refresh grant;
        /// otherwise the browser flow runs. Either way, token.txt ends up holding the latest
        /// refresh token.
        /// </summary>
        public static Tuple<string, DateTime, string> GetAccessToken(string credPath, string loopbackHost, string clientId, Uri redirectUri, string clientSecret)
        {
            var saved_refresh_token = get_saved_refresh_token(credPath);

            try
            {
                if (String.IsNullOrEmpty(saved_refresh_token))
                {
                    var code = GetCode(loopbackHost, clientId, redirectUri);
                    return fetch_access_token_using_code(code, clientId, redirectUri, clientSecret, credPath);
                }
                else
                {
                    return fetch_access_token_using_refresh_token(saved_refresh_token, clientId, redirectUri, clientSecret, credPath);
                }
            }
            catch(Exception e)
            {
                // Any failure, including HTTP, JSON or file errors, is rethrown under one message
                // with the original kept as InnerException.
                throw new Exception("Creation of access token failed", e);
            }
        }

        #endregion

        #region API Methods

        #region Get Drive Users

        /// <summary>
        /// Lists the mail address of each user of /users, page by page. A user with no mailbox
        /// adds a null entry.
        /// </summary>
        public static List<string> get_admin_users(string access_token)
        {
            // Uses the token passed in and makes no expiry check, so the whole listing depends on
            // that token staying valid.
            List<string> drive_user_list = new List<string>();
            string request_url = global_var_func.onedrive_graph_host + "v1.0/users";

            // Each page but the last names the next one in "@odata.nextLink".
            do
            {
                var request = (HttpWebRequest)WebRequest.Create(request_url);
                request.Method = "GET";
                request.KeepAlive = true;
                request.Headers.Add("Authorization", String.Format("Bearer {0}", access_token));
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                string resp_json = "";

                using (var streamReader = new StreamReader(response.GetResponseStream()))
                {
                    resp_json = streamReader.ReadToEnd();
                }

                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new Exception("Get users api call failed. Response = " + resp_json);
                }

                var res_obj = JsonConvert.DeserializeObject<onedrive_api_response.UsersResponse>(resp_json);

                foreach (onedrive_api_response.URES_DriveUser user in res_obj.value)
                {
                    drive_user_list.Add(user.mail);
                }

                // The next link is used unchanged as the next request URL, along with whatever
                // query the service put in it.
                request_url = res_obj.odataNextLink;
            } while (request_url != null);

            return drive_user_list;
        }

        #endregion

        #endregion

        #region Helper methods

        /// <summary>
        /// Refreshes the source connection keyed by src_drive_id. It reads the refresh token and
        /// credential path from the last tuple slot, obtains new tokens, and publishes them to the
        /// shared current source token fields and to a rebuilt map entry. The key must exist in
        /// source_drive_id_connection_map, or the indexer throws.
        /// </summary>
        public static void refresh_source_token_before_expiry(string src_drive_id)
        {
            // Slot layout used here: Item1 type, Item2 admin option, Item3 user list, Item4
            // per-user DriveService map, Item5 access token, Item6 expiry, Item7 user-to-member-id
            // map, and Rest holding (refresh token, credential path).
            Tuple<string, bool, List<string>, Dictionary<string, DriveService>, string, DateTime, Dictionary<string, string>, Tuple<string, string>> cur_src_drive_id_connection_map_value = global_var_func.source_drive_id_connection_map[src_drive_id];

            string type = cur_src_drive_id_connection_map_value.Item1;
            bool admin_option = cur_src_drive_id_connection_map_value.Item2;
            List<string> drive_user_list = cur_src_drive_id_connection_map_value.Item3;
            Dictionary<string, DriveService> drive_user_service_map = cur_src_drive_id_connection_map_value.Item4;
            Dictionary<string, string> dropbox_user_member_id_map = cur_src_drive_id_connection_map_value.Item7;
            Tuple<string, string> onedrive_token_rest = cur_src_drive_id_connection_map_value.Rest;
            string old_refresh_token = onedrive_token_rest.Item1;
            string cred_path = onedrive_token_rest.Item2;

            // This call also rewrites token.txt under cred_path.
            var src_access_and_refresh_tokens = onedrive.fetch_access_token_using_refresh_token(old_refresh_token, global_var_func.onedrive_client_id, global_var_func.onedrive_redirect_uri, global_var_func.onedrive_client_secret, cred_path);

            string new_access_token = src_access_and_refresh_tokens.Item1;
            DateTime new_expiration_timestamp = src_access_and_refresh_tokens.Item2;
            string new_refresh_token = src_access_and_refresh_tokens.Item3;

            // The request helpers read these shared fields, so every request made after this point
            // uses the new token.
            global_var_func.cur_src_access_token = new_access_token;
            global_var_func.cur_src_access_token_expiration_timestamp = new_expiration_timestamp;

            Tuple<string, string> new_onedrive_token_rest = new Tuple<string, string>(new_refresh_token, cred_path);
            // Tuples are immutable, so a new entry is built with the unchanged slots carried
            // across and only the access token, expiry and refresh token replaced.
            Tuple<string, bool, List<string>, Dictionary<string, DriveService>, string, DateTime, Dictionary<string, string>, Tuple<string, string>> new_src_drive_id_connection_map_value = new Tuple<string, bool, List<string>, Dictionary<string, DriveService>, string, DateTime, Dictionary<string, string>, Tuple<string, string>>(type, admin_option, drive_user_list, drive_user_service_map, new_access_token, new_expiration_timestamp, dropbox_user_member_id_map, new_onedrive_token_rest);

            global_var_func.source_drive_id_connection_map[src_drive_id] = new_src_drive_id_connection_map_value;
        }

        /// <summary>
        /// Destination counterpart of refresh_source_token_before_expiry. Here the map value is
        /// (type, DriveService, access token, expiry, (refresh token, credential path)), and the
        /// same update order and rebuild apply.
        /// </summary>
        public static void refresh_destination_token_before_expiry(string dest_drive_id)
        {
            Tuple<string, DriveService, string, DateTime, Tuple<string, string>> cur_dest_drive_id_connection_map_value = global_var_func.destination_drive_id_connection_map[dest_drive_id];

            string type = cur_dest_drive_id_connection_map_value.Item1;
            DriveService service_client = cur_dest_drive_id_connection_map_value.Item2;
            Tuple<string, string> onedrive_token_rest = cur_dest_drive_id_connection_map_value.Item5;
            string old_refresh_token = onedrive_token_rest.Item1;
            string cred_path = onedrive_token_rest.Item2;

            var dest_access_and_refresh_tokens = onedrive.fetch_access_token_using_refresh_token(old_refresh_token, global_var_func.onedrive_client_id, global_var_func.onedrive_redirect_uri, global_var_func.onedrive_client_secret, cred_path);

            string new_access_token = dest_access_and_refresh_tokens.Item1;
            DateTime new_expiration_timestamp = dest_access_and_refresh_tokens.Item2;
            string new_refresh_token = dest_access_and_refresh_tokens.Item3;

            global_var_func.cur_dest_access_token = new_access_token;
            global_var_func.cur_dest_access_token_expiration_timestamp = new_expiration_timestamp;

            Tuple<string, string> new_onedrive_token_rest = new Tuple<string, string>(new_refresh_token, cred_path);
            Tuple<string, DriveService, string, DateTime, Tuple<string, string>> new_dest_drive_id_connection_value = new Tuple<string, DriveService, string, DateTime, Tuple<string, string>>(type, service_client, new_access_token, new_expiration_timestamp, new_onedrive_token_rest);

            global_var_func.destination_drive_id_connection_map[dest_drive_id] = new_dest_drive_id_connection_value;
        }

        /// <summary>
        /// Recursively adds every child of items_path under parent_node, depth first, with one
        /// request per page of each folder.
        /// </summary>
        public static void create_onedrive_hierarchy(string src_drive_id, string drive_user, string items_path, TreeNode parent_node, frmMain mainForm)
        {
            // A refresh happens when fewer than onedrive_max_token_time seconds remain: with a
            // limit of 300 and 120 seconds left, 120 < 300 triggers it. The check runs at the
            // start of each recursive call, so a long walk renews the token between folders, not
            // between pages.
            if ((global_var_func.cur_src_access_token_expiration_timestamp - DateTime.Now).TotalSeconds < global_var_func.onedrive_max_token_time)
            {
                refresh_source_token_before_expiry(src_drive_id);
            }

            // drive_user goes directly before "drive/" and items_path directly before "children",
            // so each needs its own trailing slash when not empty. The recursion passes
            // "items/{id}/".
            string request_url = String.Format("{2}v1.0/{0}drive/{1}children", drive_user, items_path, global_var_func.onedrive_graph_host);

            // Each page but the last names the next one in "@odata.nextLink".
            do
            {
                var request = (HttpWebRequest)WebRequest.Create(request_url);
                request.Method = "GET";
                request.KeepAlive = true;
                request.Headers.Add("Authorization", String.Format("Bearer {0}", global_var_func.cur_src_access_token));
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                string resp_json = "";

                using (var streamReader = new StreamReader(response.GetResponseStream()))
                {
                    resp_json = streamReader.ReadToEnd();
                }

                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new Exception("Get drive item children api call failed. Response = " + resp_json);
                }

                var res_obj = JsonConvert.DeserializeObject<onedrive_api_response.DriveItemChildrenResponse>(resp_json);

                foreach (onedrive_api_response.DICRES_DriveItemChildren item in res_obj.value)
                {
                    string itemType;

                    // Only items with a file facet count as files. Anything else, including an
                    // item with neither facet, is treated as a folder and gets its own listing.
                    if (item.file != null)
                    {
                        itemType = "File";
                    }
                    else
                    {
                        itemType = "Folder";
                    }

                    string name = item.name;
                    string itemId = item.id;

                    TreeNode newNode = new TreeNode(name);
                    // The node's Name holds the item id, so later steps can find the drive item
                    // from the tree node, while the visible text is the item name.
                    newNode.Name = itemId;

                    if (itemType == "Folder")
                    {
                        newNode.ImageIndex = newNode.SelectedImageIndex = global_var_func.folder_image_index;
                    }
                    else
                    {
                        newNode.ImageIndex = newNode.SelectedImageIndex = global_var_func.file_image_index;
                    }

                    // Invoke runs the delegate on the tree view's thread and waits for it, which
                    // lets this walk run on a worker thread. The node is attached before its own
                    // children are fetched, so they always have a parent in the tree.
                    mainForm.sourceDrivesTreeView.Invoke(frmMain.treeviewDelegate, newNode, parent_node);

                    if (itemType == "Folder")
                    {
                        // Depth first: a folder's whole subtree is listed before the next item on
                        // this page.
                        create_onedrive_hierarchy(src_drive_id, drive_user, "items/" + itemId + @"/", newNode, mainForm);
                    }
                }

                request_url = res_obj.odataNextLink;
            } while (request_url != null);
        }

        /// <summary>
        /// Returns (MIME type, creation time, download URL) for one item. item_id must name a file,
        /// because the file facet's mimeType is read directly.
        /// </summary>
        public static Tuple<string, DateTime, string> get_file_metadata(string src_drive_id, string drive_user, string item_id)
        {
            if ((global_var_func.cur_src_access_token_expiration_timestamp - DateTime.Now).TotalSeconds < global_var_func.onedrive_max_token_time)
            {
                refresh_source_token_before_expiry(src_drive_id);
            }

            var request = (HttpWebRequest)WebRequest.Create(String.Format("{2}v1.0/{0}drive/items/{1}", drive_user, item_id, global_var_func.onedrive_graph_host));
            request.Method = "GET";
            request.KeepAlive = true;
            request.Headers.Add("Authorization", String.Format("Bearer {0}", global_var_func.cur_src_access_token));
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            string resp_json = "";
            string download_url;
            DateTime createdDateTime;

            using (var streamReader = new StreamReader(response.GetResponseStream()))
            {
                resp_json = streamReader.ReadToEnd();
            }

            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception("Get drive item details api call failed. Response = " + resp_json);
            }

            // The body is parsed twice. The typed object gives the file facet and creation time,
            // and a plain dictionary gives "@microsoft.graph.downloadUrl", a name that binds to no
            // property of the typed class; the indexer throws if that key is absent.
            var res_obj = JsonConvert.DeserializeObject<onedrive_api_response.DICRES_DriveItemChildren>(resp_json);

            var dyn_res_obj = JsonConvert.DeserializeObject<Dictionary<string, Object>>(resp_json);
            download_url = (string)dyn_res_obj["@microsoft.graph.downloadUrl"];

            createdDateTime = res_obj.createdDateTime;

            return new Tuple<string, DateTime, string>(res_obj.file.mimeType, createdDateTime, download_url);
        }

        /// <summary>
        /// Creates folder_name under parent_item_id, or under the drive root when parent_item_id is
        /// null or empty, and returns the new folder's id for use as the parent in later calls.
        /// </summary>
        public static string create_folder(string dest_drive_id, string drive_user, string parent_item_id, string folder_name)
        {
            if ((global_var_func.cur_dest_access_token_expiration_timestamp - DateTime.Now).TotalSeconds < global_var_func.onedrive_max_token_time)
            {
                refresh_destination_token_before_expiry(dest_drive_id);
            }

            // The empty folder object serializes to {}, and that is what makes the new item a
            // folder rather than a file.
            string payload = JsonConvert.SerializeObject(new onedrive_api_response.CreateFolderRequest
            {
                name = folder_name,
                folder = new onedrive_api_response.CFREQ_FolderMetadata()
            });
            var payload_bytes = Encoding.UTF8.GetBytes(payload);

            string request_url;
            if (String.IsNullOrEmpty(parent_item_id))
            {
                request_url = global_var_func.onedrive_graph_host + "v1.0/" + drive_user + "drive/root/children";
            }
            else
            {
                request_url = String.Format("{2}v1.0/{0}drive/items/{1}/children", drive_user, parent_item_id, global_var_func.onedrive_graph_host);
            }

            var request = (HttpWebRequest)WebRequest.Create(request_url);
            request.Method = "POST";
            request.KeepAlive = true;
            request.Headers.Add("Authorization", String.Format("Bearer {0}", global_var_func.cur_dest_access_token));
            request.ContentType = "application/json";
            request.ContentLength = payload_bytes.Length;
            Stream newStream = request.GetRequestStream();
            newStream.Write(payload_bytes, 0, payload_bytes.Length);
            newStream.Close();

            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            string resp_json = "";

            using (var streamReader = new StreamReader(response.GetResponseStream()))
            {
                resp_json = streamReader.ReadToEnd();
            }

            // Creation answers 201 Created, so only that status counts as success here.
            if (response.StatusCode != HttpStatusCode.Created)
            {
                throw new Exception("Create folder api call failed. Response = " + resp_json);
            }

            var res_obj = JsonConvert.DeserializeObject<onedrive_api_response.CreateFolderResponse>(resp_json);

            return res_obj.id;
        }

        /// <summary>
        /// Fetches the URL as given, with no Authorization header, and writes the body to
        /// to_file_path, replacing any existing file.
        /// </summary>
        public static void download_file(string from_file_download_url, string to_file_path)
        {
            using (WebClient client = new WebClient())
            {
                client.DownloadFile(from_file_download_url, to_file_path);
            }
        }

        /// <summary>
        /// Uploads a local file through an upload session. One POST opens the session, then the
        /// file goes to the returned uploadUrl as consecutive PUTs, each with its own
        /// Content-Range. to_file_path sits between "drive/" and "createUploadSession", so it must
        /// already end with whatever separator that path form needs.
        /// </summary>
        public static void upload_file(string dest_drive_id, string drive_user, string to_file_path, string from_file_path)
        {
            // The token is checked once, before the session opens; the chunk PUTs carry no
            // Authorization header and rely only on uploadUrl.
            if ((global_var_func.cur_dest_access_token_expiration_timestamp - DateTime.Now).TotalSeconds < global_var_func.onedrive_max_token_time)
            {
                refresh_destination_token_before_expiry(dest_drive_id);
            }

            var request = (HttpWebRequest)WebRequest.Create(String.Format("{2}v1.0/{0}drive/{1}createUploadSession", drive_user, to_file_path, global_var_func.onedrive_graph_host));
            request.Method = "POST";
            request.KeepAlive = true;
            request.Headers.Add("Authorization", String.Format("Bearer {0}", global_var_func.cur_dest_access_token));
            // Session creation has an empty body, so the length is set to zero explicitly.
            request.ContentLength = 0;
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            string resp_json = "";

            using (var streamReader = new StreamReader(response.GetResponseStream()))
            {
                resp_json = streamReader.ReadToEnd();
            }

            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception("Upload file create upload session api call failed. Response = " + resp_json);
            }

            var res_obj = JsonConvert.DeserializeObject<onedrive_api_response.CreateUploadSessionResponse>(resp_json);

            string uploadUrl = res_obj.uploadUrl;

            // Every chunk except the last is onedrive_upload_chunk_size bytes.
            int maxSizeInBytes = global_var_func.onedrive_upload_chunk_size;

            // The file is read from disk one chunk at a time, as each chunk is sent.
            using (var stream = System.IO.File.OpenRead(from_file_path))
            {
                long fileBytesLength = stream.Length;

                // The chunk count is rounded up: a 2500-byte file with 1000-byte chunks gives 3.
                // An empty file gives 0, so no PUT follows the session creation.
                double numberOfChunks = Math.Ceiling((double)stream.Length / maxSizeInBytes);
                byte[] chunkedFile;

                for (int offset = 0; offset < numberOfChunks; offset++)
                {
                    // Each chunk gets a fresh buffer, and only the bytes actually read are sent,
                    // so the shorter last chunk carries no padding.
                    chunkedFile = new byte[maxSizeInBytes];
                    int chunkedFileBytesLength = stream.Read(chunkedFile, 0, maxSizeInBytes);

                    request = (HttpWebRequest)WebRequest.Create(uploadUrl);
                    request.Method = "PUT";
                    request.KeepAlive = true;
                    // The start is the chunk index times the chunk size, and the end is start plus
                    // bytes read minus one. In the example above the headers are "bytes
                    // 0-999/2500", "bytes 1000-1999/2500" and "bytes 2000-2499/2500". The long
                    // casts keep the product from overflowing int for files larger than 2 GB.
                    string range = "bytes " + ((long)maxSizeInBytes * offset).ToString() + "-" + ((long)maxSizeInBytes * offset + chunkedFileBytesLength - 1).ToString() + "/" + fileBytesLength.ToString();
                    request.Headers.Add("Content-Range", range);
                    Stream newStream = request.GetRequestStream();
                    newStream.Write(chunkedFile, 0, chunkedFileBytesLength);
                    newStream.Close();

                    response = (HttpWebResponse)request.GetResponse();
                    resp_json = "";

                    using (var streamReader = new StreamReader(response.GetResponseStream()))
                    {
                        resp_json = streamReader.ReadToEnd();
                    }

                    // Intermediate chunks and the final one answer with different success codes,
                    // so 200, 201 and 202 are all accepted. Chunks go strictly in order, one
                    // request at a time.
                    if (response.StatusCode != HttpStatusCode.Created && response.StatusCode != HttpStatusCode.OK && response.StatusCode != HttpStatusCode.Accepted)
                    {
                        throw new Exception("Upload Session put api call failed. Response = " + resp_json);
                    }
                }
            }
        }

        #endregion
    }
}
