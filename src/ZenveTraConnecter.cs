/*
 * Builds web-view URLs for the guild site and owns a lazily created GAuth client used to sign
 * them. GetWebViewAddress can insert the player path and then append language, OS, version and
 * password parameters. It also appends the fields of a Signature computed over a fresh value from
 * ScreenUtil.generateUniqueId.
 */
using UnityEngine;

public class ZenveTraConnecter
{
    public const string APPLICATION_ID = "ZALTETO_WEB";
    public const string BASE_URL = "http://guild.gameservice.example";

    public const string WEB_OPENING = "/";
    public const string WEB_GATYA = "/gatya";
    public const string WEB_EXTERIOR = "/exterior/";
    public const string WEB_PROFILE = "/profile/";
    public const string WEB_ACHIEVEMENT = "/achievement";

    /// <summary>
    /// As in GuildConnecter, the player id is captured on the first read of client and is not
    /// refreshed afterwards.
    /// </summary>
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
    /// Example: address WEB_GATYA with both flags true gives BASE_URL + "/users/" + PlayerId +
    /// "/gatya?lang=…&amp;os=…&amp;ver=2.0.0&amp;pass=…&amp;s_query=…&amp;s_sig=…&amp;s_aid=…&amp;s_uid=…&amp;s_utc=…".
    /// With GAuthParamAppend false, the URL has no query at all.
    /// </summary>
    public static string GetWebViewAddress(string address, bool PlayerIdAppend = true, bool GAuthParamAppend = true)
    {
        string url = BASE_URL;
        if (PlayerIdAppend)
        {
            url += "/users/" + GuildAccount.PlayerId;
        }
        url += address;
        if (GAuthParamAppend)
        {
            string paramQuery = "lang=" + LanguageManager.LANG_NAMES[LanguageManager.nowLanguage] + "&os=" + APIConnecter.getOS() + "&ver=2.0.0&pass=" + GuildAccount.Password;
            string uniqueId = ScreenUtil.generateUniqueId(20);
            // The signature is computed over uniqueId, which is sent back as s_query so the signed
            // string travels with the URL.
            GAuth.Signature signature = client.GetSinature(uniqueId);
            string signatureQuery = "s_query=" + uniqueId + "&s_sig=" + signature.signature + "&s_aid=" + signature.applicationId + "&s_uid=" + signature.userId + "&s_utc=" + signature.utcTime;
            string fullQuery = paramQuery + "&" + signatureQuery;
            return url + "?" + fullQuery;
        }
        return url;
    }
}
