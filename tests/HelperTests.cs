/*
 * Checks MyHelper reading and writing from each Target: a file under Resources beside the program,
 * the data path, a plain full path and a file URI, plus what missing files return. All calls run
 * inside the device's Do.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class HelperTests : SceneTest
{
	[Fact]
	public void J25_ReadsFromEachPlaceAndWrites()
	{
		// Resources is read by name without extension, so helper.txt is found as "helper".
		Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "Resources"));
		File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "helper.txt"), "a,b;c");
		Device d = Start("a");
		d.Do(() =>
		{
			MyHelper.Write(Target.DataPath, "notes/new", "list.txt", "x,y");
			string plain = Path.Combine(Application.persistentDataPath, "notes/new/list.txt");
			// With ",;" the text is expected to split at the comma only, leaving "b;c" whole; an
			// empty separator string gives the whole text as one item.
			Assert.Equal(new[] { "a", "b;c" }, MyHelper.ReaderToArray(Target.Resources, "helper", ",;"));
			Assert.Equal("a,b;c", MyHelper.Reader(Target.Resources, "helper"));
			Assert.Equal(new[] { "x", "y" }, MyHelper.ReaderToArray(Target.DataPath, "notes/new/list.txt", ","));
			Assert.Equal("x,y", MyHelper.Reader(Target.localOther, plain));
			Assert.Equal(new[] { "x,y" }, MyHelper.ReaderToArray(Target.localOther, plain, ""));
			Assert.Equal(new[] { "x", "y" }, MyHelper.ReaderToArray(Target.URL, new Uri(plain).AbsoluteUri, ","));
			// A missing file reads as an empty string and splits into one empty item rather than
			// none.
			Assert.Equal(string.Empty, MyHelper.Reader(Target.DataPath, "missing.txt"));
			Assert.Equal(string.Empty, MyHelper.Reader(Target.Resources, "missing"));
			Assert.Equal(new[] { string.Empty }, MyHelper.ReaderToArray(Target.Resources, "missing", ","));
			Assert.Equal(new[] { string.Empty }, MyHelper.ReaderToArray(Target.localOther, plain + ".missing", ","));
		});
	}
}
