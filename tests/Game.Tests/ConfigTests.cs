/*
 * Checks that Config, loaded from the shipped tables, builds chapters, item sources, recipes,
 * terrain and battle guides. Each test goes through Load, which takes the instance from
 * GetInstance and calls LoadConfig on it, so lookups run against freshly loaded tables. The last
 * test loads twice and checks that lookups still work afterwards.
 */
using System.Collections;
using System.Linq;
using Xunit;

// Config.LoadConfig over the shipped tables, read through Loader like the game does.
public class ConfigTests
{
	static Config Load()
	{
		Config config = Config.GetInstance();
		config.LoadConfig();
		return config;
	}

	[Fact]
	public void ChaptersAreBuiltFromCopyRowsInOrder()
	{
		Config config = Load();
		ChrapterConfig first = config.GetChrapterConfig(1001);
		Assert.Equal(0, first.index);
		Assert.Equal(Property.green, first.property);
		// The first chapter holds copies 1001 and 1002, in that order.
		Assert.Equal(new[] { 1001, 1002 }, first.copyConfigs.Cast<CopyInfo>().Select(c => c.id));
		Assert.Equal(1, config.GetChrapterConfig(1002).index);
		// Only non-zero map ids are counted, so zero entries in the maps array are left out.
		Assert.Equal(2, config.GetCopyInfo(1002).maps.Count(m => m != 0));
	}

	[Fact]
	public void ItemSourcesAndMixIndexComeFromMapsAndRecipes()
	{
		Config config = Load();
		Assert.Contains(1001, config.GetItemFromMapList(20001).Cast<CopyInfo>().Select(c => c.id));
		// An item that no map drops gives null, not an empty list.
		Assert.Null(config.GetItemFromMapList(10001));
		Assert.Equal(new[] { 10004, 10003 }, config.GetMixConfigsByItem(20002).Cast<MixConfig>().Select(m => m.id));
		Assert.Equal(new[] { 10004 }, config.GetMixConfigsByItem(20001).Cast<MixConfig>().Select(m => m.id));
	}

	[Fact]
	public void TerrainAndBattleGuideParse()
	{
		Config config = Load();
		TerrainConfig terrain = config.GetTerrainConfig(10021);
		Assert.Equal(new[] { new Point(1, 1), new Point(5, 1) }, terrain.enemyPoints.Cast<Point>());
		Assert.Equal(new[] { new Point(1, 4), new Point(5, 4) }, terrain.unmovable.Cast<Point>());
		Assert.Null(config.GetTerrainConfig(10011));
		// a terrain text that ends in a newline
		config.BuildTerrainConfig(string.Concat(Enumerable.Repeat("10031\t1\t1\t1\t0\t1\t1\t1\n", 9)));
		// Nine rows give nine unmovable points, so the trailing newline must not add an extra row.
		Assert.Equal(9, config.GetTerrainConfig(10031).unmovable.Count);

		BattleGuidDefind guide = config.GetBattleGuildDefind(10011);
		Assert.Equal(3, guide.enemy.Count);
		Assert.Equal(new Point(3, 8), guide.GetPath(0)[0]);
		Assert.Equal(new Point(1, 5), guide.hpPoint);
		// the drops come back in their JSON order: 1,3,4,...
		Assert.Equal(Property.blue, guide.PopDrop());
		Assert.Equal(Property.green, guide.PopDrop());
		// An unknown guide id gives null.
		Assert.Null(config.GetBattleGuildDefind(99999));
	}

	[Fact]
	public void LoadingTwiceDoesNotThrow()
	{
		// The first result is discarded; the second Load runs LoadConfig again on the already
		// filled instance.
		Load();
		Config config = Load();
		Assert.NotNull(config.GetTerrainConfig(10021));
	}
}
