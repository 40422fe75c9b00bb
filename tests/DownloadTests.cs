/*
 * Tests the app's content download paths against a local static file server. The server starts in
 * a field initializer, which runs before the base SceneTest constructor, so its URL is ready when
 * the constructor builds the scene. Each test resolves services from the scene's DI container and
 * drives async work to completion through Run. It then checks which grade folders were extracted
 * under the per-test persistent data path. Tests that simulate a lost connection dispose the
 * server partway through, and Dispose releases it at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelvoRio.CantWaitToLearn;
using MelvoRio.CantWaitToLearn.Authentication;
using MelvoRio.CantWaitToLearn.DownloadMode;
using MelvoRio.CantWaitToLearn.Network;
using MelvoRio.CantWaitToLearn.Network.Events;
using MelvoRio.CantWaitToLearn.Programme.Model;
using MelvoRio.CantWaitToLearn.RemoteContent;
using MelvoRio.CantWaitToLearn.Utils;
using MelvoRio.CantWaitToLearn.Utils.GameContent;
using Server;
using Syvovo.Events;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

/// <summary>
/// The app's scene, as the example builds it, against the stand-in server.
/// </summary>
public class DownloadTests : SceneTest, IDisposable
{
    /// <summary>
    /// Fixed user id passed to the missing-content downloads; the tests expect its saved grades to
    /// be maths 1–3 and reading 1.
    /// </summary>
    private static readonly Guid User = Guid.Parse("2c21592c-7a02-4e7d-98d5-e58b84d22756");
    /// <summary>
    /// Serves StaticFileServer.DefaultRoot on a free port; the size check below reads the same zip
    /// files from disk.
    /// </summary>
    private readonly StaticFileServer _server = new StaticFileServer(StaticFileServer.DefaultRoot, StaticFileServer.FreePort());
    private readonly AppScene _scene;
    private readonly DiContainer _container;
    /// <summary>
    /// Taken by position from the library, index 0 as maths and index 1 as reading.
    /// </summary>
    private readonly Programme _maths, _reading;

    public DownloadTests()
    {
        _scene = AppScene.Build(_server.Url);
        _container = _scene.Context.Container;
        var library = _container.Resolve<ProgrammeLibrary>();
        (_maths, _reading) = (library.Programmes[0], library.Programmes[1]);
    }

    public void Dispose() => _server.Dispose();

    /// <summary>
    /// Because the base constructor gives each test a new persistent data folder, a true result can
    /// only come from this test's own download or setup.
    /// </summary>
    private bool Extracted(Programme programme, string grade, string file = "lessons.txt")
    {
        return File.Exists(Path.Combine(Application.persistentDataPath, "content", programme.Id, grade, file));
    }

    /// <summary>
    /// Tests that size, pick or fetch grades call this first, running the refresh on the frame loop
    /// until it completes.
    /// </summary>
    private void RefreshContentStatus() => Run(_container.Resolve<IRemoteContentService>().RefreshRemoteContentStatus(new[] { _maths, _reading }));

    [Fact]
    public void GameContentDownloaderDownloadsTheRequestedGrades()
    {
        // Requests maths grades 1, 2 and 9 and reading grade 3, yet expects the total to cover
        // only maths grade-2 and reading grade-3. Maths grade-1 is skipped because its folder
        // already exists. Grade 9 adds nothing to the total.
        RefreshContentStatus();
        Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "content", _maths.Id, "grade-1"));
        // With streaming preferred, the media file checked at the end is expected not to be
        // extracted, while grade-2's lessons file is.
        _container.Resolve<DownloadModeModel>().PreferStreaming = true;
        var downloader = new GameContentDownloader(_container);

        downloader.SetContentToDownload(new Dictionary<Programme, HashSet<int>> { [_maths] = new HashSet<int> { 1, 2, 9 }, [_reading] = new HashSet<int> { 3 } });
        long Size(string programme, string package) => new FileInfo(Path.Combine(StaticFileServer.DefaultRoot, "content", programme, package + ".zip")).Length;
        Assert.Equal(Size(_maths.Id, "grade-2") + Size(_reading.Id, "grade-3"), downloader.GetTotalSizeBytes());

        // Each report stores download progress, extraction progress, the step index and the sleep
        // timeout in force at callback time.
        var reports = new List<(float, float, int, int)>();
        Run(downloader.DownloadAsync((progress, step, count) => reports.Add((progress.DownloadProgress01, progress.ExtractionProgress01, step, Screen.sleepTimeout))));
        // Steps 0 and 1 both finish at full download and extraction progress. The screen is kept
        // awake during the download and restored to the system setting afterwards.
        Assert.Equal((1f, 1f, 0, SleepTimeout.NeverSleep), reports.Last(report => report.Item3 == 0));
        Assert.Equal((1f, 1f, 1, SleepTimeout.NeverSleep), reports.Last());
        Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
        Assert.True(Extracted(_maths, "grade-2"));
        Assert.True(Extracted(_reading, "grade-3"));
        Assert.False(Extracted(_maths, "grade-2", "media/intro.txt"));
        Assert.False(Extracted(_maths, "grade-3"));
    }

    /// <summary>
    /// No status refresh here; the server is disposed before the download starts, so DownloadAsync
    /// must throw and dispatch exactly one connection event.
    /// </summary>
    [Fact]
    public void GameContentDownloaderReportsALostServer()
    {
        var events = new List<RequiredConnectionNotAvailableEvent>();
        _container.Resolve<IEventDispatcher>().AddListener<RequiredConnectionNotAvailableEvent>(events.Add);
        var downloader = new GameContentDownloader(_container);
        _server.Dispose();

        Assert.Throws<RequiredConnectionNotAvailableException>(() => Run(downloader.DownloadAsync()));
        Assert.Single(events);
    }

    [Fact]
    public void MissingGameContentDownloaderBringsTheSavedGrades()
    {
        // The saved grades are fetched and the loader label's last progress message ends with a
        // blank line and "100%".
        RefreshContentStatus();
        var messages = new List<string>();
        _scene.LoaderLabel.Changed = messages.Add;

        Assert.True(Run(new MissingGameContentDownloader(_container, _scene.Dialog).DownloadMissingGrades(User)));
        Assert.True(new[] { "grade-1", "grade-2", "grade-3" }.All(grade => Extracted(_maths, grade)));
        Assert.True(Extracted(_reading, "grade-1"));
        Assert.False(Extracted(_reading, "grade-2"));
        Assert.Contains(messages, message => message.EndsWith("\n\n100%"));
    }

    [Fact]
    public void MissingGameContentDownloaderFailsWhenTheServerIsLost()
    {
        RefreshContentStatus();
        // The first loader label change kills the server, so the download fails after it has begun
        // and the method returns false with nothing extracted.
        _scene.LoaderLabel.Changed = _ => _server.Dispose();

        Assert.False(Run(new MissingGameContentDownloader(_container, _scene.Dialog).DownloadMissingGrades(User)));
        Assert.False(Extracted(_reading, "grade-1"));
    }

    [Fact]
    public void MissingGameContentDownloaderStopsWhenTheDeviceGoesOffline()
    {
        RefreshContentStatus();
        // Offline, the download stops and shows a modal under the fader. Child 3 of that modal is
        // its confirm button, and clicking it ends the download with false.
        Application.internetReachability = NetworkReachability.NotReachable;

        var download = new MissingGameContentDownloader(_container, _scene.Dialog).DownloadMissingGrades(User).GetAwaiter();
        Host.RunUntil(() => _scene.Fader.transform.childCount > 0);
        Assert.False(download.IsCompleted);
        _scene.Fader.transform.GetChild(0).GetChild(3).GetComponent<Button>().onClick.Invoke();
        Host.RunUntil(() => download.IsCompleted);
        Assert.False(download.GetResult());
        Assert.False(Extracted(_maths, "grade-1"));
    }

    [Fact]
    public void GoogleAuthenticationFollowsThePlatform()
    {
        // Application.platform is static and shared, so it is restored in finally even if an
        // assertion fails.
        var platform = Application.platform;
        try
        {
            Assert.Same(_container.Resolve<StandaloneGoogleAuthenticationController>(), _container.Resolve<AbstractGoogleAuthenticationController>());
            // The dialog is deactivated first. The fresh container must still resolve the scene's
            // existing dialog, and on Android it binds the mobile controller.
            _scene.Dialog.gameObject.SetActive(false);
            Application.platform = RuntimePlatform.Android;
            var container = new DiContainer();
            GoogleAuthenticationBindingsInstaller.InstallGoogleAuthenticationBindings(container);
            Assert.IsType<MobileGoogleAuthenticationController>(container.Resolve<AbstractGoogleAuthenticationController>());
            Assert.Same(_scene.Dialog, container.Resolve<NotificationDialog>());
        }
        finally
        {
            Application.platform = platform;
        }
    }

    [Fact]
    public void AppStartupDownloadsTheUsersContent()
    {
        // Startup returns true once the user's content is extracted, and it leaves the loader
        // hidden.
        Assert.True(Run(_scene.Startup.DownloadMissingContent(User)));
        Assert.True(Extracted(_maths, "grade-3"));
        Assert.False(_scene.Loader.gameObject.activeSelf);
    }
}
