// Stand-in for the Google.Apis.Drive.v2 package, which no registry here serves: only the members
// google_drive.cs calls, working on the account's folder under the stand-in root (the account is
// the credential's user). A file ending in .gdoc, .gsheet, .gslides or .gdraw is a Google document
// of that type, titled without the ending and exported as it is.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Services;
using Google.Apis.Upload;
using Google.Apis.Download;
using Stubs;

namespace Google.Apis.Drive.v2
{
    public class DriveService
    {
        public static class Scope
        {
            public const string Drive = "https://www.googleapis.com/auth/drive";
            public const string DriveAppdata = "https://www.googleapis.com/auth/drive.appdata";
            public const string DriveFile = "https://www.googleapis.com/auth/drive.file";
            public const string DriveMetadata = "https://www.googleapis.com/auth/drive.metadata";
        }

        public DriveService(BaseClientService.Initializer initializer)
        {
            UserCredential user_credential = initializer.HttpClientInitializer as UserCredential;
            string account = user_credential != null ? user_credential.UserId : ((ServiceAccountCredential)initializer.HttpClientInitializer).User;
            AccountFolder = StandIn.AccountFolder("gdrive", account);
            Files = new FilesResource(this);
            Children = new ChildrenResource(this);
        }

        internal string AccountFolder { get; private set; }
        public FilesResource Files { get; private set; }
        public ChildrenResource Children { get; private set; }

        internal static readonly Dictionary<string, string> document_types = new Dictionary<string, string>
        {
            { ".gdoc", "application/vnd.google-apps.document" },
            { ".gsheet", "application/vnd.google-apps.spreadsheet" },
            { ".gslides", "application/vnd.google-apps.presentation" },
            { ".gdraw", "application/vnd.google-apps.drawing" },
        };

        internal string FullPath(string file_id)
        {
            return file_id == "root" ? AccountFolder : Path.Combine(AccountFolder, StandIn.RelativePath(file_id));
        }

        internal string IdOf(string full_path)
        {
            string relative = StandIn.Relative(AccountFolder, full_path);
            return relative == "" ? "root" : StandIn.Id(relative);
        }

        internal Data.File Describe(string full_path)
        {
            // A missing item throws FileNotFoundException here; the client library throws
            // GoogleApiException with a 404 status.
            if (!System.IO.File.Exists(full_path) && !Directory.Exists(full_path))
                throw new FileNotFoundException("File not found: " + full_path);
            string extension = Path.GetExtension(full_path).ToLowerInvariant();
            var file = new Data.File { Id = IdOf(full_path), Title = Path.GetFileName(full_path), CreatedDate = StandIn.Created(full_path) };
            if (Directory.Exists(full_path))
                file.MimeType = "application/vnd.google-apps.folder";
            else if (document_types.ContainsKey(extension))
            {
                file.MimeType = document_types[extension];
                file.Title = Path.GetFileNameWithoutExtension(full_path);
            }
            else
                file.MimeType = System.Web.MimeMapping.GetMimeMapping(full_path);
            return file;
        }

        internal string NewItemPath(Data.File body)
        {
            string parent_id = (body.Parents != null && body.Parents.Count > 0) ? body.Parents[0].Id : "root";
            return Path.Combine(FullPath(parent_id), body.Title);
        }
    }

    public class FilesResource
    {
        private readonly DriveService service;

        internal FilesResource(DriveService service)
        {
            this.service = service;
        }

        public GetRequest Get(string fileId)
        {
            return new GetRequest(service.FullPath(fileId), service);
        }

        public ExportRequest Export(string fileId, string mimeType)
        {
            return new ExportRequest(service.FullPath(fileId), service);
        }

        public InsertRequest Insert(Data.File body)
        {
            return new InsertRequest(service, body);
        }

        public InsertMediaUpload Insert(Data.File body, Stream stream, string contentType)
        {
            // contentType is ignored: the new file's type comes from the extension of its name
            // when it is described, where Drive stores the given type.
            return new InsertMediaUpload(service.NewItemPath(body), stream);
        }

        public class GetRequest
        {
            private readonly string full_path;
            private readonly DriveService service;

            internal GetRequest(string full_path, DriveService service)
            {
                this.full_path = full_path;
                this.service = service;
            }

            public Data.File Execute()
            {
                return service.Describe(full_path);
            }

