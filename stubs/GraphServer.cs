// Stand-in for Microsoft Graph and its sign-in token endpoint: a small HTTP server on 127.0.0.1
// serving the routes onedrive.cs calls, on the stand-in's OneDrive accounts (onedrive/<mail>/).
// Refresh tokens are the ones the sign-in stand-in issued; each grant replaces the refresh token
// it was given, and an unknown one is refused with 400. Access tokens are kept in the same on-disk
// register, so they outlive a restart of the server as a real service's do. Listings come in
// pages of Graph's default sizes: 100 users, 200 children.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;

namespace Stubs
{
    public class GraphServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly ConcurrentDictionary<string, Tuple<string, string>> upload_sessions = new ConcurrentDictionary<string, Tuple<string, string>>();

        public GraphServer(int port)
        {
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
        }

        public string Url { get; private set; }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ => Serve(context));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private static void Reply(HttpListenerContext context, int status, object body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>
        /// Answers a listing one page at a time, as Graph does: a page but the last names the next
        /// one in "@odata.nextLink" (the same address with $skiptoken, the index of its first item).
        /// </summary>
        private static void Page(HttpListenerContext context, List<object> items, int page_size)
        {
            // $top and any other query options are ignored and left out of nextLink. Graph honours
            // $top and carries the options to the next page.
            int start = int.Parse(context.Request.QueryString["$skiptoken"] ?? "0");
            var page = new Dictionary<string, object> { { "value", items.Skip(start).Take(page_size) } };
            if (start + page_size < items.Count)
                page["@odata.nextLink"] = context.Request.Url.GetLeftPart(UriPartial.Path) + "?$skiptoken=" + (start + page_size);
            Reply(context, 200, page);
        }

        private static string ReadBody(HttpListenerContext context)
        {
            using (var reader = new StreamReader(context.Request.InputStream))
                return reader.ReadToEnd();
        }

        private void Serve(HttpListenerContext context)
        {
            try
            {
                string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
                if (path == "/common/oauth2/v2.0/token" && context.Request.HttpMethod == "POST")
                    Token(context);
                else if (path.StartsWith("/upload/") && context.Request.HttpMethod == "PUT")
                    UploadChunk(context, path.Substring("/upload/".Length));
                else if (path.StartsWith("/download/"))
                    Download(context, path.Substring("/download/".Length));
                else if (path.StartsWith("/v1.0/"))
                    Graph(context, path.Substring("/v1.0/".Length));
                else
                    Reply(context, 404, new { error = new { code = "itemNotFound" } });
            }
            catch (Exception e)
            {
                // A client that has gone away leaves nothing to answer: drop its connection only.
                try { Reply(context, e is FileNotFoundException || e is DirectoryNotFoundException ? 404 : 400, new { error = new { code = "invalidRequest", message = e.Message } }); }
                catch (Exception) { context.Response.Abort(); }
            }
        }

        private void Token(HttpListenerContext context)
        {
            // client_id, client_secret, scope and redirect_uri are not checked here; the real
            // endpoint validates them.
            var form = HttpUtility.ParseQueryString(ReadBody(context));
            string grant = form["grant_type"] == "refresh_token" ? form["refresh_token"] : form["grant_type"] == "authorization_code" ? form["code"] : null;
            string account = StandIn.AccountOf("onedrive", grant);
            if (account == null)
            {
                Reply(context, 400, new { error = "invalid_grant" });
                return;
            }
            StandIn.Revoke(grant);
            Reply(context, 200, new { token_type = "Bearer", expires_in = 3600, access_token = StandIn.IssueToken("onedrive-access", account), refresh_token = StandIn.IssueToken("onedrive", account) });
        }

        private static object Item(string account_folder, string full_path, string base_url, string account)
        {
            string relative = StandIn.Relative(account_folder, full_path);
            string id = relative == "" ? "root" : StandIn.Id(relative);
            var item = new Dictionary<string, object>
            {
                { "id", id },
                { "name", Path.GetFileName(full_path) },
                { "createdDateTime", StandIn.Created(full_path).ToUniversalTime().ToString("o") },
            };
            if (Directory.Exists(full_path))
                item["folder"] = new { childCount = Directory.GetFileSystemEntries(full_path).Length };
            else
            {
                item["size"] = new FileInfo(full_path).Length;
                item["file"] = new { mimeType = MimeMapping.GetMimeMapping(full_path) };
                item["@microsoft.graph.downloadUrl"] = base_url + "download/" + Uri.EscapeDataString(account) + "/" + id;
            }
            return item;
        }

        private static string FullPath(string account_folder, string id)
        {
            return id == "root" ? account_folder : Path.Combine(account_folder, StandIn.RelativePath(id));
        }

        private void Graph(HttpListenerContext context, string path)
        {
            string header = context.Request.Headers["Authorization"] ?? "";
            string caller = header.StartsWith("Bearer ") ? StandIn.AccountOf("onedrive-access", header.Substring(7)) : null;
            if (caller == null)
            {
                Reply(context, 401, new { error = new { code = "InvalidAuthenticationToken" } });
                return;
            }
            if (path == "users")
            {
                // $filter and $select are ignored here, and any signed-in caller may list its
                // domain, where Graph needs a directory read permission.
                Page(context, StandIn.DomainAccounts("onedrive", caller).Select(a => (object)new { mail = a, userPrincipalName = a, id = StandIn.Id(a) }).ToList(), 100);
                return;
            }
            string account = caller;
            if (path.StartsWith("me/"))
                path = path.Substring(3);
            else if (path.StartsWith("users/"))
            {
                // Only a mail is accepted as the user segment here: the id this listing gives is
                // refused with 403, though Graph accepts either.
                account = path.Substring(6, path.IndexOf('/', 6) - 6);
                path = path.Substring(7 + account.Length);
                if (!StandIn.DomainAccounts("onedrive", caller).Contains(account))
                {
                    Reply(context, 403, new { error = new { code = "accessDenied" } });
                    return;
                }
            }
            string folder = StandIn.AccountFolder("onedrive", account);
            string[] parts = path.TrimEnd('/').Split('/');
            string method = context.Request.HttpMethod;
            // Addressing by path (root:/a/b:) is served here only for createUploadSession; other
            // path-addressed requests give 404.
            if (path.StartsWith("drive/root:/") && path.EndsWith(":/createUploadSession") && method == "POST")
            {
                string relative = path.Substring("drive/root:/".Length, path.Length - "drive/root:/".Length - ":/createUploadSession".Length);
                string session = Guid.NewGuid().ToString("N");
                upload_sessions[session] = Tuple.Create(account, Path.Combine(folder, relative.Trim('/')));
                // The session never expires here despite expirationDateTime, and the request's
                // conflict behaviour is ignored.
                Reply(context, 200, new { uploadUrl = Url + "upload/" + session, expirationDateTime = DateTime.UtcNow.AddDays(1) });
                return;
            }
            if (parts[0] != "drive")
                throw new FileNotFoundException(path);
            string item_path = parts[1] == "root" ? folder : parts[1] == "items" ? FullPath(folder, parts[2]) : null;
            bool children = parts.Last() == "children";
            if (item_path == null || !Directory.Exists(item_path) && !File.Exists(item_path))
                throw new FileNotFoundException(path);
            if (children && method == "GET")
                Page(context, Directory.GetFileSystemEntries(item_path).OrderBy(e => e, StringComparer.Ordinal).Select(e => Item(folder, e, Url, account)).ToList(), 200);
            else if (children && method == "POST")
            {
                // @microsoft.graph.conflictBehavior is ignored, so a taken name always gives 409.
                var request = JsonConvert.DeserializeObject<Dictionary<string, object>>(ReadBody(context));
                string new_folder = Path.Combine(item_path, (string)request["name"]);
                if (Directory.Exists(new_folder) || File.Exists(new_folder))
                {
                    Reply(context, 409, new { error = new { code = "nameAlreadyExists" } });
                    return;
                }
                Directory.CreateDirectory(new_folder);
                Reply(context, 201, Item(folder, new_folder, Url, account));
            }
            else if (!children && method == "GET")
                Reply(context, 200, Item(folder, item_path, Url, account));
            else
                Reply(context, 405, new { error = new { code = "invalidRequest" } });
        }

        private void UploadChunk(HttpListenerContext context, string session)
        {
            Tuple<string, string> account_target;
            if (!upload_sessions.TryGetValue(session, out account_target))
                throw new FileNotFoundException(session);
            // Fragment sizes are not checked here; Graph wants multiples of 320 KiB and caps the
            // size of each fragment.
            string target = account_target.Item2;
            // Content-Range: bytes first-last/total
            string[] range = context.Request.Headers["Content-Range"].Substring(6).Split('-', '/');
            long first = long.Parse(range[0]), last = long.Parse(range[1]), total = long.Parse(range[2]);
            string part = target + ".upload-" + session;
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            using (var stream = new FileStream(part, FileMode.OpenOrCreate, FileAccess.Write))
            {
                if (stream.Length != first)
                {
                    Reply(context, 416, new { error = new { code = "invalidRange" } });
                    return;
                }
                stream.Seek(first, SeekOrigin.Begin);
                context.Request.InputStream.CopyTo(stream);
            }
            if (last + 1 < total)
            {
                Reply(context, 202, new { nextExpectedRanges = new[] { (last + 1) + "-" } });
                return;
            }
            File.Delete(target);
            File.Move(part, target);
            upload_sessions.TryRemove(session, out account_target);
            Reply(context, 201, Item(StandIn.AccountFolder("onedrive", account_target.Item1), target, Url, account_target.Item1));
        }

        private void Download(HttpListenerContext context, string path)
        {
            // The download link needs no token and never expires here; Graph's download URLs are
            // pre-authenticated but short-lived.
            int slash = path.IndexOf('/');
            string full_path = FullPath(StandIn.AccountFolder("onedrive", path.Substring(0, slash)), path.Substring(slash + 1));
            using (var source = File.OpenRead(full_path))
            {
                context.Response.StatusCode = 200;
                context.Response.ContentType = "application/octet-stream";
                context.Response.ContentLength64 = source.Length;
                source.CopyTo(context.Response.OutputStream);
            }
            context.Response.Close();
        }
    }
}
