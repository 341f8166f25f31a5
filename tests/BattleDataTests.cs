/*
 * Checks that a gDat_Battle given a waypoint file name loads the track within one frame: 72
 * waypoints, the first centred at (0, 0, 100) with a side step of length 2 each way, and the file
 * name kept statically.
 */
using UnityEngine;
using Xunit;

public class BattleDataTests
{
	[Fact]
	public void Start_loads_the_track_waypoints_and_their_side_steps()
	{
		Play.Fresh();
		gDat_Battle bat = new GameObject("Battle").AddComponent<gDat_Battle>();
		bat.g_stWPFileName = "wp_track0";
		Assert.False(gDat_Battle.g_bLoad_Done);
		Play.Frames(1);

		Assert.True(gDat_Battle.g_bLoad_Done);
		Assert.Equal(72, gDat_Battle.lis_WayPoint.Count);
		gDat_Battle.clsWayPoint wp = gDat_Battle.lis_WayPoint[0];
		Assert.Equal(new Vector3(0, 0, 100), wp.v3Centre);
		Assert.Equal(new Vector3(0, 0, 2), wp.v3Right_Dir);
		Assert.Equal(new Vector3(0, 0, -2), wp.v3Left_Dir);
		Assert.Equal(2f, wp.fLen_Left, 3);
		Assert.Equal(120f, wp.P0);
		Assert.Equal("wp_track0", gDat_Battle.g_st_stWPFileName);
	}
}