            public IDownloadProgress Download(Stream stream)
            {
                try
                {
                    // A Google document's bytes are returned here; Drive refuses to download such
                    // a file and requires Export instead.
                    using (var source = System.IO.File.OpenRead(full_path))
                        source.CopyTo(stream);
                    return new DownloadProgress { Status = DownloadStatus.Completed, BytesDownloaded = stream.Length };
                }
                catch (Exception e)
                {
                    return new DownloadProgress { Status = DownloadStatus.Failed, Exception = e };
                }
            }

            private class DownloadProgress : IDownloadProgress
            {
                public DownloadStatus Status { get; set; }
                public long BytesDownloaded { get; set; }
                public Exception Exception { get; set; }
            }
        }

        /// <summary>A Google document is exported as the file holds it.</summary>
        public class ExportRequest : GetRequest
        {
            internal ExportRequest(string full_path, DriveService service) : base(full_path, service) { }
        }

        public class InsertRequest
        {
            private readonly DriveService service;
            private readonly Data.File body;

            internal InsertRequest(DriveService service, Data.File body)
            {
                this.service = service;
                this.body = body;
            }

            /// <summary>
            /// Fields is ignored, and Execute always fills every property, where Drive returns only
            /// the fields asked for.
            /// </summary>
            public string Fields { get; set; }

            public Data.File Execute()
            {
                // A title already used in the parent folder makes this reuse the path, emptying
                // that file or keeping that folder. Drive would add a second item with the same
                // title.
                string full_path = service.NewItemPath(body);
                if (body.MimeType == "application/vnd.google-apps.folder")
                    Directory.CreateDirectory(full_path);
                else
                    System.IO.File.WriteAllBytes(full_path, new byte[0]);
                return service.Describe(full_path);
            }
        }

        public class InsertMediaUpload
        {
            private readonly string full_path;
            private readonly Stream stream;

            internal InsertMediaUpload(string full_path, Stream stream)
            {
                this.full_path = full_path;
                this.stream = stream;
            }

            public Task<IUploadProgress> UploadAsync()
            {
                return Task.Run<IUploadProgress>(() =>
                {
                    try
                    {
                        // An item with the same title is replaced here; Drive keeps both.
                        using (var target = System.IO.File.Create(full_path))
                            stream.CopyTo(target);
                        return new UploadProgress { Status = UploadStatus.Completed, BytesSent = stream.Length };
                    }
                    catch (Exception e)
                    {
                        return new UploadProgress { Status = UploadStatus.Failed, Exception = e };
                    }
                });
            }

            private class UploadProgress : IUploadProgress
            {
                public UploadStatus Status { get; set; }
                public long BytesSent { get; set; }
                public Exception Exception { get; set; }
            }
        }
    }

    public class ChildrenResource
    {
        private const int page_size = 100;
        private readonly DriveService service;

        internal ChildrenResource(DriveService service)
        {
            this.service = service;
        }

        public ListRequest List(string folderId)
        {
            return new ListRequest(service, folderId);
        }

        public class ListRequest
        {
            private readonly DriveService service;
            private readonly string folder_id;

            internal ListRequest(DriveService service, string folder_id)
            {
                this.service = service;
                this.folder_id = folder_id;
            }

            public string PageToken { get; set; }

            public Data.ChildList Execute()
            {
                string[] entries = Directory.GetFileSystemEntries(service.FullPath(folder_id)).OrderBy(e => e, StringComparer.Ordinal).ToArray();
                int start = String.IsNullOrEmpty(PageToken) ? 0 : int.Parse(PageToken);
                return new Data.ChildList
                {
                    Items = entries.Skip(start).Take(page_size).Select(e => new Data.ChildReference { Id = service.IdOf(e) }).ToList(),
                    NextPageToken = start + page_size < entries.Length ? (start + page_size).ToString() : null
                };
            }
        }
    }
}

namespace Google.Apis.Drive.v2.Data
{
    public class File
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string MimeType { get; set; }
        public DateTime? CreatedDate { get; set; }
        public IList<ParentReference> Parents { get; set; }
    }

    public class ParentReference
    {
        public string Id { get; set; }
    }

    public class ChildReference
    {
        public string Id { get; set; }
    }

    public class ChildList
    {
        public IList<ChildReference> Items { get; set; }
        public string NextPageToken { get; set; }
    }
}
