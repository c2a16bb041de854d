/*
 * Checks the game's extras around the editor: hints, the shade and music, the quit question, the
 * store purchase, ads, screenshots and the cannon part. Several tests relaunch with the returned
 * folder to show that hint counts, music and the purchase persist between launches.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static Play;

public class ExtrasTests {
	[Fact]
	public void HintsShowOnceOnTheirSideChainOnOkAndThePaymentHintComesAtTheFifthLaunch() {
		string folder = Launch();
		// Each Ok moves the first-launch hints on and switches the side the helper stands on, and
		// four of them end the chain.
		Assert.Equal("Welcome! Build a way for the balls to roll.", Text("asist/main/Panel/Text"));
		Assert.True(Gui("asist/main/girl_right").activeSelf);
		Do("send asist Ok");
		Assert.Equal("Pick a category of parts below.", Text("asist/main/Panel/Text"));
		Assert.True(Gui("asist/main/girl_left").activeSelf);
		Assert.False(Gui("asist/main/girl_right").activeSelf);
		Do("send asist Ok", "send asist Ok", "send asist Ok");
		Assert.False(Gui("asist/main").activeSelf);
		// Once seen, the select hint does not come back when select mode opens again.
		Do("send GUI SelectEditButton", "send asist Ok", "send GUI SelectCansel", "send GUI SelectEditButton");
		Assert.False(Gui("asist/main").activeSelf);
		// Launches two to four show no hint, the fifth shows the payment hint and the sixth shows
		// nothing again.
		for (int launch = 2; launch <= 4; launch++) {
			Launch(folder);
			Assert.False(Gui("asist/main").activeSelf);
		}
		Launch(folder);
		Assert.Equal("Like the game?\nGet the extras!", Text("asist/main/Panel/Text"));
		Assert.True(Gui("asist/main/girl_finger_down").activeSelf);
		Launch(folder);
		Assert.False(Gui("asist/main").activeSelf);
	}

	[Fact]
	public void ShadeTogglesAndMusicPlaysIntroThenLoopAndStaysOffAcrossLaunches() {
		string folder = Launch();
		AudioSource audio = Editor.GetComponent<AudioSource>();
		Assert.Equal("intro", audio.clip.name);
		Do("send GUI OpenShade");
		Assert.Equal(new Vector2(0, 16), ((RectTransform)Gui("config/shade").transform).anchoredPosition);
		// The shade's y moves between 16 and -16, and the two seconds also carry the music past
		// the intro into the looping clip.
		Do("send GUI OpenShade", "wait 2");
		Assert.Equal(new Vector2(0, -16), ((RectTransform)Gui("config/shade").transform).anchoredPosition);
		Assert.Equal("loop", audio.clip.name);
		Assert.True(audio.loop && audio.isPlaying);
		Do("send GUI SwichMusic");
		Assert.False(audio.isPlaying);
		// Music off is kept: after the relaunch it stays silent with the lock shown, and turning
		// it on restarts from the intro.
		Launch(folder);
		audio = Editor.GetComponent<AudioSource>();
		Assert.False(audio.isPlaying);
		Assert.True(Gui("config/shade/music/lock").activeSelf);
		Do("send GUI SwichMusic");
		Assert.Equal("intro", audio.clip.name);
		Assert.False(Gui("config/shade/music/lock").activeSelf);
	}

	[Fact]
	public void EscapeTogglesTheQuitQuestionAndYesQuits() {
		Launch();
		Do("key Escape");
		Assert.True(Gui("quit").activeSelf);
		Do("key Escape");
		Assert.False(Gui("quit").activeSelf);
		Do("key Escape", "send GUI QuitNo");
		Assert.False(Gui("quit").activeSelf);
		// Game.Do returning false is how the test sees that QuitYes quit.
		Assert.False(Game.Do("send GUI QuitYes"));
	}

	[Fact]
	public void ExtrasUnlockOnlyWhenTheStorePaysAndStayUnlocked() {
		string folder = Launch();
		GameObject extras = Gui("constructor/objs_buttons/categories/buttons/extras");
		Do("send GUI Bay extras");
		Assert.False(extras.activeSelf);
		Assert.False(PlayerPrefs.HasKey("Ex"));
		// The store stub pays only while paying is set, and the finally clears it so that a
		// failure here cannot leave later tests buying.
		AppStore.paying = true;
		try {
			Do("send GUI Bay extras");
		} finally {
			AppStore.paying = false;
		}
		Assert.True(extras.activeSelf);
		Assert.True(Gui("pay_thanks").activeSelf);
		// The unlock is stored as Ex = 1 and shows the extras category on the next launch.
		Assert.Equal(1, PlayerPrefs.GetInt("Ex"));
		Launch(folder);
		Assert.True(Gui("constructor/objs_buttons/categories/buttons/extras").activeSelf);
	}

	[Fact]
	public void StopShowsAnAdAndQWritesAScreenshot() {
		string folder = Launch();
		int ads = Advertisement.shown;
		// Stopping shows exactly one ad, and Q writes one screen*.png file into the data folder.
		Do("send GUI Play", "send GUI Stop", "key Q");
		Assert.Equal(ads + 1, Advertisement.shown);
		Assert.Single(Directory.GetFiles(folder, "screen*.png"));
	}

	[Fact]
	public void ACannonHoldsABallInPlayAndFiresItForwardOnShootOnlyWhileRunning() {
		Launch();
		Assert.Throws<System.ArgumentException>(() => Do("send GUI UnlockExrtas"));
		AppStore.paying = true;
		Do("send GUI Bay extras");
		AppStore.paying = false;
		Do("send extras OnClick", "wait 0.5", "send cannon OnClick");
		Place("700 350");
		GameObject barrel = Parts()[0].Find("barrel").gameObject;
		GameObject ball = new GameObject("ball") { tag = "ball" };
		Rigidbody body = ball.AddComponent<Rigidbody>();
		Collider enter = ball.AddComponent<Collider>();
		// Before Play the barrel lets an entering ball go free.
		barrel.SendMessage("OnTriggerEnter", enter);
		Assert.False(body.isKinematic);
		Do("send GUI Play");
		ball.transform.position = new Vector3(5, 5, 0);
		// While the game runs, the barrel catches the ball, makes it kinematic and moves it to the
		// barrel at the origin.
		barrel.SendMessage("OnTriggerEnter", enter);
		Assert.True(body.isKinematic);
		Near(Vector2.zero, body.position);
		// ShootEm frees the ball within 0.2 s with a velocity of 200 along z.
		barrel.SendMessage("ShootEm");
		Do("wait 0.2");
		Assert.False(body.isKinematic);
		Assert.Equal(new Vector3(0, 0, 200), body.velocity);
		barrel.SendMessage("OnTriggerEnter", enter);
		Do("send GUI Stop");
		// After Stop a caught ball is not fired.
		barrel.SendMessage("ShootEm");
		Do("wait 0.2");
		Assert.True(body.isKinematic);
	}
}
