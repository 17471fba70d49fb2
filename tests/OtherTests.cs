/*
 * Covers options, panel layout and the inventory on a lone device or a host. Sliders are set
 * inside Do and their effects read from OptionManager and UIRoot; saved options are read back by a
 * new device with the same name in the same data folder. The layout case changes the shared
 * Screen.width and restores it in finally, and the inventory cases drive the equipment through
 * OnClick and OnHover messages.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class OtherTests : SceneTest
{
	const string Options = "UI/Menu/Options/";

	[Fact]
	public void J23_SlidersSetOptionsAndSavedOnesComeBack()
	{
		Device d = Start("a");
		Run(0.1f);
		d.Do(() =>
		{
			// A Zoom of 1 gives a map zoom speed of 1.8, a Scale of 0.5 gives an object scale
			// speed of 1.1, and a UIscale of 1 gives a root height of 480.
			Get<UISlider>(d, Options + "Zoom").sliderValue = 1;
			Get<UISlider>(d, Options + "Scale").sliderValue = 0.5f;
			Get<UISlider>(d, Options + "UIscale").sliderValue = 1;
		});
		OptionManager options = Get<OptionManager>(d);
		Assert.Equal(1.8f, options.mapZoomSpeed, 3);
		Assert.Equal(1.1f, options.objScaleSpeed, 3);
		Assert.Equal(480, Get<UIRoot>(d, "UI").manualHeight);
		Assert.Equal(480, Get<UIRoot>(d, "UI").maximumHeight);
		// Each SetInverseZoom flips the sign; a third click leaves it negative for saving.
		Click(d, Options + "SetInverseZoom");
		Assert.Equal(-1.8f, options.mapZoomSpeed, 3);
		Click(d, Options + "SetInverseZoom");
		Assert.Equal(1.8f, options.mapZoomSpeed, 3);
		Click(d, Options + "SetInverseZoom");
		Click(d, Options + "SaveOptions");
		d.Do(Application.Quit);
		// A device with the same name in the same data folder loads the saved slider, the inverted
		// speed and the height.
		Device again = Start("a");
		Run(0.1f);
		Assert.Equal(0.5f, Get<UISlider>(again, Options + "Scale").sliderValue);
		Assert.Equal(-1.8f, Get<OptionManager>(again).mapZoomSpeed, 3);
		Assert.Equal(480, Get<UIRoot>(again, "UI").manualHeight);
	}

	[Fact]
	public void J24_PanelPadFitsPanelAndColumnsToScreen()
	{
		Device d = Session()[0];
		// At width 800 the intel panel sits at (10, -100), clips to 780 wide and uses two columns.
		Assert.Equal(new Vector3(10, -100, 0), d.Find(Command + "Intel").transform.localPosition);
		Assert.Equal(new Vector4(390, -185, 780, 370), Get<UIPanel>(d, Command + "Intel").clipRange);
		Assert.Equal(2, Get<UITable>(d, Command + "Intel").columns);
		Screen.width = 1000;
		try
		{
			// Switching tabs lays the panel out for the new width: 1000 gives three columns and a
			// 980 clip width, 20 less than the screen, as at 800.
			d.Send("MASTER", "DisplayCHATtab");
			d.Send("MASTER", "DisplayINTELtab");
			Assert.Equal(3, Get<UITable>(d, Command + "Intel").columns);
			Assert.Equal(980, Get<UIPanel>(d, Command + "Intel").clipRange.z);
		}
		finally
		{
			// Screen.width is shared, so it is reset even on failure.
			Screen.width = 800;
		}
	}

	[Fact]
	public void J26_InventoryEquipsAttachesAndSwapsItems()
	{
		Device d = Start("a");
		Run(0.1f);
		InvEquipment equipment = Get<InvEquipment>(d, "Inventory/Character");
		// At start the character holds a sword and a shield; EquipItems is gone once it has
		// equipped them, and the sword model hangs under Hand.
		InvGameItem sword = equipment.GetItem(InvBaseItem.Slot.Weapon);
		Assert.Equal("Sword", sword.baseItem.name);
		Assert.InRange(sword.itemLevel, 1, 50);
		Assert.Equal("Shield", equipment.GetItem(InvBaseItem.Slot.Shield).baseItem.name);
		Assert.Null(Get<EquipItems>(d, "Inventory/Character"));
		Assert.Equal("SwordModel(Clone)", d.Find("Inventory/Character/Hand/#0").name);
		// Clicking the weapon slot takes the sword off and removes its model.
		d.Send("Inventory/Weapon", "OnClick");
		Run(0.1f);
		Assert.Null(equipment.GetItem(InvBaseItem.Slot.Weapon));
		Assert.Equal(0, d.Find("Inventory/Character/Hand").transform.childCount);
		d.Send("Inventory/Storage/1", "OnClick");
		// Hovering over the storage slot shows the item name in the tooltip; leaving it clears the
		// tooltip.
		d.Send("Inventory/Storage/1", "OnHover", true);
		Assert.Equal(sword.name, Text(d, "Tooltip"));
		Assert.EndsWith(" Sword", sword.name);
		d.Send("Inventory/Storage/1", "OnHover", false);
		Assert.Equal(string.Empty, Text(d, "Tooltip"));
		InvBaseItem.Slot[] slots = { InvBaseItem.Slot.Weapon, InvBaseItem.Slot.Shield, InvBaseItem.Slot.Boots };
		InvGameItem[] before = slots.Select(equipment.GetItem).ToArray();
		// EquipRandom adds exactly one new item among these three slots, with a level inside its
		// base item's range.
		d.Send("Inventory/EquipRandom", "OnClick");
		InvGameItem added = slots.Select(equipment.GetItem).Except(before).Single();
		Assert.InRange(added.itemLevel, added.baseItem.minItemLevel, added.baseItem.maxItemLevel);
	}

	[Fact]
	public void J26_UnknownItemIsReported()
	{
		Device d = Start("a");
		Run(0.1f);
		// Item ID 99 cannot be resolved, so a warning is logged and EquipItems is still removed.
		d.Do(() => d.Find("Inventory/Character").AddComponent<EquipItems>().itemIDs = new[] { 99 });
		Run(0.1f);
		Assert.Contains("a: Warning: Can't resolve the item ID of 99", Log);
		Assert.Null(Get<EquipItems>(d, "Inventory/Character"));
	}
}
