// Stand-in for the game's own servers: one web server on 127.0.0.1 (http on 80, https on 443) that routes each request by
// its Host header and path to the API that answers it (a file per API). Each API keeps its state in memory and computes
// every answer from that state and the request. Tests start it in-process (Start/Stop) and read or set its state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public class GameServers
{
	public int httpPort = 80;
	public int httpsPort = 443;
	// Milliseconds every answer waits before it is sent (a slow server).
	public int replyDelay = 0;

	public GameApi game = new GameApi();
	public PortalApi portal;
	public GuildApi guild;
	public StatusApi status = new StatusApi();
	public NotifyApi notify;
	public MapApi map = new MapApi();
	public ItemsApi items = new ItemsApi();
	public HorseApi horses = new HorseApi();
	public MmoServer mmo = new MmoServer();
	public PhotonCloud photon = new PhotonCloud();
	public GatyaApi gatya;
	public ImagesApi images = new ImagesApi();

	Dictionary<string, Func<Call, string>> routes = new Dictionary<string, Func<Call, string>>();
	WebApplication app;
	object stateLock = new object();

	public GameServers()
	{
		portal = new PortalApi(game);
		guild = new GuildApi(game);
		notify = new NotifyApi(guild);
		route("api.game-server.example", "/api", game.Handle);
		route("api.game-server.example", "/user/appauth", portal.Handle);
		route("api.guild.gameservice.example", "/", guild.Handle);
		route("api.game.example", "/status/mmo", status.Handle);
		route("api.game.example", "/horses/", guild.HandleHorse);
		route("notify.example", "/register", notify.Handle);
		route("world.dev.mapserver.example", "/", map.Handle);
		route("items.game-server.example", "/", items.Handle);
		gatya = new GatyaApi(game, guild);
		route(GatyaApi.INFO_HOST, "/", gatya.HandleInfo);
		route("api.guild.game.example", "/", gatya.HandleDraw);
		route("api.guild.gameservice.example", "/horses/", horses.Handle);
		route("images.example", "/", images.Handle);
		start(Path.Combine(AppContext.BaseDirectory, "start.txt"));
	}

	// What the servers hold before any player comes: the records of start.txt, parted by blank lines, each its kind first (see the
	// file's head); a line that starts with "#" is a comment.
	void start(string file)
	{
		string text = string.Join("\n", File.ReadAllLines(file).Where(l => !l.StartsWith("#")));
		foreach (string record in text.Split("\n\n", StringSplitOptions.RemoveEmptyEntries)) {
			string[] kind = record.Trim().Split(new[] { ' ', '\t' }, 2);
			string[] f = kind[1].Split('\t');
			if (kind[0] == "quest") {
				game.quests.Add(QuestRecord.read(kind[1]));
			} else if (kind[0] == "portal") {
				string[] account = kind[1].Split(' ');
				portal.accounts[account[0]] = account[1];
			} else if (kind[0] == "mail") {
				game.mails.Add(new MailRecord { id = int.Parse(f[0]), mail_to = f[1], timestamp = f[2], mail_from = f[3], mail_subject = f[4], mail_body = f[5] });
			} else if (kind[0] == "achievement") {
				guild.achievements.Add(new GuildUser.Achievement { id = f[0], reward = f[1], rewardNum = int.Parse(f[2]), progressMax = int.Parse(f[3]),
					progress = int.Parse(f[4]), activity = f[5] == "-" ? null : f[5], titles = f.Skip(6).ToDictionary(t => t.Split('=')[0], t => t.Split('=')[1]) });
			}
		}
	}

	public void route(string host, string path, Func<Call, string> handler)
	{
		routes[host + path] = handler;
	}

	// Waits up to 30 seconds for the ports while another run on this machine holds them.
	public void Start()
	{
		for (int tries = 1; ; tries++) {
			WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
			builder.Logging.ClearProviders();
			builder.WebHost.ConfigureKestrel(k => {
				k.Listen(IPAddress.Loopback, httpPort);
				k.Listen(IPAddress.Loopback, httpsPort, l => l.UseHttps(ServerCertificate.Load()));
			});
			app = builder.Build();
			app.Run(serve);
			try {
				app.StartAsync().Wait();
				break;
			} catch (AggregateException e) when ((e.InnerException is IOException || e.InnerException is System.Net.Sockets.SocketException) && tries < 300) {
				((IDisposable)app).Dispose();
				Thread.Sleep(100);
			}
		}
		mmo.Start();
		photon.Start();
	}

	// Until the process is told to stop (Ctrl+C, SIGTERM).
	public void Wait()
	{
		app.WaitForShutdown();
	}

	public void Stop()
	{
		mmo.Stop();
		photon.Stop();
		if (app != null) {
			app.StopAsync().Wait();
			((IDisposable)app).Dispose();
			app = null;
		}
	}

	async Task serve(HttpContext context)
	{
		Call call = await readCall(context.Request);
		if (replyDelay > 0) {
			try {
				await Task.Delay(replyDelay, app.Lifetime.ApplicationStopping);
			} catch (TaskCanceledException) {
				context.Abort();
				return;
			}
		}
		string reply;
		Func<Call, string> handler = find(call.host + call.path);
		if (handler == null) {
			reply = call.refuse(404, "not found");
		} else {
			lock (stateLock) {
				reply = handler(call);
			}
		}
		context.Response.StatusCode = call.status;
		context.Response.Headers["Connection"] = "close";
		if (call.file != null) {
			context.Response.ContentType = "image/png";
			await context.Response.Body.WriteAsync(call.file);
			return;
		}
		context.Response.ContentType = "text/plain; charset=utf-8";
		await context.Response.WriteAsync(reply ?? string.Empty);
	}

	Func<Call, string> find(string target)
	{
		string key = routes.Keys.Where(k => target.StartsWith(k)).OrderByDescending(k => k.Length).FirstOrDefault();
		return key == null ? null : routes[key];
	}

	static async Task<Call> readCall(HttpRequest request)
	{
		Call call = new Call();
		call.method = request.Method;
		call.host = request.Host.Host.ToLowerInvariant();
		call.path = request.Path.Value;
		call.query = request.QueryString.HasValue ? request.QueryString.Value.Substring(1) : string.Empty;
		using (StreamReader reader = new StreamReader(request.Body, Encoding.UTF8)) {
			call.body = await reader.ReadToEndAsync();
		}
		foreach (var header in request.Headers) {
			call.headers[header.Key.ToLowerInvariant()] = header.Value.ToString();
		}
		addFields(call, call.query);
		if (request.HasFormContentType) {
			addFields(call, call.body);
		}
		return call;
	}

	static void addFields(Call call, string text)
	{
		foreach (var pair in QueryHelpers.ParseQuery(text)) {
			call.fields[pair.Key] = pair.Value.ToString();
		}
	}
}
