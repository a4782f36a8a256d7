// Stand-in for the Dropbox.Api package, which no registry here serves: the public names and
// signatures dropbox.cs calls, working on the account's folder under the stand-in root. The
// account is the one the sign-in stand-in issued the access token for; an unknown token is
// refused with AuthException. A team token's members are the accounts of its mail domain.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dropbox.Api.Files;
using Dropbox.Api.Team;
using Stubs;

namespace Dropbox.Api
{
    public class DropboxException : Exception
    {
        public DropboxException(string message) : base(message) { }
    }

    public class AuthException : DropboxException
    {
        public AuthException(string message) : base(message) { }
    }

    public class ApiException<TError> : DropboxException
    {
        public ApiException(TError error, string message) : base(message)
        {
            ErrorResponse = error;
        }

        public TError ErrorResponse { get; private set; }
    }

    public class DropboxClient : IDisposable
    {
        public DropboxClient(string oauth2AccessToken) : this(StandIn.AccountOf("dropbox", oauth2AccessToken), true) { }

        internal DropboxClient(string account, bool resolved)
        {
            Files = new Files.Routes.FilesUserRoutes(account);
        }

        public Files.Routes.FilesUserRoutes Files { get; private set; }

        public void Dispose() { }
    }

    public class DropboxTeamClient : IDisposable
    {
        private readonly string account;

        public DropboxTeamClient(string oauth2AccessToken)
        {
            account = StandIn.AccountOf("dropbox", oauth2AccessToken);
            Team = new Team.Routes.TeamTeamRoutes(account);
        }

        public Team.Routes.TeamTeamRoutes Team { get; private set; }

        public DropboxClient AsMember(string memberId)
        {
            // An unknown token is refused here as soon as AsMember is called. The Dropbox team
            // client sends no request at this point and fails only on the member client's first
            // call.
            if (account == null)
                throw new AuthException("invalid_access_token");
            return new DropboxClient(memberId.Substring("dbmid:".Length), true);
        }

        public void Dispose() { }
    }

    public enum OAuthResponseType { Token, Code }

    public class OAuth2Response
    {
        public string AccessToken { get; internal set; }
    }

    public static class DropboxOAuth2Helper
    {
        public static Uri GetAuthorizeUri(OAuthResponseType oauthResponseType, string clientId, Uri redirectUri, string state = null)
        {
            return new Uri(String.Format("https://www.dropbox.com/oauth2/authorize?response_type={0}&client_id={1}&redirect_uri={2}&state={3}",
                oauthResponseType == OAuthResponseType.Token ? "token" : "code", Uri.EscapeDataString(clientId), Uri.EscapeDataString(redirectUri.ToString()), Uri.EscapeDataString(state ?? "")));
        }

        public static OAuth2Response ParseTokenFragment(Uri redirectedUri)
        {
            foreach (string pair in redirectedUri.Fragment.TrimStart('#').Split('&'))
            {
                string[] name_value = pair.Split(new[] { '=' }, 2);
                if (name_value[0] == "access_token" && name_value.Length == 2)
                    return new OAuth2Response { AccessToken = Uri.UnescapeDataString(name_value[1]) };
            }
            throw new ArgumentException("The fragment holds no access token", "redirectedUri");
        }
    }
}

namespace Dropbox.Api.Files
{
    public class Metadata
    {
        public string Name { get; internal set; }
        public string PathLower { get; internal set; }
        public string PathDisplay { get; internal set; }
        public bool IsFile { get { return this is FileMetadata; } }
        public bool IsFolder { get { return this is FolderMetadata; } }
        public FileMetadata AsFile { get { return this as FileMetadata; } }
        public FolderMetadata AsFolder { get { return this as FolderMetadata; } }
    }

    public class FileMetadata : Metadata
    {
        public string Id { get; internal set; }
        public DateTime ClientModified { get; internal set; }
        public ulong Size { get; internal set; }
    }

    public class FolderMetadata : Metadata
    {
        public string Id { get; internal set; }
    }

    public class CreateFolderResult
    {
        public FolderMetadata Metadata { get; internal set; }
    }

    public class CreateFolderError { }

    public class ListFolderResult
    {
        public IList<Metadata> Entries { get; internal set; }
        public string Cursor { get; internal set; }
        public bool HasMore { get; internal set; }
    }

    public class UploadSessionStartResult
    {
        public string SessionId { get; internal set; }
    }

    public class UploadSessionCursor
    {
        public UploadSessionCursor(string sessionId, ulong offset)
        {
            SessionId = sessionId;
            Offset = offset;
        }

