/*
 * Checks that the all-time totals and achievement flags written by SaveGlobalData come back
 * through LoadGlobalData, and that a Stats.dat holding invalid text leaves the current values as
 * they are.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class GlobalDataTests : Play
{
	[Fact]
	public void TotalsAndTrophiesComeBackAndABadFileChangesNothing()
	{
		GlobalVars.Achiev3 = true;
		GlobalVars.TotalKilled = 42;
		GlobalVars.SpriteLvlMax = 7;
		GlobalVars.SaveGlobalData();

		GlobalVars.Achiev3 = false;
		GlobalVars.TotalKilled = 0;
		GlobalVars.SpriteLvlMax = 0;
		GlobalVars.LoadGlobalData();
		Assert.True(GlobalVars.Achiev3);
		Assert.Equal(42, GlobalVars.TotalKilled);
		Assert.Equal(7, GlobalVars.SpriteLvlMax);

		File.WriteAllText(Path.Combine(Application.persistentDataPath, "Stats.dat"), "not json");
		GlobalVars.TotalKilled = 5;
		GlobalVars.LoadGlobalData();
		Assert.Equal(5, GlobalVars.TotalKilled);
		Assert.True(GlobalVars.Achiev3);
	}
}
