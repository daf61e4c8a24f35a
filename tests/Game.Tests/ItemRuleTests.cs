using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using Xunit;

// The rules the item jobs rest on: the bag reply's order, the sorts and the item exp curves.
public class ItemRuleTests
{
	readonly Config config = Config.GetInstance();

	public ItemRuleTests()
	{
		config.LoadConfig();
	}

	[Fact]
	public void BagReplyAddsThenChangesThenRemovesByPreRemovalIndex()
	{
		Gamer.bag = new ArrayList { config.GetItemConfig(20001), config.GetItemConfig(20002), config.GetItemConfig(10001) };
		int events = 0;
		EventDispather.EventListenerDelegate count = e => events++;
		EventDispather.AddEventListener(EventName.ITEM_CHANGE, count);
		// index 3 is the bow just added; 0 and 2 both refer to the list before either goes
		new BagParse().Parse((Dictionary<string, object>)Json.Deserialize("{\"add\":[{\"id\":10004,\"level\":2,\"exp\":30}],"
			+ "\"change\":[{\"index\":3,\"level\":3,\"exp\":70}],\"remove\":[{\"index\":0},{\"index\":2}]}"));
		EventDispather.RemoveEventListener(EventName.ITEM_CHANGE, count);
		ItemConfig[] bag = Gamer.bag.Cast<ItemConfig>().ToArray();
		Assert.Equal(new[] { 20002, 10004 }, bag.Select(i => i.id));
		Assert.Equal(new[] { 3, 70 }, new[] { bag[1].level, bag[1].currentExp });
		// attack grows by addatk a level: 18 + 2 x 4
		Assert.Equal(26, bag[1].atk);
		Assert.Equal(2, events);
	}

	[Fact]
	public void SortsOrderItemsByStarLevelTypePropertyThenHigherIdAndPetsByLevel()
	{
		ItemConfig sword = config.GetItemConfig(10001), sword3 = config.GetItemConfig(10001, 3), iron = config.GetItemConfig(10002);
		ItemConfig bow = config.GetItemConfig(10004), jelly = config.GetItemConfig(20001), wing = config.GetItemConfig(20002);
		List<ItemConfig> items = new List<ItemConfig> { null, iron, sword3, jelly, bow, wing, sword };
		items.Sort(Utils.SortUp);
		Assert.Equal(new[] { wing, jelly, sword, bow, sword3, iron, null }, items);
		items.Sort(Utils.SortDown);
		Assert.Equal(new[] { iron, sword3, bow, sword, wing, jelly, null }, items);

		// an empty pet slot goes last both ways, as an empty item slot does
		BaoBaoInfo low = new BaoBaoInfo(-1, 101, 1), high = new BaoBaoInfo(-1, 101, 5);
		List<BaoBaoInfo> pets = new List<BaoBaoInfo> { high, null, low };
		pets.Sort(Utils.SortUp);
		Assert.Equal(new[] { low, high, null }, pets);
		pets.Sort(Utils.SortDown);
		Assert.Equal(new[] { high, low, null }, pets);
	}

	[Fact]
	public void ItemExpCurvesSetTheLevelByStar()
	{
		Assert.Equal(new[] { 0, 20, 60, 120, 200 }, Enumerable.Range(1, 5).Select(l => config.GetItemExp(l, 1)));
		Assert.Equal(300, config.GetItemExp(5, 2));
		Assert.Equal(new[] { 1, 2, 3, 2 }, new[] { config.getItemLevelByExp(19, 1), config.getItemLevelByExp(20, 1),
			config.getItemLevelByExp(60, 1), config.getItemLevelByExp(60, 2) });
		// past the last row the level is the table's last, whatever the item's maxLevel
		Assert.Equal(10, config.getItemLevelByExp(100000, 1));
	}
}
