/*
 * Asks the backend to mark an account for deletion: DeleteAccount serializes a dictionary holding
 * only the user's username, POSTs it to accounts/markfor_deletion with the DELETING_USER state,
 * and returns whether the response reported success.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LANMERIA.Communication;
using LANMERIA.Data;
using LANMERIA.Serializers;
using LANMERIA.Users;

namespace LANMERIA.Services.UserManagement
{
    internal class DefaultUserManagement : IUserManagementService
    {
        public async Task<bool> DeleteAccount(TALDERENUser user)
        {
            string json = TALDERENJson.Serialize(GenerateDeleteUserJson(user));
            RequestResponse<string> response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<string>("accounts/markfor_deletion", json, RestMethodType.POST, TALDERENState.DELETING_USER);
            return response.Success;
        }

        private object GenerateDeleteUserJson(TALDERENUser user)
        {
            return new Dictionary<string, object>
            {
                {"username", user.Username},
            };
        }

    }
}
