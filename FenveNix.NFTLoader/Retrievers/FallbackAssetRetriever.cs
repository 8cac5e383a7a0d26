/*
 * Chains several asset retrievers so that an asset or image is fetched from the first one that
 * claims the id, moving on to the next claiming retriever when a fetch returns null. Each request
 * works on its own copy of the retriever list, with one chosen retriever moved to the front, and
 * removes failed retrievers from that copy as it goes. The fallbackAttempts setting caps how many
 * extra tries follow the first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Interfaces;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace FenveNix.NFTLoader.Retrievers
{
    public class FallbackAssetRetriever : IAssetRetriever
    {
        private readonly List<IAssetRetriever> _retrievers;
        /// <summary>
        /// Index of the retriever tried first; zero keeps the given order.
        /// </summary>
        private readonly int _priorityIndex;
        /// <summary>
        /// Extra retrievers tried after the first fails; with the default of 2, at most three
        /// retrievers are asked for one asset.
        /// </summary>
        private readonly int _fallbackAttempts;

        public FallbackAssetRetriever(List<IAssetRetriever> retrievers, int fallbackAttempts = 2, int priorityIndex = 0)
        {
            _retrievers = retrievers;
            _priorityIndex = priorityIndex;
            _fallbackAttempts = fallbackAttempts;
        }

        /// <summary>
        /// Always false, so a FallbackAssetRetriever placed inside another one is never chosen.
        /// </summary>
        public async UniTask<bool> CanRetrieveAssetAsync(string id, CancellationToken cancellationToken = default)
        {
            return false;
        }

        public async UniTask<bool> CanRetrieveAssetImage(string id, CancellationToken cancellationToken = default)
        {
            return false;
        }

        public async UniTask<AssetStorage> RetrieveAssetAsync(string id, CancellationToken cancellationToken = default)
        {
            // The copy keeps later removals from touching the shared list; with retrievers A, B, C
            // and priorityIndex 2 the order becomes C, A, B, while an index of zero or at least
            // the count leaves the order as given.
            var retrieverList = new List<IAssetRetriever>(_retrievers);
            if (_priorityIndex != 0 && _priorityIndex < retrieverList.Count)
            {
                retrieverList.RemoveAt(_priorityIndex);
                retrieverList.Insert(0, _retrievers[_priorityIndex]);
            }

            IAssetRetriever validRetriever = null;
            // The first retriever whose check passes is used, and the ones after it aren't asked.
            foreach (var retriever in retrieverList)
            {
                if (await retriever.CanRetrieveAssetAsync(id, cancellationToken))
                {
                    validRetriever = retriever;
                    break;
                }
            }

            // No retriever claims the id.
            if (validRetriever == null)
            {
                return null;
            }

            var attempt = 0;
            return await AttemptRetrieveAssetAsync(attempt, retrieverList, validRetriever, id, cancellationToken);
        }

        public async UniTask<Texture2D> RetrieveAssetImage(string id, CancellationToken cancellationToken = default)
        {
            var retrieverList = new List<IAssetRetriever>(_retrievers);
            if (_priorityIndex != 0 && _priorityIndex < retrieverList.Count)
            {
                retrieverList.RemoveAt(_priorityIndex);
                retrieverList.Insert(0, _retrievers[_priorityIndex]);
            }

            IAssetRetriever validRetriever = null;
            foreach (var retriever in retrieverList)
            {
                if (await retriever.CanRetrieveAssetImage(id, cancellationToken))
                {
                    validRetriever = retriever;
                    break;
                }
            }

            if (validRetriever == null)
            {
                return null;
            }

            var attempt = 0;
            return await AttemptRetrieveImageAsync(attempt, retrieverList, validRetriever, id, cancellationToken);
        }

        private async UniTask<AssetStorage> AttemptRetrieveAssetAsync(int attempt, List<IAssetRetriever> retrievers, IAssetRetriever currentRetriever, string fileCid, CancellationToken cancellationToken = default)
        {
            var result = await currentRetriever.RetrieveAssetAsync(fileCid, cancellationToken);
            if (result != null)
                return result;

            // With fallbackAttempts 2, a miss at attempt 0 moves to the next claiming retriever at
            // attempt 1, then attempt 2; a miss there returns null, since 2 is not below 2.
            if (attempt < _fallbackAttempts)
            {
                // Removing the failed retriever stops the search below from picking it again; the
                // list here is the per-request copy.
                retrievers.Remove(currentRetriever);

                foreach (var retriever in retrievers)
                {
                    if (await retriever.CanRetrieveAssetAsync(fileCid, cancellationToken))
                    {
                        attempt++;
                        return await AttemptRetrieveAssetAsync(attempt, retrievers, retriever, fileCid, cancellationToken);
                    }
                }
            }

            return null;
        }

        private async UniTask<Texture2D> AttemptRetrieveImageAsync(int attempt, List<IAssetRetriever> retrievers, IAssetRetriever currentRetriever, string imageCid, CancellationToken cancellationToken = default)
        {
            var result = await currentRetriever.RetrieveAssetImage(imageCid, cancellationToken);
            if (result != null)
                return result;

            // Same fallback rule as for assets, using the image checks; a retriever that returns a
            // non-null placeholder image counts as success and ends the search.
            if (attempt < _fallbackAttempts)
            {
                retrievers.Remove(currentRetriever);

                foreach (var retriever in retrievers)
                {
                    if (await retriever.CanRetrieveAssetImage(imageCid, cancellationToken))
                    {
                        attempt++;
                        return await AttemptRetrieveImageAsync(attempt, retrievers, retriever, imageCid, cancellationToken);
                    }
                }
            }

            return null;
        }
    }
}
