using System;
using System.IO;
using UnityEngine;
using Xunit;

public class BuildTests
{
	// The grid cell's two images come through Resources.Load of src/Resources, and its hold state
	// follows.
	[Fact]
	public void GridCellLoadsItsImagesAndHolds()
	{
		Play.start();
		GridInfoScript cell = Play.get<GridInfoScript>("GridCell");
		cell.useThis(3);
		Assert.Equal("gridBgHold", cell.GetComponent<SpriteRenderer>().sprite.texture.name);
		Assert.True(cell.isThisUsed());
		cell.clearThis();
		Assert.Equal("gridBg", cell.GetComponent<SpriteRenderer>().sprite.texture.name);
		Assert.False(cell.isThisUsed());
	}

	// The host example runs a typed session: each event reaches the scene and its effect is printed.
	[Fact]
	public void ExampleRunsATypedSession()
	{
		Host.Reset();
		PlayerPrefs.DeleteAll();
		string session = Path.GetTempFileName();
		File.WriteAllLines(session, new[] { "show BagPanel", "down UIBagButton(Clone)#1", "up UIBagButton(Clone)#1",
			"click BackButton", "step 40", "show MenuPanel", "click Nowhere", "jump" });
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try { typeof(Scene).Assembly.EntryPoint.Invoke(null, new object[] { new[] { session } }); }
		finally { Console.SetOut(console); }
		string text = output.ToString();
		Assert.Contains("Image sprite=lgrSword1", text);
		Assert.Contains("onButtonDown: 1", text);
		Assert.Contains("ActionLabel  ->  ActionLabel text=\"Equip/Use\"", text);
		Assert.Contains("onButtonUp", text);
		Assert.Contains("> click BackButton\n  removed 24 objects", text.Replace("\r", ""));
		Assert.Contains("no object MenuPanel", text);
		Assert.Contains("no active object Nowhere", text);
		Assert.Contains("unknown command jump", text);
	}
}
