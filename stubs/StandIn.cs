// Stand-in support shared by every stand-in in stubs/: the folder of fake cloud accounts on disk
// (root from CLOUD_STANDIN_ROOT: gdrive/<account>/, onedrive/<account>/, dropbox/<account>/) and
// the register of tokens the sign-in stand-in has issued. Not part of any real service's API.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Stubs
{
    public static class StandIn
    {
        public static string Root
        {
            get
            {
                return Environment.GetEnvironmentVariable("CLOUD_STANDIN_ROOT")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "cloud_standin");
            }
        }

        public static string AccountFolder(string service, string account)
        {
            string folder = Path.Combine(Root, service, account);
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>The accounts of the service whose mail domain is the given account's, ordered by email.</summary>
        public static List<string> DomainAccounts(string service, string account)
        {
            string domain = account.Substring(account.IndexOf('@') + 1);
            string folder = Path.Combine(Root, service);
            if (!Directory.Exists(folder))
                return new List<string>();
            return Directory.GetDirectories(folder).Select(Path.GetFileName)
                .Where(name => name.EndsWith("@" + domain, StringComparison.OrdinalIgnoreCase))
                .OrderBy(name => name, StringComparer.OrdinalIgnoreCase).ToList();
        }

        public static string IssueToken(string service, string account)
        {
            string token = service + "-" + Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(Path.Combine(Root, ".tokens"));
            File.WriteAllText(Path.Combine(Root, ".tokens", token), service + "\n" + account);
            return token;
        }

        /// <summary>The account a token was issued for, or null for a token this service never issued.</summary>
        public static string AccountOf(string service, string token)
        {
            if (String.IsNullOrEmpty(token) || token.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                return null;
            string file = Path.Combine(Root, ".tokens", token);
            if (!File.Exists(file))
                return null;
            string[] parts = File.ReadAllText(file).Split('\n');
            return parts[0] == service ? parts[1] : null;
        }

        public static void Revoke(string token)
        {
            File.Delete(Path.Combine(Root, ".tokens", token));
        }

        /// <summary>Item ids are the URL-safe base64 of the path inside the account; "" is the root.</summary>
        public static string Id(string relative_path)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(relative_path)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        public static string RelativePath(string id)
        {
            string b64 = id.Replace('-', '+').Replace('_', '/');
            return Encoding.UTF8.GetString(Convert.FromBase64String(b64.PadRight(b64.Length + (4 - b64.Length % 4) % 4, '=')));
        }

        public static string Relative(string account_folder, string full_path)
        {
            return full_path.Substring(account_folder.Length).TrimStart(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '/');
        }

        /// <summary>Creation time of a stand-in file: its last write time, which a test can set.</summary>
        public static DateTime Created(string full_path)
        {
            return File.GetLastWriteTime(full_path);
        }
    }
}
