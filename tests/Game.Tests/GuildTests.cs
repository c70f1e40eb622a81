using Xunit;

// The guild account and the cloud backup over GAuth.Client, against the guild API stand-in.
public class GuildTests : ServersTest
{
	[Fact]
	public void GuildAccountAndCloudBackup()
	{
		Server.Player me = player("p20", "kai");
		Assert.True(waitFor(() => servers.guild.users.ContainsKey("p20") && servers.guild.users["p20"].backup != null));
		Assert.Equal(SecurePrefs.GetString(FlagManager.OBJECT_SERVER_PLAYER, string.Empty), servers.guild.users["p20"].backup);

		bool increased = false;
		GuildAccount.IncreaseCoins(30, () => increased = true);
		Assert.True(waitFor(() => increased));
		Assert.Equal(30, GuildAccount.Me.coins);
		Assert.Equal("kai", GuildAccount.Me.BackupedPlayerData.name);

		// Starting from 30, taking 50 is expected to be left undone, so only the 10 is taken and
		// both server and client settle at 20.
		GuildAccount.DecreaseCoins(50);
		GuildAccount.DecreaseCoins(10);
		Assert.True(waitFor(() => servers.guild.users["p20"].coins == 20));
		Assert.True(waitFor(() => GuildAccount.Me.coins == 20));
	}

	[Fact]
	public void UnknownPlayerOrGuild_ReachesTheFailedCallback()
	{
		player("p20", "kai");
		bool failed = false, done = false;
		GuildAccount.Get("nobody", a => done = true, () => failed = true);
		Assert.True(waitFor(() => failed));
		Assert.False(done);

		// The player now names the guild "noguild", and that lookup is expected to fail too.
		servers.guild.user("p20").guild = "noguild";
		failed = false;
		GuildAccount.Get("p20", a => done = true, () => failed = true);
		Assert.True(waitFor(() => failed));
		Assert.False(done);
	}
}
