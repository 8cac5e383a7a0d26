/*
 * Declares asynchronous update and fetch of a user's asset template ids as a list of integers.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LANMERIA.Users;

namespace LANMERIA.Wallets
{
    internal interface IAssetWalletService
    {
        internal Task UpdateData(TALDERENUser user, List<int> AssetTemplateIds);
        internal Task<List<int>> FetchData(TALDERENUser talderenUser);

    }
}
