/*
 * Stores and reads values in MAUI SecureStorage, splitting an OAuth token across numbered keys
 * "oauth_token0", "oauth_token1" and so on, in chunks of up to 256 characters. SaveTokenAsync
 * writes the chunks, then removes the higher-numbered keys left by a longer earlier token, so that
 * GetTokenAsync, which joins keys in order until the first missing one, reads back only the
 * current token.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Maui.Storage;

namespace BELVADOR.Services;
public static class TokenService
{
    public static async Task<string> GetValueAsync(string key)
    {
        try
        {
            string value = await SecureStorage.GetAsync(key)
                .ConfigureAwait(false);

            return value;
        }
        catch (Exception ex)
        {
            throw;
        }
    }
    public static async Task<bool> SaveValueAsync(string key, string value)
    {
        try
        {
            await SecureStorage.SetAsync(key, value).ConfigureAwait(false);
            return true;
        }
        catch (Exception ex)
        {
            throw;
        }
    }
    public static async Task<string> GetTokenAsync()
    {
        try
        {
            string token = string.Empty;    
            // Reading stops at the first key that returns null or after 99 keys, and returns an
            // empty string if no key is stored.
            for (int pos = 0; pos < 99; pos++)
            {
                string? tokenBit = await SecureStorage.GetAsync($"oauth_token{pos}")
                    .ConfigureAwait(false);
                if (tokenBit == null)
                    break;
                token += tokenBit;
            }
            return token;
        }
        catch (Exception ex)
        {
            throw;
        }
    }
    public static async Task<bool> SaveTokenAsync(string token)
    {
        try
        {
            var values = SplitToken(token, 256);
            int pos = 0;
            foreach (var value in values)
            {
                await SecureStorage.SetAsync($"oauth_token{pos}", value)
                    .ConfigureAwait(false);
                pos++;
            }
            // Remove returns false once no key exists at pos, so deletion stops where the old
            // chunks end.
            while (pos < 99 && SecureStorage.Remove($"oauth_token{pos}"))
                pos++;
            return true;
        }
        catch (Exception ex)
        {
            throw;
        }
    }
    private static List<string> SplitToken(string token, int segmentsize = 256)
    {
        try
        {
            var result = new List<string>();
            do
            {
                // For example, a 600-character token gives chunks of 256, 256 and 88 characters,
                // because the last pass shrinks segmentsize to the remainder. An empty token gives
                // one empty chunk.
                if (token.Length < segmentsize)
                    segmentsize = token.Length;
                result.Add(token[..segmentsize]);
                token = token[..].Remove(0, segmentsize);
            } while (token.Length > 0);
            return result;
        }
        catch (Exception ex)
        {
            throw;
        }
    }
}