        public string SessionId { get; private set; }
        public ulong Offset { get; private set; }
    }

    public class CommitInfo
    {
        public CommitInfo(string path, WriteMode mode = null)
        {
            Path = path;
            Mode = mode;
        }

        public string Path { get; private set; }
        public WriteMode Mode { get; private set; }
    }

    public class WriteMode
    {
        public sealed class Overwrite : WriteMode
        {
            public static readonly Overwrite Instance = new Overwrite();
        }
    }

    public interface IDownloadResponse<out TResponse> : IDisposable
    {
        TResponse Response { get; }
        Task<Stream> GetContentAsStreamAsync();
    }
}

namespace Dropbox.Api.Files.Routes
{
    public class FilesUserRoutes
    {
        private const int page_size = 100;
        private readonly string account;

        internal FilesUserRoutes(string account)
        {
            this.account = account;
        }

        private string Folder
        {
            get
            {
                if (account == null)
                    throw new AuthException("invalid_access_token");
                return StandIn.AccountFolder("dropbox", account);
            }
        }

        /// <summary>A path ("/a/b", "" for the root) or an id ("id:...") to the file on disk.</summary>
        private string FullPath(string path)
        {
            string relative = path.StartsWith("id:") ? StandIn.RelativePath(path.Substring(3)) : path.Trim('/');
            return relative == "" ? Folder : System.IO.Path.Combine(Folder, relative);
        }

        private Metadata Describe(string full_path)
        {
            string relative = StandIn.Relative(Folder, full_path);
            if (Directory.Exists(full_path))
                return new FolderMetadata { Id = "id:" + StandIn.Id(relative), Name = System.IO.Path.GetFileName(full_path), PathDisplay = "/" + relative, PathLower = "/" + relative.ToLowerInvariant() };
            // A missing path throws ApiException<object> with a null ErrorResponse here. Handlers
            // for Dropbox's typed errors, such as ApiException<GetMetadataError>, do not catch it.
            if (!File.Exists(full_path))
                throw new ApiException<object>(null, "path/not_found/");
            return new FileMetadata
            {
                Id = "id:" + StandIn.Id(relative), Name = System.IO.Path.GetFileName(full_path), PathDisplay = "/" + relative, PathLower = "/" + relative.ToLowerInvariant(),
                ClientModified = StandIn.Created(full_path).ToUniversalTime(), Size = (ulong)new FileInfo(full_path).Length
            };
        }

        public Task<CreateFolderResult> CreateFolderV2Async(string path, bool autorename = false)
        {
            return Task.Run(() =>
            {
                string full_path = FullPath(path);
                // autorename is ignored, so any existing entry gives a conflict. Dropbox picks a
                // free name when autorename is true.
                if (Directory.Exists(full_path) || File.Exists(full_path))
                    throw new ApiException<CreateFolderError>(new CreateFolderError(), "path/conflict/folder/");
                Directory.CreateDirectory(full_path);
                return new CreateFolderResult { Metadata = (FolderMetadata)Describe(full_path) };
            });
        }

        public Task<FileMetadata> UploadAsync(string path, WriteMode mode = null, bool autorename = false, Stream body = null)
        {
            return Task.Run(() =>
            {
                string full_path = FullPath(path);
                // mode and autorename are ignored, and an existing file is replaced. Dropbox's
                // default add mode does not overwrite it.
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(full_path));
                using (var target = File.Create(full_path))
                    body.CopyTo(target);
                return (FileMetadata)Describe(full_path);
            });
        }

        private string SessionFile(string session_id)
        {
            return System.IO.Path.Combine(StandIn.Root, ".upload_sessions", session_id);
        }

        private void Append(string session_id, ulong offset, Stream body)
        {
            // close is not tracked here, so a session still accepts appends after it was closed,
            // which Dropbox rejects.
            using (var target = new FileStream(SessionFile(session_id), FileMode.Open, FileAccess.Write))
            {
                if ((ulong)target.Length != offset)
                    throw new ApiException<object>(null, "incorrect_offset/");
                target.Seek(0, SeekOrigin.End);
                body.CopyTo(target);
            }
        }

