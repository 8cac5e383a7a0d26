using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

/// <summary>
/// Reads files by CID from IPFS gateways ("http://host/ipfs/" + cid), using the gateways that
/// answered the last ping, in order.
/// </summary>
public class IpfsClient
{
    private static readonly HttpClient SharedClient = new HttpClient();
    private readonly HttpClient _httpClient;
    private List<string> _gateways;

    public IpfsClient(HttpClient httpClient = null, List<string> gateways = null)
    {
        _httpClient = httpClient ?? SharedClient;
        _gateways = gateways ?? new List<string>();
    }

    /// <summary>
    /// Keeps the gateways that answer (a new list replaces the known one); true when at least one
    /// does.
    /// </summary>
    public async UniTask<bool> PingGateways(List<string> gateways = null)
    {
        var alive = new List<string>();
        foreach (var gateway in gateways ?? _gateways)
        {
            try
            {
                using var response = await _httpClient.GetAsync(gateway);
                if (response.IsSuccessStatusCode)
                {
                    alive.Add(gateway);
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is UriFormatException || e is InvalidOperationException)
            {
                Debug.LogWarning($"The IPFS gateway '{gateway}' doesn't answer: {e.Message}");
            }
        }

        _gateways = alive;
        return alive.Any();
    }

    /// <summary>
    /// The file's bytes from the first gateway that has it, or null.
    /// </summary>
    public async UniTask<byte[]> ReadAllBytesAsync(string cid, CancellationToken cancellationToken = default)
    {
        foreach (var gateway in _gateways)
        {
            try
            {
                using var response = await _httpClient.GetAsync(gateway + cid, cancellationToken);
                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadAsByteArrayAsync();
                }
            }
            catch (HttpRequestException e)
            {
                Debug.LogWarning($"The IPFS gateway '{gateway}' failed for '{cid}': {e.Message}");
            }
        }

        return null;
    }

    public async UniTask<string> ReadAllTextAsync(string cid, CancellationToken cancellationToken = default)
    {
        var bytes = await ReadAllBytesAsync(cid, cancellationToken);
        return bytes == null ? null : Encoding.UTF8.GetString(bytes);
    }

    /// <summary>
    /// Throws when no gateway has the image or it doesn't decode.
    /// </summary>
    public async UniTask<Texture2D> GetImage(string cid, CancellationToken cancellationToken = default)
    {
        var bytes = await ReadAllBytesAsync(cid, cancellationToken);
        var texture = new Texture2D(1, 1);
        if (bytes == null || !texture.LoadImage(bytes))
        {
            throw new InvalidOperationException($"No image could be read for the CID '{cid}'");
        }

        texture.name = cid;
        return texture;
    }
}
