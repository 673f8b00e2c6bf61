/*
 * Exercises the game's shared services through the test host: notification delivery and timing,
 * object pools and small helpers, a web texture cache fed by a loopback HTTP server, stored
 * local-notification ids, logged analytics events, the geometry of mask and tile sprites, and
 * mouse input tracking. Tests drive frames with Host.Step, Host.RunSeconds and scripted commands
 * through Run, then check the state the services leave behind. Pump adds real-time waiting for
 * work finished on other threads. ImageServer's Gate lets the cache test hold downloads open, so
 * it can count how many run at once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Facebook.Unity;
using UnityEngine;
using Xunit;

/// <summary>Jobs 31-37: the services and parts that the game's other code calls (38, the managers: through the other jobs' tests).</summary>
public class ServicesTests : GameTest
{
	/// <summary>
	/// Resolved through SceneSingleton on every access rather than kept in a field, so each use
	/// reaches whatever instance that accessor returns at that moment.
	/// </summary>
	static NotificationCenter Center { get { return SceneSingleton<NotificationCenter>.Instance; } }

	/// <summary>
	/// Shared setup for tests that need gameplay: picks the 4x4 mode, opens stage 1, then runs the
	/// wait command before the test goes on.
	/// </summary>
	static void EnterStage1()
	{
		Run("click GameSceneFlowManager.OnClick_Stage4x4Mode");
		Run("stage 1");
		Run("wait 1");
	}

	/// <summary>Runs frames while real time passes, for work done on other threads (downloads).</summary>
	static bool Pump(Func<bool> done, int milliseconds = 5000)
	{
		// done is checked before each frame, so an already finished condition returns true without
		// stepping. Once the limit passes with done still false the result is false, which callers
		// wrap in Assert.True. The 2 ms sleep gives the download threads real time between frames.
		// Pump(() => false, n) serves as a plain timed wait.
		Stopwatch watch = Stopwatch.StartNew();
		while (!done())
		{
			if (watch.ElapsedMilliseconds > milliseconds) return false;
			Host.Step();
			Thread.Sleep(2);
		}
		return true;
	}

	[Fact]
	public void NotificationCenterSendsNowNextFrameAndLaterInPriorityOrder()
	{
		// Three delivery modes are expected: SendNotification at once, PostNotification without a
		// delay on the next frame, and PostNotification with a delay after that many seconds.
		var got = new List<string>();
		NotificationCenter.Observer onPause = n => got.Add(n.message);
		Center.AddObserver(onPause, Message.On_Puase);   // two arguments: no sender
		Run("click UI_Pause.OnClick_Pause");
		Assert.Equal(new[] { Message.On_Puase }, got);

		got.Clear();
		// Priority sets the order regardless of registration: -5 runs first, the observer with no
		// priority in between, and 10 last.
		Center.AddObserver(n => got.Add("late"), "Svc_Order", null, 10);
		Center.AddObserver(n => got.Add("early"), "Svc_Order", null, -5);
		Center.AddObserver(n => got.Add("plain"), "Svc_Order");
		Center.SendNotification("Svc_Order");
		Assert.Equal(new[] { "early", "plain", "late" }, got);

		got.Clear();
		Center.AddObserver(n => got.Add(n.message + " " + n.userInfo["k"]), "Svc_Next");
		Center.AddObserver(n => got.Add(n.message), "Svc_Later");
		// The dictionary becomes userInfo, which the observer reads back as k = 7.
		Center.PostNotification("Svc_Next", new Dictionary<string, object> { { "k", 7 } });
		Center.PostNotification("Svc_Later", 0.5f);
		Assert.Empty(got);
		// One frame delivers the posted Svc_Next but not the delayed Svc_Later.
		Host.Step();
		Assert.Equal(new[] { "Svc_Next 7" }, got);
		// 0.4 s falls short of the 0.5 s delay and the 0.6 s total passes it, so Svc_Later arrives
		// only during the second run.
		Host.RunSeconds(0.4f);
		Assert.Single(got);
		Host.RunSeconds(0.2f);
		Assert.Equal(new[] { "Svc_Next 7", "Svc_Later" }, got);

		// A sender observer hears what that sender sends under a message nobody observes.
		got.Clear();
		GameObject sender = new GameObject("Svc_Sender");
		Center.AddObserver(n => got.Add("from sender"), null, sender);
		Center.SendNotification(Notification.Instantiate("Svc_Unobserved", sender));
		Assert.Equal(new[] { "from sender" }, got);

		got.Clear();
		// Removal is by the same delegate instance, which is why onPause was kept in a variable;
		// the lambdas added inline cannot be removed this way.
		Center.RemoveObserver(onPause);
		Center.SendNotification(Message.On_Puase);
		Assert.Empty(got);
	}

	/// <summary>
	/// Records each message it receives through OnNotification, the method the NotificationObserver
	/// check expects to be called on its own GameObject.
	/// </summary>
	public class SvcReceiver : MonoBehaviour
	{
		public List<string> got = new List<string>();
		void OnNotification(Notification n) { got.Add(n.message); }
	}

	[Fact]
	public void PoolsPickerStringsComponentsAndQueuesBehaveAsWritten()
	{
		// GameObjectPool: a returned object is parked inactive and handed out again.
		GameObject prefab = new GameObject("Svc_Pooled");
		// The AudioSource lets the typed Instantiate return a component from the pooled copy.
		prefab.AddComponent<AudioSource>();
		AudioSource first = GameObjectPool.Instantiate<AudioSource>(prefab);
		GameObject go = first.gameObject;
		GameObjectPool.Destroy(go);
		Assert.False(go.activeSelf);
		// The same prefab hands back the very object just parked, rather than a new copy.
		Assert.Same(go, GameObjectPool.Instantiate(prefab));

		// Pool<T>: disposed on return and handed out again.
		Notification n = Pool<Notification>.Instantiate();
		n.message = "x";
		Pool<Notification>.Destroy(n);
		// Returning to the pool is expected to reset fields, so message reads null afterwards.
		Assert.Null(n.message);
		Assert.Same(n, Pool<Notification>.Instantiate());

		// TicketMachine: weights 2 and 3 give 40% and 60%.
		var machine = new TicketMachine<string>();
		machine.AddItem(2f, "a");
		machine.AddItem(3f, "b");
		// Seeding Unity's generator makes the 1000 draws repeatable. "a" should come out near 400
		// times (2 of 5 total weight), and 340..460 allows for sampling spread.
		UnityEngine.Random.InitState(5);
		Assert.InRange(Enumerable.Range(0, 1000).Count(i => machine.GetItem() == "a"), 340, 460);

		// StringEditorGH: one shared builder, emptied by GetString.
		StringEditorGH.AppendFormat("Wave {0}", 3);
		Assert.Equal("Wave 3", StringEditorGH.GetString());
		// The second call returns empty because the first emptied the shared builder; text left
		// there would run into the next caller's string.
		Assert.Equal("", StringEditorGH.GetString());

		// GetOrAddComponent: the existing one, else a new one.
		Assert.Same(first, first.GetOrAddComponent<AudioSource>());
		// No UILabel exists yet, so one is added; asking again returns that same one rather than
		// adding a second.
		UILabel label = first.GetOrAddComponent<UILabel>();
		Assert.Same(label, first.GetOrAddComponent<UILabel>());

		// NotificationQueue: held until dequeued, by message or oldest first.
		var got = new List<string>();
		Center.AddObserver(x => got.Add(x.message), "Svc_Q1");
		Center.AddObserver(x => got.Add(x.message), "Svc_Q2");
		NotificationQueue queue = new GameObject("Svc_Queue").AddComponent<NotificationQueue>();
		queue.Enqueue(Notification.Instantiate("Svc_Q1", null));
		queue.Enqueue(Notification.Instantiate("Svc_Q2", null));
		Assert.Empty(got);
		// Dequeue by message sends Svc_Q2 though it was enqueued second. The plain Dequeue then
		// sends the oldest left, Svc_Q1, hence the order Q2, Q1.
		Assert.True(queue.Dequeue("Svc_Q2"));
		Assert.True(queue.Dequeue());
		Assert.Equal(new[] { "Svc_Q2", "Svc_Q1" }, got);

		// NotificationObserver: forwards its message to the object as OnNotification.
		GameObject listener = new GameObject("Svc_Listener");
		// The object is built inactive, so activation comes only after message is set and the
		// receiver is in place.
		listener.SetActive(false);
		listener.AddComponent<NotificationObserver>().message = "Svc_Forward";
		SvcReceiver receiver = listener.AddComponent<SvcReceiver>();
		listener.SetActive(true);
		Center.SendNotification("Svc_Forward");
		Assert.Equal(new[] { "Svc_Forward" }, receiver.got);
	}

	/// <summary>A loopback image server: PNGs under any path, 404 under /missing; answers wait while the gate is shut.</summary>
	sealed class ImageServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		/// <summary>
		/// The PNG of a 3x5 texture, served for every path not under /missing; tests check width 3
		/// and height 5 to know an image came from here.
		/// </summary>
		readonly byte[] png = new Texture2D(3, 5).EncodeToPNG();
		/// <summary>
		/// Starts open. After Reset, each answer is held inside Answer until Set is called or ten
		/// seconds pass.
		/// </summary>
		public readonly ManualResetEventSlim Gate = new ManualResetEventSlim(true);
		public readonly string Url;
		/// <summary>
		/// Requests counts every answer started and Active those held at the gate. Both change
		/// through Interlocked because answers run on pool threads.
		/// </summary>
		public int Requests, Active;

		public ImageServer()
		{
			// Binding to port 0 lets the system pick a free loopback port, which is released again
			// for HttpListener to take.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(Url);
			listener.Start();
			// The accept loop runs off the test thread and gives each context its own task, so an
			// answer held at the gate does not block accepting the next request. The loop ends
			// when GetContextAsync throws after Close.
			Task.Run(async () =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext ctx;
					try { ctx = await listener.GetContextAsync(); } catch { return; }
					_ = Task.Run(() => Answer(ctx));
				}
			});
		}

		void Answer(HttpListenerContext ctx)
		{
			Interlocked.Increment(ref Requests);
			Interlocked.Increment(ref Active);
			// The ten-second cap keeps a gate left shut from holding a request forever.
			Gate.Wait(10000);
			Interlocked.Decrement(ref Active);
			// /missing gets a 404 with an empty body.
			if (ctx.Request.Url.AbsolutePath.StartsWith("/missing")) ctx.Response.StatusCode = 404;
			else ctx.Response.OutputStream.Write(png, 0, png.Length);
			ctx.Response.Close();
		}

		/// <summary>
		/// Opening the gate first releases any held answers before the listener closes.
		/// </summary>
		public void Dispose() { Gate.Set(); listener.Close(); }
	}

	static string CacheFile(string url)
	{
		// The file name the cache is expected to use: the lowercase hex MD5 of the URL's UTF-8
		// bytes, under persistentDataPath.
		string hex = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(url))).ToLowerInvariant();
		return Path.Combine(Application.persistentDataPath, hex);
	}

	[Fact]
	public void WebTexturesComeFromMemoryDiskOrAtMostThreeDownloads()
	{
		using (var server = new ImageServer())
		{
			WebTextureCacheManager manager = new GameObject("cache").AddComponent<WebTextureCacheManager>();
			string url = server.Url + "a.png";
			Texture2D downloaded = null;
			manager.GetTexture(url, t => downloaded = t);
			Assert.True(Pump(() => downloaded != null));
			Assert.Equal(3, downloaded.width);
			Assert.Equal(5, downloaded.height);
			Assert.True(File.Exists(CacheFile(url)));

			Texture2D fromMemory = null;
			manager.GetTexture(url, t => fromMemory = t);
			// No Pump here: a URL already in memory must reach the callback during the GetTexture
			// call, with the same Texture2D.
			Assert.Same(downloaded, fromMemory);

			// A new cache (a later launch) finds the file and asks the server nothing.
			UnityEngine.Object.Destroy(manager.gameObject);
			// One step lets Unity's deferred Destroy take effect before a new manager is made.
			Host.Step();
			manager = new GameObject("cache").AddComponent<WebTextureCacheManager>();
			Texture2D fromDisk = null;
			manager.GetTexture(url, t => fromDisk = t);
			Assert.True(Pump(() => fromDisk != null));
			Assert.Equal(5, fromDisk.height);
			// Still one request: the second manager read the file instead of downloading.
			Assert.Equal(1, server.Requests);
			manager.GetTexture(url, t => fromMemory = t);
			Assert.Same(fromDisk, fromMemory);

			// Five new images: three downloads run, two wait their turn.
			server.Gate.Reset();
			var done = new List<Texture2D>();
			for (int i = 0; i < 5; i++) manager.GetTexture(server.Url + "b" + i + ".png", t => done.Add(t));
			// With the gate shut, three answers block. Another 300 ms gives a fourth download the
			// chance to start, yet Requests stays at 4 (a.png plus three), so two are waiting
			// inside the manager.
			Assert.True(Pump(() => server.Active == 3));
			Pump(() => false, 300);
			Assert.Equal(4, server.Requests);
			server.Gate.Set();
			Assert.True(Pump(() => done.Count == 5, 10000));
			Assert.All(done, t => Assert.Equal(3, t.width));
			// 1 + 5 = 6 requests once all five have finished.
			Assert.Equal(6, server.Requests);

			// A request without a callback only fills the cache; one joining it still gets the image.
			Texture2D joined = null;
			manager.GetTexture(server.Url + "c.png", null);
			manager.GetTexture(server.Url + "c.png", t => joined = t);
			Assert.True(Pump(() => joined != null));

			// Queued downloads dropped: asked again, such an image is downloaded.
			server.Gate.Reset();
			done.Clear();
			for (int i = 0; i < 4; i++) manager.GetTexture(server.Url + "d" + i + ".png", t => done.Add(t));
			Assert.True(Pump(() => server.Active == 3));
			// d0 to d2 are held at the server while d3 is still queued; dropping the waiting jobs
			// removes d3, so only three callbacks fire after the gate opens.
			manager.RemoveWaitingJob();
			server.Gate.Set();
			Assert.True(Pump(() => done.Count == 3));
			// Asked again, d3 starts a fresh download, and its callback gets a 3-pixel-wide image.
			manager.GetTexture(server.Url + "d3.png", t => done.Add(t));
			Assert.True(Pump(() => done.Count == 4));
			Assert.Equal(3, done[3].width);

			bool failed = false;
			// A 404 is expected to reach the callback as null, with nothing written to disk for
			// that URL.
			manager.GetTexture(server.Url + "missing.png", t => failed = t == null);
			Assert.True(Pump(() => failed));
			Assert.False(File.Exists(CacheFile(server.Url + "missing.png")));
		}
	}

	[Fact]
	public void LocalNotificationIdsAreStoredAndRemoved()
	{
		string file = LocalNotification.LOCAL_NOTIFICATION_FILE_NAME;
		// Three adds give two keys: the second come_back is stored under the same key as the
		// first, leaving come_back and free_missile.
		LocalNotification.AddPushNotification(DateTime.Now.AddHours(1), "title", "come_back");
		LocalNotification.AddPushNotification(DateTime.Now.AddHours(2), "title", "free_missile");
		LocalNotification.AddPushNotification(DateTime.Now.AddHours(3), "title", "come_back");
		Dictionary<string, long> ids = Utility.loadDictionary<string, long>(file);
		Assert.Equal(new[] { "come_back", "free_missile" }, ids.Keys.OrderBy(k => k));
		Assert.All(ids.Values, id => Assert.True(id > 0));

		LocalNotification.RemovePushNotification("come_back");
		Assert.Equal(new[] { "free_missile" }, Utility.loadDictionary<string, long>(file).Keys);

		LocalNotification.RemoveAllPushNotification();
		// After removing all, nothing is stored under the file name, and loading gives an empty
		// dictionary rather than null.
		Assert.False(Utility.isValueStored(file));
		Assert.Empty(Utility.loadDictionary<string, long>(file));
	}

	[Fact]
	public void FacebookLogGetsEachEventWithItsParameters()
	{
		// Pause opens the options, where BGM clicked twice logs bgm_off and then bgm_on.
		Run("click UI_Pause.OnClick_Pause");
		Run("click Popup_Option.OnClick_BGM");
		Run("click Popup_Option.OnClick_BGM");
		EnterStage1();
		Run("click UI_AdsButton.OnClick_AdsButton");
		Run("wait 2");
		Run("click Popup_AdsReward.OnClick_GET");
		Run("wait 4");
		Run("press PressToStart");

		var names = FB.LoggedEvents.Select(e => e.name).ToList();
		// Exactly these five, in order: entering the stage and collecting the ad reward log
		// nothing of their own.
		Assert.Equal(new[] { "onclick_option", "bgm_off", "bgm_on", "onclick_ads", "game_start" }, names);
		Assert.All(FB.LoggedEvents, e => Assert.Equal(1f, e.valueToSum));
		var start = FB.LoggedEvents.Last();
		Assert.Equal(1, start.parameters["stage"]);
		Assert.Null(FB.LoggedEvents[0].parameters);
	}

	[Fact]
	public void MaskAndTileSpritesFillTheirGeometry()
	{
		var verts = new List<Vector3>();
		var uvs = new List<Vector2>();
		var cols = new List<Color>();

		// A sliced mask: 24 quads around a fixed hole of centerSize, none over the hole.
		UIMaskSprite mask = new GameObject("Svc_Mask").AddComponent<UIMaskSprite>();
		// Borders of 10 on every side make the sprite sliced.
		mask.atlas.SetSprite(new UISpriteData { name = "mask", width = 128, height = 128, borderLeft = 10, borderRight = 10, borderTop = 10, borderBottom = 10 });
		mask.spriteName = "mask";
		mask.width = 200;
		mask.height = 300;
		mask.centerSize = new Vector2(60, 80);
		// The dummy vertex added before filling makes onPostFill report an offset of 1, the count
		// of vertices already in the list.
		int postOffset = -1;
		mask.onPostFill = (w, offset, v, u, c) => postOffset = offset;
		verts.Add(Vector3.zero);
		mask.FillGeometry(verts, uvs, cols);
		// The dummy is removed so the checks below see only the mask's 96 vertices: a 5x5 grid of
		// 25 quads less the hole, 24 quads of 4.
		verts.RemoveAt(0);
		Assert.Equal(1, postOffset);
		Assert.Equal(UIBasicSprite.Type.Sliced, mask.type);
		Assert.Equal(96, verts.Count);
		Assert.Equal(96, uvs.Count);
		Assert.Equal(96, cols.Count);
		// The outer edges are ±100 for width 200. centerSize 60 gives ±30, and the border of 10
		// inside that leaves the hole at ±20; y works the same from 300 and 80 to ±150, ±40 and
		// ±30.
		Assert.Equal(new float[] { -100, -30, -20, 20, 30, 100 }, verts.Select(v => v.x).Distinct().OrderBy(x => x));
		Assert.Equal(new float[] { -150, -40, -30, 30, 40, 150 }, verts.Select(v => v.y).Distinct().OrderBy(y => y));
		Assert.DoesNotContain(Enumerable.Range(0, 24), q => verts[q * 4] == new Vector3(-20, -30));
		// UVs are scaled by 512, the atlas width these tests assume, to compare texel positions.
		Assert.Equal(new float[] { 0.5f, 9, 33, 95, 119, 127.5f }, uvs.Select(u => u.x * 512).Distinct().OrderBy(x => x));

		// A sprite without borders: one quad over the whole widget.
		verts.Clear(); uvs.Clear(); cols.Clear();
		mask.atlas.SetSprite(new UISpriteData { name = "plain", width = 128, height = 128 });
		mask.spriteName = "plain";
		mask.FillGeometry(verts, uvs, cols);
		// Without borders the whole 200x300 widget is one quad, wound bottom-left, top-left,
		// top-right, bottom-right.
		Assert.Equal(new[] { new Vector3(-100, -150), new Vector3(-100, 150), new Vector3(100, 150), new Vector3(100, -150) }, verts);

		// Tiles: the grid is fitted to the cells used and centred; each cell is one widget-sized quad.
		verts.Clear(); uvs.Clear(); cols.Clear();
		UITileSprite tiles = new GameObject("Svc_Tiles").AddComponent<UITileSprite>();
		tiles.tileSpriteDataList = new List<UITileSpriteData>();   // as the serialized prefab holds it
		tiles.atlas.SetSprite(new UISpriteData { name = "cell", x = 64, width = 32, height = 32 });
		tiles.spriteName = "frame";
		tiles.width = 20;
		tiles.height = 20;
		// Cells (2,0) and (4,1) span columns 2 to 4 and rows 0 to 1, so 3 by 2. The repeated (4,1)
		// adds no cell, which is why only 8 vertices follow.
		tiles.Add(new Vector2(2, 0), "cell");
		tiles.Add(new Vector2(4, 1), "cell");
		tiles.Add(new Vector2(4, 1), "cell");
		Assert.Equal(new Vector2(3, 2), tiles.tileCount);
		// 3 cells × 20 = 60 wide and 2 × 20 = 40 high, centred on the origin, so x starts at -30
		// and y at -20.
		Assert.Equal(new Rect(-30, -20, 60, 40), tiles.tileRect);
		tiles.FillGeometry(verts, uvs, cols);
		// (2,0) is the first column and row: x -30..-10, y -20..0. (4,1) is two columns and one
		// row on: x 10..30, y 0..20.
		Assert.Equal(new[] {
			new Vector3(-30, -20), new Vector3(-30, 0), new Vector3(-10, 0), new Vector3(-10, -20),
			new Vector3(10, 0), new Vector3(10, 20), new Vector3(30, 20), new Vector3(30, 0) }, verts);
		// The cell sprite at x 64, 32 wide, in the 512 atlas with v measured down from the top: u
		// 64/512..96/512, v 1 - 32/512..1.
		Assert.Equal(new Vector2(64 / 512f, 1 - 32 / 512f), uvs[0]);
		Assert.Equal(new Vector2(96 / 512f, 1f), uvs[2]);

		// An outer rect beyond the tiles adds the eight frame pieces first.
		verts.Clear(); uvs.Clear(); cols.Clear();
		// The 80x60 outer rect leaves a 10-wide band around the 60x40 tiles. Eight frame quads (32
		// vertices) come before the two cells' 8, 40 in all, the first being the corner at x
		// -40..-30, y -30..-20.
		tiles.outerRect = new Rect(-40, -30, 80, 60);
		tiles.FillGeometry(verts, uvs, cols);
		Assert.Equal(40, verts.Count);
		Assert.Equal(new[] { new Vector3(-40, -30), new Vector3(-40, -20), new Vector3(-30, -20), new Vector3(-30, -30) }, verts.Take(4));
		Assert.Equal(new Vector2(64 / 512f, 1f), uvs[2]);

		// Cleared: no cell counted, an empty rect at the centre.
		tiles.Clear();
		Assert.Equal(Vector2.zero, tiles.tileCount);
		Assert.Equal(new Rect(0, 0, 0, 0), tiles.tileRect);
	}

	[Fact]
	public void InputControllerTracksButtonsOverWhatIsUnderTheMouse()
	{
		EnterStage1();
		InputController input = SceneSingleton<InputController>.Instance;
		// The scene's cameras look at an empty spot where one box collider stands.
		input.camera.transform.position = new Vector3(500, 0, -10);
		input.uiCameraCameraComponent.transform.position = new Vector3(-500, 0, -10);
		GameObject box = new GameObject("Svc_Box");
		box.transform.position = new Vector3(500, 0, 0);
		box.AddComponent<BoxCollider>();
		// (360, 640) is used as the screen point over the box, with 720 as the right edge in the
		// UI case below.
		Vector3 centre = new Vector3(360, 640, 0);
		Host.SetMousePosition(centre);
		Host.Step();
		Assert.Equal(EInputState.NONE, input.leftState);

		Host.SetMouseButton(0, true);
		Host.Step();
		// Per frame: press gives BEGIN with the box as hit object, holding gives STAY, a 50-pixel
		// move gives DRAG, and release after a drag gives DRAG_END, then NONE with the hit object
		// cleared.
		Assert.Equal(EInputState.BEGIN, input.leftState);
		Assert.Same(box, input.LeftHitObject);
		Host.Step();
		Assert.Equal(EInputState.STAY, input.leftState);
		Host.SetMousePosition(centre + new Vector3(50, 0, 0));
		Host.Step();
		Assert.Equal(EInputState.DRAG, input.leftState);
		Host.SetMouseButton(0, false);
		Host.Step();
		Assert.Equal(EInputState.DRAG_END, input.leftState);
		Host.Step();
		Assert.Equal(EInputState.NONE, input.leftState);
		Assert.Null(input.LeftHitObject);

		Host.SetMouseButton(1, true);
		Host.Step();
		Assert.Equal(EInputState.BEGIN, input.rightState);
		Assert.Same(box, input.RightHitObject);
		Host.SetMouseButton(1, false);
		Host.Step();
		// Released without moving, the button reads END rather than DRAG_END.
		Assert.Equal(EInputState.END, input.rightState);

		// Off the box nothing is under the mouse: both buttons read NONE.
		Host.SetMouseButton(1, true);
		Host.Step();
		Host.SetMousePosition(new Vector3(10, 10, 0));
		Host.Step();
		// At (10, 10) the ray meets nothing, so even a held right button reads NONE.
		Assert.Equal(0, input.rayHitCount);
		Assert.Equal(EInputState.NONE, input.rightState);
		Assert.Null(input.RightHitObject);

		// A collider just before the UI camera, under the screen's right edge, is UI: those frames are skipped, but an END
		// still lasts one frame, and a press released over UI still ends.
		Host.SetMouseButton(1, false);
		GameObject ui = new GameObject("Svc_UI");
		ui.transform.position = new Vector3(-500 + 0.5625f, 0, -9f);
		ui.AddComponent<BoxCollider>();
		Vector3 overUI = new Vector3(720, 640, 0);
		Host.SetMousePosition(centre);
		Host.SetMouseButton(0, true);
		Host.Step();
		Host.SetMouseButton(0, false);
		Host.Step();
		Assert.Equal(EInputState.END, input.leftState);
		Host.SetMousePosition(overUI);
		Host.Step();
		Assert.Equal(EInputState.NONE, input.leftState);
		Host.SetMousePosition(centre);
		Host.SetMouseButton(0, true);
		Host.Step();
		Host.SetMousePosition(overUI);
		Host.Step();
		// The frame over UI is skipped, so BEGIN stays in place instead of moving on to STAY or
		// DRAG.
		Assert.Equal(EInputState.BEGIN, input.leftState);
		Host.SetMouseButton(0, false);
		Host.Step();
		Assert.Equal(EInputState.END, input.leftState);
		Host.Step();
		Assert.Equal(EInputState.NONE, input.leftState);

		// The editor camera pans while the left button drags over empty space, by the mouse's move times the zoom.
		Vector3 camera = input.camera.transform.localPosition;
		Host.SetMousePosition(new Vector3(10, 10, 0));
		Host.SetMouseButton(0, true);
		Host.Step();
		input.EditorCameraControl();
		Host.SetMousePosition(new Vector3(13, 10, 0));
		Host.Step();
		input.EditorCameraControl();
		Assert.Equal(camera + new Vector3(-3, 0, 0) * input.camera.orthographicSize, input.camera.transform.localPosition);
	}
}