        public Task<UploadSessionStartResult> UploadSessionStartAsync(bool close = false, Stream body = null)
        {
            return Task.Run(() =>
            {
                string session_id = Guid.NewGuid().ToString("N");
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(SessionFile(session_id)));
                File.WriteAllBytes(SessionFile(session_id), new byte[0]);
                Append(session_id, 0, body);
                return new UploadSessionStartResult { SessionId = session_id };
            });
        }

        public Task UploadSessionAppendV2Async(UploadSessionCursor cursor, bool close = false, Stream body = null)
        {
            return Task.Run(() => Append(cursor.SessionId, cursor.Offset, body));
        }

        public Task<FileMetadata> UploadSessionFinishAsync(UploadSessionCursor cursor, CommitInfo commit, Stream body = null)
        {
            return Task.Run(() =>
            {
                Append(cursor.SessionId, cursor.Offset, body);
                string full_path = FullPath(commit.Path);
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(full_path));
                // commit.Mode is ignored and the target is always replaced, unlike Dropbox's
                // default add mode.
                File.Delete(full_path);
                File.Move(SessionFile(cursor.SessionId), full_path);
                return (FileMetadata)Describe(full_path);
            });
        }

        public Task<Metadata> GetMetadataAsync(string path)
        {
            return Task.Run(() => Describe(FullPath(path)));
        }

        public Task<IDownloadResponse<FileMetadata>> DownloadAsync(string path)
        {
            return Task.Run(() =>
            {
                string full_path = FullPath(path);
                // A folder path makes this cast throw InvalidCastException here, where Dropbox
                // answers with an ApiException for the download.
                return (IDownloadResponse<FileMetadata>)new DownloadResponse((FileMetadata)Describe(full_path), full_path);
            });
        }

        public Task<ListFolderResult> ListFolderAsync(string path)
        {
            return ListFolderContinueAsync(path + "|0");
        }

        public Task<ListFolderResult> ListFolderContinueAsync(string cursor)
        {
            return Task.Run(() =>
            {
                int bar = cursor.LastIndexOf('|');
                string path = cursor.Substring(0, bar);
                int start = int.Parse(cursor.Substring(bar + 1));
                string[] entries = Directory.GetFileSystemEntries(FullPath(path)).OrderBy(e => e, StringComparer.Ordinal).ToArray();
                return new ListFolderResult
                {
                    Entries = entries.Skip(start).Take(page_size).Select(Describe).ToList(),
                    HasMore = start + page_size < entries.Length,
                    Cursor = path + "|" + (start + page_size)
                };
            });
        }

        private class DownloadResponse : IDownloadResponse<FileMetadata>
        {
            private readonly string full_path;

            internal DownloadResponse(FileMetadata response, string full_path)
            {
                Response = response;
                this.full_path = full_path;
            }

            public FileMetadata Response { get; private set; }

            public Task<Stream> GetContentAsStreamAsync()
            {
                return Task.FromResult<Stream>(File.OpenRead(full_path));
            }

            public void Dispose() { }
        }
    }
}

namespace Dropbox.Api.Team
{
    public class TeamMemberProfile
    {
        public string Email { get; internal set; }
        public string TeamMemberId { get; internal set; }
    }

    public class TeamMemberInfo
    {
        public TeamMemberProfile Profile { get; internal set; }
    }

    public class MembersListResult
    {
        public IList<TeamMemberInfo> Members { get; internal set; }
        public string Cursor { get; internal set; }
        public bool HasMore { get; internal set; }
    }
}

namespace Dropbox.Api.Team.Routes
{
    public class TeamTeamRoutes
    {
        private readonly string account;

        internal TeamTeamRoutes(string account)
        {
            this.account = account;
        }

        public Task<MembersListResult> MembersListAsync(uint limit = 1000)
        {
            // limit is not checked here; Dropbox accepts only 1 to 1000.
            return MembersListContinueAsync(limit + "|0");
        }

        /// <summary>The cursor holds the page size and the index of the next member.</summary>
        public Task<MembersListResult> MembersListContinueAsync(string cursor)
        {
            return Task.Run(() =>
            {
                if (account == null)
                    throw new AuthException("invalid_access_token");
                string[] parts = cursor.Split('|');
                int limit = int.Parse(parts[0]), start = int.Parse(parts[1]);
                List<string> accounts = StandIn.DomainAccounts("dropbox", account);
                // TeamMemberId here is the mail with a dbmid: prefix, which AsMember strips to
                // find the account. Dropbox member ids cannot be read this way.
                return new MembersListResult
                {
                    Members = accounts.Skip(start).Take(limit)
                        .Select(a => new TeamMemberInfo { Profile = new TeamMemberProfile { Email = a, TeamMemberId = "dbmid:" + a } }).ToList(),
                    HasMore = start + limit < accounts.Count,
                    Cursor = limit + "|" + (start + limit)
                };
            });
        }
    }
}
