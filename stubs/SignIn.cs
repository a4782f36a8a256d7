// Stand-in for the browser sign-in of Google, Microsoft and Dropbox, which cannot run on this
// machine: it writes, for a drive id, the credential cache a finished sign-in leaves in the
// folder the program's own code reads (credential_files_path\<folder code>\<drive id>), with a
// token the stand-ins accept for the account named by the drive id.
using System;
using System.IO;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Util.Store;

namespace Stubs
{
    public static class SignIn
    {
        /// <summary>folder_code is SGDS, SGDA, DGDS (Google), SODS, SODA, DODS (OneDrive) or SDBS, SDBA, DDBS (Dropbox).</summary>
        public static void Write(string credential_files_path, string folder_code, string drive_id)
        {
            string cred_path = Path.Combine(credential_files_path, folder_code, drive_id);
            Directory.CreateDirectory(cred_path);
            switch (folder_code.Substring(1, 2))
            {
                case "GD":
                    StandIn.AccountFolder("gdrive", drive_id);
                    new FileDataStore(cred_path, true).StoreAsync(drive_id, new TokenResponse
                    {
                        AccessToken = StandIn.IssueToken("gdrive", drive_id),
                        RefreshToken = StandIn.IssueToken("gdrive", drive_id),
                        TokenType = "Bearer",
                        ExpiresInSeconds = 3600,
                        IssuedUtc = DateTime.UtcNow
                    }).Wait();
                    break;
                case "OD":
                    StandIn.AccountFolder("onedrive", drive_id);
                    File.WriteAllText(Path.Combine(cred_path, "token.txt"), StandIn.IssueToken("onedrive", drive_id));
                    break;
                case "DB":
                    StandIn.AccountFolder("dropbox", drive_id);
                    File.WriteAllText(Path.Combine(cred_path, "token.txt"), StandIn.IssueToken("dropbox", drive_id));
                    break;
                default:
                    throw new ArgumentException("Unknown credential folder " + folder_code);
            }
        }
    }
}
