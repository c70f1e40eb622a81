/*
 * Holds the lazily created GAuth client for the guild API, plus helpers that add account
 * credentials to a request's parameters. The client is built on the first read of client with the
 * value of GuildAccount.PlayerId at that moment. That id must be set before first use, and later
 * changes to it do not reach this client.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildConnecter
{
    public const string APPLICATION_ID = "ZALTETO_GUILD";
    public const string BASE_URL = "http://api.guild.gameservice.example";

    private static GAuth.Client _client = null;
    public static GAuth.Client client
    {
        get
        {
            if (_client == null)
            {
                _client = new GAuth.Client(APPLICATION_ID, BASE_URL, GuildAccount.PlayerId);
            }
            return _client;
        }
    }

    /// <summary>
    /// Copies the caller's dictionary before adding userId and userToken, so the input is left
    /// unchanged. Dictionary.Add throws ArgumentException if the copy already holds either key.
    /// </summary>
    public static Dictionary<string, string> AppendToken(Dictionary<string, string> query = null)
    {
        Dictionary<string, string> q;
        if (query == null)
        {
            q = new Dictionary<string, string>();
        }
        else
        {
            q = new Dictionary<string, string>(query);
        }
        q.Add("userId", GuildAccount.PlayerId);
        q.Add("userToken", GuildAccount.Token);
        return q;
    }

    /// <summary>
    /// Works like AppendToken but adds userPassword instead of the token, with the same
    /// duplicate-key behavior.
    /// </summary>
    public static Dictionary<string, string> AppendIdPass(Dictionary<string, string> query = null)
    {
        Dictionary<string, string> q;
        if (query == null)
        {
            q = new Dictionary<string, string>();
        }
        else
        {
            q = new Dictionary<string, string>(query);
        }
        q.Add("userId", GuildAccount.PlayerId);
        q.Add("userPassword", GuildAccount.Password);
        return q;
    }

}
