/*
 * Declares asynchronous account deletion for a user, returning a bool result.
 */
using System.Threading.Tasks;

using LANMERIA.Users;

namespace LANMERIA.Services.UserManagement
{
    internal interface IUserManagementService
    {
        Task<bool> DeleteAccount(TALDERENUser user);
    }
}
