/*
 * NFT access keyed by integer template id. It fetches a user's templates asynchronously, creates
 * game objects and images from a template, and returns templates and NFTs that are already loaded.
 */
using System.Collections.Generic;
using FenveNix.NFTCommon.DTOs;
using Cysharp.Threading.Tasks;
using LANMERIA.Users;
using UnityEngine;

namespace FenveNix.NFTCommon.Interfaces
{
    public interface INftPortal
    {
        #region METHODS
        UniTask<List<Template>> GetUserNFTTemplatesAsync(TALDERENUser talderenUser);
        Template GetLoadedTemplate(int templateID);
        
        UniTask<AssetObject> CreateNFTGameObjectAsync(Template template);
        UniTask<Texture2D> GetNFTImageAsync(Template template);
        UniTask<AssetObject> GetLoadedNFT(int templateID);
        List<Template> GetCurrentTemplates();
        #endregion
    }

}
