/*
 * Declares plain classes that Json.NET fills from, or writes as, Microsoft Graph JSON for the
 * calls in onedrive: the paged user list, paged drive-item children and single-item details, the
 * folder creation request and reply, and upload-session creation. Property names follow the JSON
 * field names. Only the two next-link properties carry a JsonProperty attribute, because
 * "@odata.nextLink" is not a valid C# name. A property with no matching field in a reply keeps its
 * default value, which is how a missing file or folder facet shows up as null.
 */
using System;
using Newtonsoft.Json;

namespace Cloud_Drive_Migrator
{
    /// <summary>
    /// Serves only as a container for the nested types and has no members of its own.
    /// </summary>
    public class onedrive_api_response
    {
        #region UserListResponse

        /// <summary>
        /// One page of the user list. odataNextLink is null on the last page, and that is what ends
        /// the loop in get_admin_users.
        /// </summary>
        public class UsersResponse
        {
            public URES_DriveUser[] value { get; set; }
            [JsonProperty("@odata.nextLink")]
            public string odataNextLink { get; set; }
        }

        public class URES_DriveUser
        {
            public string[] businessPhones { get; set; }
            public string displayName { get; set; }
            public string givenName { get; set; }
            public string jobTitle { get; set; }
            /// <summary>
            /// mail is the only field get_admin_users reads, and it is null for a user without a
            /// mailbox.
            /// </summary>
            public string mail { get; set; }
            public string mobilePhone { get; set; }
            public string officeLocation { get; set; }
            public string preferredLanguage { get; set; }
            public string surname { get; set; }
            public string userPrincipalName { get; set; }
            public string id { get; set; }
        }

        #endregion

        #region Get Drive Items

        /// <summary>
        /// One page of a folder's children, paged the same way as UsersResponse.
        /// </summary>
        public class DriveItemChildrenResponse
        {
            public DICRES_DriveItemChildren[] value { get; set; }
            [JsonProperty("@odata.nextLink")]
            public string odataNextLink { get; set; }
        }

        /// <summary>
        /// Describes one drive item. It is used both for the entries of a children page and for the
        /// single-item reply in get_file_metadata.
        /// </summary>
        public class DICRES_DriveItemChildren
        {
            public DateTime createdDateTime { get; set; }
            public string cTag { get; set; }
            public string eTag { get; set; }
            public string id { get; set; }
            public DateTime lastModifiedDateTime { get; set; }
            public string name { get; set; }
            public long size { get; set; }
            public string webUrl { get; set; }
            public DICRES_Createdby createdBy { get; set; }
            public DICRES_Lastmodifiedby lastModifiedBy { get; set; }
            public DICRES_Parentreference parentReference { get; set; }
            public DICRES_Filesysteminfo fileSystemInfo { get; set; }
            /// <summary>
            /// folder and file are facets that are present only for their kind of item.
            /// create_onedrive_hierarchy classifies an item by whether file is null, and
            /// get_file_metadata reads file.mimeType.
            /// </summary>
            public DICRES_Folder folder { get; set; }
            public DICRES_Specialfolder specialFolder { get; set; }
            public string microsoftgraphdownloadUrl { get; set; }
            public DICRES_File file { get; set; }
        }

        public class DICRES_Createdby
        {
            public DICRES_User user { get; set; }
            public DICRES_Application application { get; set; }
        }

        public class DICRES_User
        {
            public string displayName { get; set; }
            public string id { get; set; }
        }

        public class DICRES_Application
        {
            public string displayName { get; set; }
            public string id { get; set; }
        }

        public class DICRES_Lastmodifiedby
        {
            public DICRES_User user { get; set; }
            public DICRES_Application application { get; set; }
        }

        public class DICRES_Parentreference
        {
            public string driveId { get; set; }
            public string driveType { get; set; }
            public string id { get; set; }
            public string path { get; set; }
        }

        public class DICRES_Filesysteminfo
        {
            public DateTime createdDateTime { get; set; }
            public DateTime lastModifiedDateTime { get; set; }
        }

        public class DICRES_Folder
        {
            public int childCount { get; set; }
            public DICRES_View view { get; set; }
        }

        public class DICRES_View
        {
            public string viewType { get; set; }
            public string sortBy { get; set; }
            public string sortOrder { get; set; }
        }

        public class DICRES_Specialfolder
        {
            public string name { get; set; }
        }

        public class DICRES_File
        {
            public string mimeType { get; set; }
            public DICRES_Hashes hashes { get; set; }
        }

        public class DICRES_Hashes
        {
            public string quickXorHash { get; set; }
            public string sha1Hash { get; set; }
        }

        #endregion

        #region Create Folder

        /// <summary>
        /// Serialized as the POST body in create_folder. Both properties are written, giving the
        /// name plus an empty folder object.
        /// </summary>
        public class CreateFolderRequest
        {
            public string name { get; set; }
            public CFREQ_FolderMetadata folder { get; set; }
        }

        /// <summary>
        /// Has no members, so it serializes as an empty JSON object.
        /// </summary>
        public class CFREQ_FolderMetadata
        {
        }

        /// <summary>
        /// Reply to folder creation; create_folder takes only id from it.
        /// </summary>
        public class CreateFolderResponse
        {
            public CFRES_Createdby createdBy { get; set; }
            public DateTime createdDateTime { get; set; }
            public string eTag { get; set; }
            public string id { get; set; }
            public CFRES_Lastmodifiedby lastModifiedBy { get; set; }
            public DateTime lastModifiedDateTime { get; set; }
            public string name { get; set; }
            public CFRES_Parentreference parentReference { get; set; }
            public long size { get; set; }
            public CFRES_Folder folder { get; set; }
        }

        public class CFRES_Createdby
        {
            public CFRES_User user { get; set; }
        }

        public class CFRES_User
        {
            public string displayName { get; set; }
            public string id { get; set; }
        }

        public class CFRES_Lastmodifiedby
        {
            public CFRES_User user { get; set; }
        }

        public class CFRES_Parentreference
        {
            public string driveId { get; set; }
            public string id { get; set; }
            public string path { get; set; }
        }

        public class CFRES_Folder
        {
            public int childCount { get; set; }
        }

        #endregion

        #region Create Upload Session

        /// <summary>
        /// uploadUrl is the address upload_file sends every chunk to.
        /// </summary>
        public class CreateUploadSessionResponse
        {
            public string uploadUrl { get; set; }
            public DateTime expirationDateTime { get; set; }
        }

        #endregion
    }
}
