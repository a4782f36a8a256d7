// Stand-in for the Google.Apis.Admin.Directory.directory_v1 package, which no registry here
// serves: Users.List for "my_customer" gives the stand-in's Google accounts of the signed-in
// administrator's own mail domain, 100 to a page as the service does by default.
using System.Collections.Generic;
using System.Linq;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Services;
using Stubs;

namespace Google.Apis.Admin.Directory.directory_v1
{
    public class DirectoryService
    {
        public static class Scope
        {
            public const string AdminDirectoryUser = "https://www.googleapis.com/auth/admin.directory.user";
        }

        public DirectoryService(BaseClientService.Initializer initializer)
        {
            Users = new UsersResource(((UserCredential)initializer.HttpClientInitializer).UserId);
        }

        public UsersResource Users { get; private set; }
    }

    public class UsersResource
    {
        private const int page_size = 100;
        private readonly string administrator;

        internal UsersResource(string administrator)
        {
            this.administrator = administrator;
        }

        public ListRequest List()
        {
            return new ListRequest(administrator);
        }

        public class ListRequest
        {
            private readonly string administrator;

            internal ListRequest(string administrator)
            {
                this.administrator = administrator;
            }

            public enum OrderByEnum { Email, FamilyName, GivenName }

            public string Customer { get; set; }
            public OrderByEnum? OrderBy { get; set; }
            public string PageToken { get; set; }

            public Data.Users Execute()
            {
                // Customer and OrderBy are ignored here: each call lists the administrator's
                // domain in the order StandIn gives, whereas the service filters by customer and
                // sorts as asked.
                List<string> accounts = StandIn.DomainAccounts("gdrive", administrator);
                int start = string.IsNullOrEmpty(PageToken) ? 0 : int.Parse(PageToken);
                List<Data.User> users = accounts.Skip(start).Take(page_size).Select(a => new Data.User { PrimaryEmail = a }).ToList();
                return new Data.Users { UsersValue = users.Count == 0 ? null : users, NextPageToken = start + page_size < accounts.Count ? (start + page_size).ToString() : null };
            }
        }
    }
}

namespace Google.Apis.Admin.Directory.directory_v1.Data
{
    public class Users
    {
        public IList<User> UsersValue { get; set; }
        public string NextPageToken { get; set; }
    }

    public class User
    {
        public string PrimaryEmail { get; set; }
    }
}
