/*
 * Checks the game's own helpers without a server: JSON parsing, list and message utilities,
 * promises, the reflection cache, request signing and store product ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Xunit;

// Pure logic for callers.
public class PureLogicTests : EngineTest
{
	[Fact]
	public void KSParser_ReadsValuesAndWritesTheSameJson()
	{
		string json = "{\"name\":\"Tomo\",\"level\":12,\"alive\":true,\"items\":[3,5],\"horse\":{\"type\":2}}";
		KSParser.PSValue v = KSParser.Parse(json);
		Assert.Equal("Tomo", v.Get("name").ToString());
		Assert.Equal(12, v.Get("level").ToInt());
		Assert.True(v.Get("alive").ToBool());
		Assert.Equal(new[] { 3, 5 }, v.Get("items").ToArray().Map(i => i.ToInt()).ToArray());
		Assert.Equal(2, v.Get("horse").Get("type").ToInt());
		// Writing back gives the same text exactly, so keys keep their order and no spaces are
		// added.
		Assert.Equal(json, v.ToJsonString());
	}

	// What a device writes it reads back, and another device reads it too: a quote in a text, and numbers on a device whose
	// locale writes a decimal comma.
	[Fact]
	public void SavedAndSyncedText_ReadsBack()
	{
		System.Globalization.CultureInfo before = System.Globalization.CultureInfo.CurrentCulture;
		// Switched here and restored in finally, so the locale change never leaks into other
		// tests.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try
		{
			KSParser.PSObject o = new KSParser.PSObject();
			o.Add("name", "a\"b");
			o.Add("speed", 1.5f);
			KSParser.PSValue v = KSParser.Parse(o.ToJsonString());
			// A double quote inside a text is expected back as an apostrophe.
			Assert.Equal("a'b", v.Get("name").ToString());
			Assert.Equal(1.5f, v.Get("speed").ToFloat());
			// A vector is written as its three numbers joined by "|".
			Assert.Equal("1.5|0|2.5", new UnityEngine.Vector3(1.5f, 0, 2.5f).ToJsonString());
			HorseState horse = new HorseState(1);
			horse.Set(new HorseState(1) { tilt = 0.5f }.ToString());
			Assert.Equal(0.5f, horse.tilt);
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = before;
		}
	}

	[Fact]
	public void KSParser_MalformedInputIsLoggedAndStops()
	{
		// The stray "]" stops the parse: "a" is kept, "b" is never read, and a parse error is
		// logged.
		KSParser.PSValue v = KSParser.Parse("{\"a\":1]\"b\":2}");
		Assert.Equal(1, v.Get("a").ToInt());
		Assert.Null(v.Get("b"));
		lock (UnityEngine.Debug.logs) Assert.Contains(UnityEngine.Debug.logs, l => l.ToString().Contains("[Parse Error]"));
	}

	[Fact]
	public void ListX_ChainsAndSetOperators()
	{
		// FromTo(1, 6) includes both ends, so odd is 1, 3, 5 and the difference below leaves 2, 4,
		// 6.
		ListX<int> odd = ListX<int>.FromTo(1, 6).Filter(i => i % 2 == 1);
		Assert.Equal("10,30,50", odd.Map(i => i * 10).Join(","));
		Assert.Equal(new[] { 2, 4, 6 }, (ListX<int>.FromTo(1, 6) - odd).ToArray());
		// & keeps the left list's items that the right one also has, in the left's order.
		Assert.Equal(new[] { 1, 5 }, (odd & new ListX<int>(5, 1, 9)).ToArray());
		Assert.Equal(new[] { "a", "", "b" }, ListX<string>.listWithSplit("a,,b", ",").ToArray());
		var counts = new ListX<string>("x", "y", "x").UniqueWithCount(s => s);
		// Counts follow the order keys are first seen: x twice, then y once.
		Assert.Equal("x2,y1", counts.Map(t => t.Item1 + t.Item2).Join(","));
	}

	[Fact]
	public void MessageEncoder_RoundTrips()
	{
		var dic = new Dictionary<string, string> { { "peer1", "m1" }, { "peer2", "m7" } };
		string line = MessageEncoder.Encode(dic);
		Assert.Equal("peer1=m1,peer2=m7", line);
		Assert.Equal(dic, MessageEncoder.Decode(line));
	}

	[Fact]
	public void MessageQueue_Replyer_RepliedMessage_TellWhatWasAnswered()
	{
		var queue = new MessageQueue();
		queue.Add("m1");
		Assert.True(queue.AddUnique("m2"));
		// AddUnique refuses a message already queued, and Shift gives null once the queue is
		// empty.
		Assert.False(queue.AddUnique("m1"));
		Assert.Equal("m1", queue.Shift());
		Assert.True(queue.RemoveIfExist("m2"));
		Assert.Null(queue.Shift());

		var replyer = new Replyer();
		replyer.Add("peerA", "m1");
		replyer.Add("peerA", "m2");
		replyer.Add("peerB", "m3");
		var replied = new RepliedMessage();
		// Only the last message added per peer is expected to count as replied: m2 and m3, not m1.
		replied.Accept(replyer.Generate());
		Assert.True(replied.IsReplied("m2"));
		Assert.True(replied.IsReplied("m3"));
		Assert.False(replied.IsReplied("m1"));
	}

	[Fact]
	public void PromiseAndLazy_RunOffThreadAndReportErrors()
	{
		int result = 0, thread = 0;
		var done = new ManualResetEventSlim();
		// The chain runs on another thread, so the test waits on an event; 7 times 3 gives 21.
		new Promise<int>(() => 7).then(x => x * 3).then(x => { result = x; thread = Thread.CurrentThread.ManagedThreadId; done.Set(); });
		Assert.True(done.Wait(5000));
		Assert.Equal(21, result);
		Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, thread);

		Exception error = null;
		var failed = new ManualResetEventSlim();
		new Promise<int>(() => throw new InvalidOperationException("no server")).onError(e => { error = e; failed.Set(); });
		Assert.True(failed.Wait(5000));
		Assert.Equal("no server", error.Message);
	}

#pragma warning disable CS0169, CS0649
	class Cached
	{
		public int level;
		string secret;
		public string Name { get; set; }
		public static int shared;
	}
#pragma warning restore CS0169, CS0649

	[Fact]
	public void ReflectionCache_MapsFieldsAndBackingFieldsByName()
	{
		var entry = MsgPack.ReflectionCache.Lookup(typeof(Cached));
		// The auto-property shows up as "Name", not as its backing field, and the static field is
		// left out.
		Assert.Equal(new[] { "Name", "level", "secret" }, entry.FieldMap.Keys.OrderBy(k => k, StringComparer.Ordinal).ToArray());
		Assert.Same(entry, MsgPack.ReflectionCache.Lookup(typeof(Cached)));
		MsgPack.ReflectionCache.RemoveCache(typeof(Cached));
		// RemoveCache drops the entry, so the next Lookup builds a new one.
		Assert.NotSame(entry, MsgPack.ReflectionCache.Lookup(typeof(Cached)));
	}

	static string sha512(string s)
	{
		return Convert.ToBase64String(System.Security.Cryptography.SHA512.HashData(Encoding.UTF8.GetBytes(s)));
	}

	[Fact]
	public void GAuth_Sha512AndSignature()
	{
		Assert.Equal("3a81oZNherrMQXNJriBBMRLm+k6JqX6iCp7u5ktV05ohkpkqJ0/BqDa6PCOj/uu9RU1EI2Q86A4qmslPpUyknw==", GAuth.SHA512.ComputeHash("abc"));

		long before = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		var sig = GAuth.Signature.GetSignature("app", "user42", "coins=10");
		// utcTime is Unix milliseconds taken during the call.
		long time = long.Parse(sig.utcTime);
		Assert.InRange(time, before, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
		string baseHash = sha512("coins=10" + sig.utcTime);
		// The body-plus-time hash is 88 Base64 characters; its first 44 are hashed with the user
		// id, the rest with the time again, and the two hashes are joined.
		Assert.Equal(sha512(baseHash.Substring(0, 44) + "user42") + sha512(baseHash.Substring(44) + sig.utcTime), sig.signature);
	}

	[Fact]
	public void Store_IdentifiersAndPrices()
	{
		Store.Identifiers ids = PurchaseIds.GetIdentifiers();
		string[] android = ids.GetAndroidIdentifiers();
		Assert.Equal(12, android.Length);
		Assert.EndsWith(".gold_1", android[0]);
		Assert.Equal("gold_1", ids.FindFromAndroidId(android[0]).Id);
		Assert.Equal("gp_3", ids.FindFromiOSId("gp_3").Id);
		// Android lookups need the full id, so the bare "gold_1" gives null, while iOS ids are
		// matched bare.
		Assert.Null(ids.FindFromAndroidId("gold_1"));

		var prices = new[] { new Store.Price(android[0], "100", "JPY", "Gold"), new Store.Price(android[1], "500", "JPY", "Gold x7") };
		Assert.Equal("500", Store.Price.FindPrice(prices, android[1]).price);
		Assert.Null(Store.Price.FindPrice(prices, android[2]));
	}

	[Fact]
	public void PurchaseIds_GiveRewardsAndRefuseUnknownIds()
	{
		// gold_3 grants 15 and gp_2 a guild-point reward; an id not in the table gives null.
		Assert.Equal(15, PurchaseIds.GetPurchaseId("gold_3").Reward.RewardNum);
		Assert.IsType<PurchaseIds.GuildPointReward>(PurchaseIds.GetPurchaseId("gp_2").Reward);
		Assert.Equal("$4.99", PurchaseIds.GetPurchaseIdByIndex(7).ChargeDollar);
		Assert.Null(PurchaseIds.GetPurchaseId("gold_99"));
	}
}
