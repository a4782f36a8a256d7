// Command line of the stand-ins, used by start.sh and signin.sh:
//   Stubs.exe serve PORT                  runs the Graph and sign-in server until killed
//   Stubs.exe signin FOLDER_CODE DRIVE_ID writes the sign-in cache for a drive id
using System;
using System.IO;
using System.Threading;

namespace Stubs
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length == 2 && args[0] == "serve")
            {
                var server = new GraphServer(int.Parse(args[1]));
                server.Start();
                Console.WriteLine("Graph stand-in listening on " + server.Url);
                Thread.Sleep(Timeout.Infinite);
            }
            else if (args.Length == 3 && args[0] == "signin")
            {
                string credential_files_path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BelvoTo_Cloud_Drive_Migrator");
                SignIn.Write(credential_files_path, args[1], args[2]);
                Console.WriteLine("Signed in " + args[2] + " (" + args[1] + ")");
            }
            else
            {
                Console.Error.WriteLine("usage: Stubs.exe serve PORT | signin FOLDER_CODE DRIVE_ID");
                return 2;
            }
            return 0;
        }
    }
}
