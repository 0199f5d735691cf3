/*
 * Starts a scene so that CoreIO loads its tables, then reads rows through CoreIO and
 * ObjectAttributes. The tests check that filling attributes from a hull row leaves the row
 * unchanged, and that decimals parse the same under a comma-decimal culture. A duplicate or
 * malformed row must make the load log an exception, which is caught through Application.hostLog
 * after dataPath is pointed at a temporary folder.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Job 7: the stat tables that CoreIO loads from weapons.csv and ships.csv.
public class StatTableTests
{
	[Fact]
	public void ShipAttributesAreAFreshCopyOfTheHullRowAndAnUnknownHullThrows()
	{
		GameScene.Start(1);
		Core core = GameObject.Find("_CoreScripts").GetComponent<Core>();
		Assert.Equal(120, core.io.weapons["CannonSmall"].maxRange);
		Assert.Equal(core.io.ships.Count, core.io.VarShips.Count);

		ObjectAttributes a = new ObjectAttributes();
		a.getShipAttributes(Thing.HullShapes.FrigateLight1);
		Assert.Equal(600, a.curHull);
		Assert.Equal(300, a.curEnergy);
		// After 100 hull is taken from a, a second copy still starts at 600 and the row's maxHull
		// stays 600; Leviathan has no row and throws.
		a.curHull -= 100;
		ObjectAttributes b = new ObjectAttributes();
		b.getShipAttributes(Thing.HullShapes.FrigateLight1);
		Assert.Equal(600, b.curHull);
		Assert.Equal(600, core.io.ships["FrigateLight1"].maxHull);

		Assert.Throws<KeyNotFoundException>(() => new ObjectAttributes().getShipAttributes(Thing.HullShapes.Leviathan));
	}

	[Fact]
	public void TheTablesReadTheSameWhereTheLocaleWritesDecimalsWithAComma()
	{
		GameScene.Start(1);
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		CoreIO io;
		// The culture is swapped only around the constructor, where the tables are read, and the
		// finally block restores it even if the load fails.
		try {
			io = new GameObject("io").AddComponent<CoreIO>();
		} finally {
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
		Assert.Equal(1.5f, io.weapons["CannonSmall"].firingPause);
		Assert.Equal(0.2f, io.weapons["CannonSmall"].burstPause);
	}

	[Fact]
	public void ADuplicateOrBadRowStopsTheLoad()
	{
		GameScene.Start(1);
		string dir = Path.Combine(Path.GetTempPath(), "statTables" + System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		File.Copy(Path.Combine(Application.dataPath, "ships.csv"), Path.Combine(dir, "ships.csv"));
		string[] weapons = File.ReadAllLines(Path.Combine(Application.dataPath, "weapons.csv"));
		// The header, then the first data row twice.
		File.WriteAllLines(Path.Combine(dir, "weapons.csv"), new[] { weapons[0], weapons[1], weapons[1] });
		Application.dataPath = dir;
		var logged = new List<string>();
		Application.hostLog = (c, s, t) => { if (t == LogType.Exception) logged.Add(c); };

		new GameObject("io").AddComponent<CoreIO>();
		Assert.Contains(logged, m => m.StartsWith("ArgumentException"));

		// The ",14," field becomes a word that cannot be parsed as a number.
		File.WriteAllLines(Path.Combine(dir, "weapons.csv"), new[] { weapons[0], weapons[1].Replace(",14,", ",fourteen,") });
		logged.Clear();
		new GameObject("io").AddComponent<CoreIO>();
		Assert.Contains(logged, m => m.StartsWith("FormatException"));
	}
}
