using System.Collections.Generic;

namespace Cloud_Drive_Migrator
{
    /// <summary>
    /// MIME type tables used during migration: extensions to the type an upload to Google Drive
    /// carries, and each Google document type to the format it is exported as and that format's
    /// extension.
    /// </summary>
    public class mapping
    {
        /// <summary>
        /// Lower-case extension with its dot, e.g. ".pdf", to MIME type.
        /// </summary>
        public static Dictionary<string, string> file_extension_mime_type_map = new Dictionary<string, string>
        {
            { ".doc", "application/msword" },
            { ".docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
            { ".xls", "application/vnd.ms-excel" },
            { ".xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" },
            { ".ppt", "application/vnd.ms-powerpoint" },
            { ".pptx", "application/vnd.openxmlformats-officedocument.presentationml.presentation" },
            { ".odt", "application/vnd.oasis.opendocument.text" },
            { ".ods", "application/vnd.oasis.opendocument.spreadsheet" },
            { ".odp", "application/vnd.oasis.opendocument.presentation" },
            { ".rtf", "application/rtf" },
            { ".pdf", "application/pdf" },
            { ".txt", "text/plain" },
            { ".csv", "text/csv" },
            { ".htm", "text/html" },
            { ".html", "text/html" },
            { ".xml", "text/xml" },
            { ".json", "application/json" },
            { ".jpg", "image/jpeg" },
            { ".jpeg", "image/jpeg" },
            { ".png", "image/png" },
            { ".gif", "image/gif" },
            { ".bmp", "image/bmp" },
            { ".tif", "image/tiff" },
            { ".tiff", "image/tiff" },
            { ".svg", "image/svg+xml" },
            { ".mp3", "audio/mpeg" },
            { ".wav", "audio/wav" },
            { ".mp4", "video/mp4" },
            { ".avi", "video/x-msvideo" },
            { ".mov", "video/quicktime" },
            { ".wmv", "video/x-ms-wmv" },
            { ".zip", "application/zip" },
            { ".rar", "application/x-rar-compressed" },
            { ".7z", "application/x-7z-compressed" },
            { ".tar", "application/x-tar" },
            { ".gz", "application/gzip" },
        };

        /// <summary>
        /// Google document type to the MIME type it is exported as.
        /// </summary>
        public static Dictionary<string, string> gdrive_mime_type_to_mime_type_map = new Dictionary<string, string>
        {
            { "application/vnd.google-apps.document", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
            { "application/vnd.google-apps.spreadsheet", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" },
            { "application/vnd.google-apps.presentation", "application/vnd.openxmlformats-officedocument.presentationml.presentation" },
            { "application/vnd.google-apps.drawing", "image/png" },
        };

        /// <summary>
        /// Google document type to the extension, with its dot, of the format it is exported as.
        /// </summary>
        public static Dictionary<string, string> gdrive_mime_type_file_extension_map = new Dictionary<string, string>
        {
            { "application/vnd.google-apps.document", ".docx" },
            { "application/vnd.google-apps.spreadsheet", ".xlsx" },
            { "application/vnd.google-apps.presentation", ".pptx" },
            { "application/vnd.google-apps.drawing", ".png" },
        };
    }
}
