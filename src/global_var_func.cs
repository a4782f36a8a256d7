/*
 * Holds the program's shared static state: fixed settings for Google Drive, Dropbox and OneDrive
 * access, the connection maps for every source and destination drive, and the counters, filters
 * and flags that a migration run reads and writes. Each drive's connection data is kept as a tuple
 * in a map keyed by drive id. The two update methods copy the selected drive's tuple items into
 * the flat cur_src_* and cur_dest_* fields, where other code reads them. The maps must be assigned
 * and hold the drive id before those methods are called.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Timers;
using Google.Apis.Drive.v2;

namespace Cloud_Drive_Migrator
{
    public class global_var_func
    {
        public static string company_name = "BelvoTo";
        public static string product_name = "Cloud Drive Migrator";
        public static string service_account_email = "YOUR_SERVICE_ACCOUNT_EMAIL";
        public static string p12_file_secret = "YOUR_P12_FILE_SECRET";
        public static string gdrive_client_secret_path = "Cloud_Drive_Migrator.client_secret.json";
        public static string gdrive_p12_file_path = "Cloud_Drive_Migrator.cloud_drive_migrator.p12";
        public static string dropbox_api_key = "YOUR_DROPBOX_API_KEY";
        public static string dropbox_api_key_business = "YOUR_DROPBOX_BUSINESS_API_KEY";
        public static string dropbox_loopback_host = "http://127.0.0.1:52474/";
        /// <summary>
        /// Static field initializers run once, in declaration order, so this address is built from
        /// dropbox_loopback_host as it stands at type initialization; later changes to the host
        /// string do not reach either Dropbox Uri or the OneDrive one below. Appending "auth" to
        /// the host, which ends in a slash, gives path /auth on the same port.
        /// </summary>
        public static Uri dropbox_redirect_uri = new Uri(dropbox_loopback_host + "auth");
        public static Uri dropbox_js_redirect_uri = new Uri(dropbox_loopback_host + "token");
        public static string onedrive_loopback_host = "http://localhost:52473/";
        public static Uri onedrive_redirect_uri = new Uri(onedrive_loopback_host + "auth");
        /// <summary>
        /// Base addresses of the Graph API and of the Microsoft sign-in service, read once at start;
        /// the ONEDRIVE_GRAPH_HOST and ONEDRIVE_LOGIN_HOST environment variables replace them.
        /// </summary>
        public static string onedrive_graph_host = Environment.GetEnvironmentVariable("ONEDRIVE_GRAPH_HOST") ?? "https://graph.microsoft.com/";
        public static string onedrive_login_host = Environment.GetEnvironmentVariable("ONEDRIVE_LOGIN_HOST") ?? "https://login.microsoftonline.com/";
        public static string onedrive_client_id = "YOUR_ONEDRIVE_CLIENT_ID";
        public static string onedrive_client_secret = "YOUR_ONEDRIVE_CLIENT_SECRET";
        public static string credential_files_path;
        public static string path_separator = "/";
        public const int onedrive_max_token_time = 5 * 60;
        /// <summary>
        /// Evaluates to 134,217,728, well inside int range; as a const it is fixed at compile time
        /// in every place that uses it.
        /// </summary>
        public const int dropbox_upload_chunk_size = 128 * 1024 * 1024;
        /// <summary>
        /// Evaluates to 52,428,800, less than half the Dropbox chunk size above.
        /// </summary>
        public const int onedrive_upload_chunk_size = 50 * 1024 * 1024;
        public static string error_log_file_path;
        public static string product_folder_name = "BelvoTo_Cloud_Drive_Migrator";

        public static int current_drive_num;
        public static int current_drive_document_count;
        public static DateTime current_drive_start_time;
        public static long current_drive_duration_seconds;
        public static int files_processed_count;
        /// <summary>
        /// Fully qualified because both System.Timers and System.Windows.Forms are imported and
        /// each defines a Timer type.
        /// </summary>
        public static System.Timers.Timer duration_timer;
        public static bool migration_status;

        public static int demo_file_count = 1;

        public static string version = "v1.0";

        /// <summary>
        /// The map indexer throws KeyNotFoundException when drive_id is not a key, and
        /// dereferencing fails if the map was never assigned. Item1 to Item7 are copied into the
        /// cur_src_* fields; Item8, the app key pair, has no matching field and is reached only
        /// through the map.
        /// </summary>
        public static void update_current_source_drive_stats(string drive_id)
        {
            Tuple<string, bool, List<string>, Dictionary<string, DriveService>, string, DateTime, Dictionary<string, string>, Tuple<string, string>> tmp_tuple = 
                source_drive_id_connection_map[drive_id];
            cur_src_drive_type = tmp_tuple.Item1;
            cur_src_admin_option = tmp_tuple.Item2;
            cur_src_admin_account_users = tmp_tuple.Item3;
            cur_src_gdrive_user_service_map = tmp_tuple.Item4;
            cur_src_access_token = tmp_tuple.Item5;
            cur_src_access_token_expiration_timestamp = tmp_tuple.Item6;
            cur_src_dropbox_user_member_id_map = tmp_tuple.Item7;
        }

        /// <summary>
        /// Copies Item1 to Item4 of the destination tuple; Item5, the app key pair, is left in the
        /// map. An unknown drive_id throws KeyNotFoundException before any field is changed.
        /// </summary>
        public static void update_current_destination_drive_stats(string drive_id)
        {
            Tuple<string, DriveService, string, DateTime, Tuple<string, string>> tmp_tuple = destination_drive_id_connection_map[drive_id];
            cur_dest_drive_type = tmp_tuple.Item1;
            cur_dest_gdrive_service = tmp_tuple.Item2;
            cur_dest_access_token = tmp_tuple.Item3;
            cur_dest_access_token_expiration_timestamp = tmp_tuple.Item4;
        }

        /// <summary>
        /// Values written to TreeNode.ImageIndex and SelectedImageIndex; google_drive uses the
        /// folder and file indexes when it builds the source tree.
        /// </summary>
        public const int folder_image_index = 0;
        public const int file_image_index = 1;
        public const int drives_image_index = 2;
        public const int gdrive_image_index = 3;
        public const int onedrive_image_index = 4;
        public const int dropbox_image_index = 5;

        public static bool drive_added;
        public static string added_drive_id;

        public static bool date_filter;
        /// <summary>
        /// Both bounds are read only together with date_filter; while the flag is false their
        /// values have no effect here.
        /// </summary>
        public static DateTime from_creation_date, to_creation_date;

        public static bool file_types_filter;
        public static List<string> file_types_to_include;

        public static bool stop_migration;
        public static int files_checked_count;

        public static Dictionary<string, Tuple<string, bool, List<string>, Dictionary<string, DriveService>, string, DateTime, Dictionary<string, string>, Tuple<string, string>>> source_drive_id_connection_map;
        // Drive Id > Tuple<Drive type, Admin option, Admin account users, Gdrive user id > user google drive service, Access token, Access token expiration timestamp, Dropbox user email > Dropbox member id, Dropbox app key pair<key, secret>>

        public static Dictionary<string, Tuple<string, DriveService, string, DateTime, Tuple<string, string>>> destination_drive_id_connection_map;
        // Drive Id > Tuple<Drive type, Google drive service, Access token, Access token expiration timestamp, Dropbox app key pair<key, secret>>

        public static Dictionary<string, string> source_drive_destination_drive_map;

        /// <summary>
        /// These fields are copies taken from the tuple. The list and dictionaries are the same
        /// objects the tuple holds, so changes made through them also show in the map entry, while
        /// reassigning a string, bool or DateTime field leaves the map unchanged.
        /// </summary>
        public static string cur_src_drive_type;
        public static bool cur_src_admin_option;
        public static List<string> cur_src_admin_account_users;
        public static Dictionary<string, DriveService> cur_src_gdrive_user_service_map;
        public static string cur_src_access_token;
        public static DateTime cur_src_access_token_expiration_timestamp;
        public static Dictionary<string, string> cur_src_dropbox_user_member_id_map;

        /// <summary>
        /// Filled only by update_current_destination_drive_stats; nothing in this class clears them
        /// when the selected drive changes.
        /// </summary>
        public static string cur_dest_drive_type;
        public static DriveService cur_dest_gdrive_service;
        public static string cur_dest_access_token;
        public static DateTime cur_dest_access_token_expiration_timestamp;

        public static Dictionary<string, string> destination_folder_path_id_map;

        public static bool license_demo;
        public static string key_license_type;
        public static string allowed_drive;
        public static bool admin_option_allowed;
    }
}
