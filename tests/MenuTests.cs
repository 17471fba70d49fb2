/*
 * Covers start-up and menus on lone devices: the version check against version.txt, page slides
 * and Back, Escape, links and Quit, popups with and without Cancel, and queued toasts with the
 * progress bar. Each case starts a device and runs long enough for a slide, check or toast to
 * finish, then reads labels and visibility by path.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
	[Fact]
	public void J1_StartShowsVersionAndChecksIt()
	{
		Device d = Start("a");
		Run(0.5f);
		// The app's version shows as "version 3" and matches the answer, so the toast reports it
		// as newest.
		Assert.Equal("version 3", Text(d, "UI/Menu/Home/Version"));
		Assert.Equal("Current version is newest\n\n", Text(d, Toast));
		Assert.True(Get<Initor>(d).isNewestVersion);
	}

	[Fact]
	public void J1_OtherVersionOfflineOrUnreadableUrlGivePopups()
	{
		// version.txt beside the program is the server's answer; the app's own version is the scene's
		string file = Path.Combine(AppContext.BaseDirectory, "version.txt"), answer = File.ReadAllText(file);
		try
		{
			// The newer answer is written before the first device starts and deleted after its
			// half-second run, so only that device sees it; the other two start with no answer.
			File.WriteAllText(file, "4\nGet the new one.\n");
			Device newer = Start("a");
			Run(0.5f);
			File.Delete(file);
			Device offline = Start("b"), broken = Start("c");
			// Only b is marked offline, so c's failed read gives "Cannot check version".
			offline.Do(() => Application.internetReachability = NetworkReachability.NotReachable);
			Run(0.5f);
			Assert.Equal("version 3", Text(newer, "UI/Menu/Home/Version"));
			Assert.Contains("[e10000]Need Update[-]\n\nYour version is 3. Get the new one.", Text(newer, Popup));
			Assert.Contains("No Internet Access", Text(offline, Popup));
			Assert.True(Shown(offline, Popup));
			Assert.Contains("Cannot check version", Text(broken, Popup));
			Assert.True(Shown(broken, Popup));
		}
		finally
		{
			// The saved answer is written back even when an assertion fails.
			File.WriteAllText(file, answer);
		}
	}

	[Fact]
	public void J2_MenuSlidesToPageAndBack()
	{
		Device d = Start("a");
		Run(1);
		Click(d, "UI/Menu/Home/Options");
		// Back is clicked while the slide to Options is still running and has no effect; once the
		// slide settles, Options is shown at the origin with Back visible.
		Click(d, "UI/Back");
		Run(2);
		Assert.True(Shown(d, "UI/Menu/Options"));
		Assert.False(Shown(d, "UI/Menu/Home"));
		Assert.True(Shown(d, "UI/Back"));
		Assert.Equal(Vector3.zero, d.Find("UI/Menu/Options").transform.localPosition);
		// A Back after the page has settled returns home and hides Back.
		Click(d, "UI/Back");
		Run(2);
		Assert.True(Shown(d, "UI/Menu/Home"));
		Assert.False(Shown(d, "UI/Menu/Options"));
		Assert.False(Shown(d, "UI/Back"));
	}

	[Fact]
	public void J2_EscapeClosesPopupLinksOpenAndQuitEnds()
	{
		Device d = Start("a");
		Run(1);
		d.Do(() => Get<GUIManager>(d).popUp.Pop("red", true, null, null, "Title", "Text"));
		Run(1);
		// Escape closes the open popup and leaves the home page in place.
		d.Do(() => Input.SetKeyUp(KeyCode.Escape));
		Run(1);
		Assert.False(Shown(d, Popup));
		Assert.True(Shown(d, "UI/Menu/Home"));
		Click(d, "UI/Menu/Home/Website");
		Assert.Contains("a: OpenURL http://portal.example/", Log);
		Click(d, "UI/Menu/Home/Quit");
		// Quit removes the UI from the scene.
		Assert.Null(d.Find("UI"));
	}

	[Fact]
	public void J3_PopupSendsItsCommandOnlyOnOk()
	{
		Device d = Start("a");
		Run(1);
		GameObject master = d.Find("MASTER");
		// The popup sends ActivateObserver to MASTER only on OK; Cancel closes it without sending.
		d.Do(() => Get<GUIManager>(d).popUp.Pop("yellow", false, master, "ActivateObserver", "Title", "Text"));
		Run(1);
		Assert.Equal("\n\n[ffc600]Title[-]\n\nText\n\n\n", Text(d, Popup));
		Assert.Equal(1, d.Find("UI/Popup/Window/Scale").transform.localScale.x);
		Click(d, "UI/Popup/Window/Scale/Cancel");
		Run(1);
		Assert.False(Shown(d, Popup));
		Assert.False(Get<NetworkManager>(d).isObserver);
		d.Do(() => Get<GUIManager>(d).popUp.Pop("yellow", false, master, "ActivateObserver", "Title", "Text"));
		// OK acts at once, so no Run is needed before isObserver is set.
		Click(d, "UI/Popup/Window/Scale/OK");
		Assert.True(Get<NetworkManager>(d).isObserver);
		// With true as the second argument the popup has no Cancel; the next popup, with false,
		// shows it again.
		d.Do(() => Get<GUIManager>(d).popUp.Pop("red", true, null, null, "Again", "Text"));
		Run(1);
		Assert.Equal(1, d.Find("UI/Popup/Window/Scale").transform.localScale.x);
		Assert.False(Shown(d, "UI/Popup/Window/Scale/Cancel"));
		d.Do(() => Get<GUIManager>(d).popUp.Pop("yellow", false, master, "ActivateObserver", "Title", "Text"));
		Assert.True(Shown(d, "UI/Popup/Window/Scale/Cancel"));
	}

	[Fact]
	public void J3_ToastsQueueAndProgressBarHidesAtFull()
	{
		Device d = Start("a");
		Run(3);
		GUIManager guiMan = Get<GUIManager>(d);
		// Two toasts queue and show one after the other about two seconds apart; ProgressTo(50)
		// shows the bar with its front part between 300 and 400 wide.
		d.Do(() => { guiMan.DisplayToast("one"); guiMan.DisplayToast("two"); guiMan.ProgressTo(50); });
		Run(1);
		Assert.Equal("one\n\n", Text(d, Toast));
		Assert.True(Shown(d, "UI/Progress/Bars"));
		Assert.InRange(d.Find("UI/Progress/Bars/FG").transform.localScale.x, 300, 400);
		Run(2);
		Assert.Equal("two\n\n", Text(d, Toast));
		// At 100 the bar hides within five seconds.
		d.Do(() => guiMan.ProgressTo(100));
		Run(5);
		Assert.False(Shown(d, "UI/Progress/Bars"));
	}
}
