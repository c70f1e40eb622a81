/*
 * Checks three ScreenUtil helpers. Position and rotation text must round-trip exactly through the
 * comma-joined make message, devideDatas splits story text on a marker, and blackOut calls back
 * only once its time has passed. Only the last test runs timed frames, so only it calls
 * Engine.Reset.
 */
using UnityEngine;
using Xunit;

public class ScreenUtilTests
{
	[Fact]
	public void PositionAndRotationRoundTripThroughTheMakeMessage()
	{
		Vector3 pos = new Vector3(-1234.5f, 0.25f, 98765.125f);
		Quaternion rot = new Quaternion(0.1f, -0.7f, 0.0001f, 0.7f);
		// The form MMONetwork sends with SENDMAKE and splits again on ",".
		ListX<string> parts = ListX<string>.listWithSplit(ScreenUtil.stringFromVector3(pos) + "," + ScreenUtil.stringFromQuaternion(rot));
		Assert.Equal(2, parts.Count);
		Assert.DoesNotContain(" ", parts[0] + parts[1]);
		Vector3 pos2 = ScreenUtil.vector3FromString(parts[0]);
		Quaternion rot2 = ScreenUtil.quaternionFromString(parts[1]);
		// Equality is exact, so the text must keep every digit of values like 98765.125 and
		// 0.0001.
		Assert.Equal(new[] {pos.x, pos.y, pos.z}, new[] {pos2.x, pos2.y, pos2.z});
		Assert.Equal(new[] {rot.x, rot.y, rot.z, rot.w}, new[] {rot2.x, rot2.y, rot2.z, rot2.w});
	}

	[Fact]
	public void StorySectionsAreTrimmedAndEmptyOnesDropped()
	{
		var sections = ScreenUtil.devideDatas("#Title\r\n#SOUND ON\n#\n#Purpose\n", "#");
		// Trace: the "\r\n" and "\n" ends are trimmed, and the bare "#" gives an empty section
		// that is dropped, which leaves three.
		Assert.Equal(new object[] {"Title", "SOUND ON", "Purpose"}, sections.ToArray());
	}

	[Fact]
	public void BlackOutCallsBackOnceTheScreenIsCovered()
	{
		Engine.Reset();
		bool done = false;
		ScreenUtil.blackOut(1f, 0f, () => done = true);
		// After 0.9 of the 1-second fade the callback has not run; 0.2 more carries it past 1
		// second.
		Engine.Run(0.9f);
		Assert.False(done);
		Engine.Run(0.2f);
		Assert.True(done);
	}
}
