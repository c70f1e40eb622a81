// The TLS certificate of the stand-in's https hosts: made once, self-signed, for every host name the game calls,
// kept in SERVERS_DATA (default: the temp folder) as game-servers.pfx and game-servers.crt. The run trusts the .crt
// by copying it to /usr/local/share/ca-certificates and calling update-ca-certificates (see .ci/run and README.md).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

public class ServerCertificate
{
	public static string[] HOSTS = {
		"api.game-server.example", "api.game.example", "api.gameservice.example", "api.gatya.game.example", "api.guild.game.example",
		"api.guild.gameservice.example", "gacha.example", "gauth.gameservice.example", "guild.example", "guild.gameservice.example",
		"images.example", "items.game-server.example", "notify.example", "portal.example", "profiles.example",
		"world.dev.mapserver.example", "localhost"
	};

	static string folder
	{
		get { return Environment.GetEnvironmentVariable("SERVERS_DATA") ?? Path.GetTempPath(); }
	}

	public static string PfxPath { get { return Path.Combine(folder, "game-servers.pfx"); } }
	public static string CrtPath { get { return Path.Combine(folder, "game-servers.crt"); } }

	public static X509Certificate2 Load()
	{
		if (!File.Exists(PfxPath)) {
			make();
		}
		return X509CertificateLoader.LoadPkcs12FromFile(PfxPath, null);
	}

	static void make()
	{
		using (RSA key = RSA.Create(2048)) {
			CertificateRequest request = new CertificateRequest("CN=game servers stand-in", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
			SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
			foreach (string host in HOSTS) {
				names.AddDnsName(host);
			}
			request.CertificateExtensions.Add(names.Build());
			request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
			request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
			using (X509Certificate2 cert = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(10))) {
				Directory.CreateDirectory(folder);
				File.WriteAllBytes(PfxPath, cert.Export(X509ContentType.Pkcs12));
				File.WriteAllText(CrtPath, cert.ExportCertificatePem() + "\n");
			}
		}
	}
}
