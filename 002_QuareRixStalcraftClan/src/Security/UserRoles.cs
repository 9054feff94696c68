using System.Collections.Generic;

namespace QuareRix.StalcraftClan.Security
{
    /// <summary>Container for roles used for <see cref="IUser.Roles"/>.</summary>
    public static class UserRoles
    {
        /// <summary>Role used by Master Admins.</summary>
        public const string MasterAdmin = "Master Admin";
        /// <summary>Role used by Admins.</summary>
        public const string Admin = "Admin";
        /// <summary>Role used by Prototype Testers.</summary>
        public const string PrototypeTester = "Prototype Tester";

        /// <summary>All roles.</summary>
        public static IReadOnlyCollection<string> All { get; } = new string[]
        {
            MasterAdmin,
            Admin,
            PrototypeTester
        };
    }
}
