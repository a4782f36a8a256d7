// Stand-in for the Google.Apis.Admin.Directory.directory_v1 package, which no registry here
// serves: Users.List for "my_customer" gives the stand-in's Google accounts of the signed-in
// administrator's own mail domain.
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

            public Data.Users Execute()
            {
                List<Data.User> users = StandIn.DomainAccounts("gdrive", administrator).Select(a => new Data.User { PrimaryEmail = a }).ToList();
                return new Data.Users { UsersValue = users.Count == 0 ? null : users };
            }
        }
    }
}

namespace Google.Apis.Admin.Directory.directory_v1.Data
{
    public class Users
    {
        public IList<User> UsersValue { get; set; }
    }

    public class User
    {
        public string PrimaryEmail { get; set; }
    }
}
