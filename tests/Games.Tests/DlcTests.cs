/*
 * Runs the download manager end to end against files placed with serve. The constructor cuts a zip
 * bundle into three chunks, serves each one under a versioned path, and serves a manifest that
 * lists each chunk's size and MD5. start_dlc hooks the manager's events into m_events before the
 * game starts. download then waits until that list shows success or failure for one bundle id, so
 * the tests read outcomes as event strings. Tests that download again after a restart clear
 * m_events first, because an old "downloaded pack" entry would end the next wait at once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Xunit;

public class DlcTests : GameTest
{
    private const string MANIFEST_HOST = "dlc-manifest.example";
    private const string BUNDLE_HOST = "dlc.example";
    private const string GAME_PATH = "v1/sample-game/android";
    /// <summary>
    /// make_bundle runs once per test instance, so each test compares against bytes it built
    /// itself.
    /// </summary>
    private readonly byte[] m_bundle = make_bundle();
    private readonly List<string> m_events = new List<string>();

    public DlcTests()
    {
        start_ntp_stand_in();
        start_web_stand_in();
        // The chunks are 400 bytes, 400 bytes and the rest. The levels text alone is over 1500
        // bytes, so the third chunk is the largest and none is empty.
        var chunks = new[] { m_bundle.Take(400).ToArray(), m_bundle.Skip(400).Take(400).ToArray(), m_bundle.Skip(800).ToArray() };
        for (int i = 0; i < chunks.Length; i++) serve(BUNDLE_HOST, GAME_PATH + "/bundles/pack/pack-v1.3-part" + i, chunks[i]);
        // Chunk entries keep the order of the part files, each with its own size and lowercase
        // MD5, and a later test shows a bad chunk MD5 failing the download.
        string chunk_info = string.Join(",", chunks.Select(c => "{\"size_in_bytes\":" + c.Length + ",\"md5\":\"" + md5(c) + "\"}"));
        // Major version 2 needs app version 5.0 and bundle future needs 3.0. The tests expect only
        // pack at 1.3 to be usable, so get_bundle_size_in_bytes has to come from the major 1 entry
        // and not from the size 9 written into the others.
        string manifest = "{\"base_info\":{\"dlc_system_version\":1,\"manifest_file_version\":2},\"bundles_info\":["
            + "{\"bundle_id\":\"pack\",\"major_bundle_versions\":{"
            + "\"2\":{\"minor_bundle_version\":0,\"size_in_bytes\":9,\"md5\":\"" + md5(m_bundle) + "\",\"min_app_version\":\"5.0\",\"chunk_info\":[" + chunk_info + "]},"
            + "\"1\":{\"minor_bundle_version\":3,\"size_in_bytes\":" + m_bundle.Length + ",\"md5\":\"" + md5(m_bundle) + "\",\"min_app_version\":\"1.0\",\"chunk_info\":[" + chunk_info + "]}}},"
            + "{\"bundle_id\":\"future\",\"major_bundle_versions\":{\"1\":{\"minor_bundle_version\":0,\"size_in_bytes\":9,\"md5\":\"" + md5(m_bundle) + "\",\"min_app_version\":\"3.0\",\"chunk_info\":[" + chunk_info + "]}}}]}";
        // manifest-v1.json holds an empty object. The first test expects the cached manifest.json
        // to equal the v2 file, and a later test adds a v3 file that the client then picks up.
        serve(MANIFEST_HOST, GAME_PATH + "/manifest-v1.json", Encoding.UTF8.GetBytes("{}"));
        serve(MANIFEST_HOST, GAME_PATH + "/manifest-v2.json", Encoding.UTF8.GetBytes(manifest));
    }

    /// <summary>
    /// Lowercase hex, the same form that is written into the manifest.
    /// </summary>
    private static string md5(byte[] data) { return Convert.ToHexString(MD5.HashData(data)).ToLowerInvariant(); }

    private static byte[] make_bundle()
    {
        var buffer = new MemoryStream();
        // The archive has to be disposed before ToArray so that its central directory is in the
        // buffer; leaveOpen keeps the MemoryStream from being closed along with it.
        using (var archive = new ZipArchive(buffer, ZipArchiveMode.Create, true))
        {
            // NoCompression stores the entry's bytes as written, so the bundle size follows
            // directly from the text length.
            using (var writer = new StreamWriter(archive.CreateEntry("levels.json", CompressionLevel.NoCompression).Open()))
            {
                // Range 1..400 gives 1092 digits plus 399 commas, which with the 13 bytes of
                // braces and key makes 1504 bytes of JSON.
                writer.Write("{\"levels\":[" + string.Join(",", Enumerable.Range(1, 400)) + "]}");
            }
        }
        return buffer.ToArray();
    }

    private void start_dlc()
    {
        // Handlers are attached before start_game so that the ready and manifest events raised
        // during startup are recorded.
        DownloadManager.on_system_ready_event += () => m_events.Add("ready");
        DownloadManager.on_new_manifest_downloaded_event += () => m_events.Add("new manifest");
        DownloadManager.on_bundle_download_succeeded_event += (id) => m_events.Add("downloaded " + id);
        DownloadManager.on_bundle_download_failed_event += (id, error) => m_events.Add("failed " + id + " " + error);
        DownloadManager.on_bundle_load_succeeded_event += (id, bundle) => m_events.Add("loaded " + id);
        start_game();
        run_until(() => DownloadManager.Instance.IsSystemReady);
    }

    private void download(string bundle_id)
    {
        DownloadManager.Instance.download_bundle(bundle_id);
        // Matching on the id prefix lets the wait end on either outcome, so a failing download
        // does not leave the test waiting.
        run_until(() => m_events.Any(e => e.StartsWith("downloaded " + bundle_id) || e.StartsWith("failed " + bundle_id)));
    }

    [Fact]
    public void server_manifest_bundle_download_and_load()
    {
        start_dlc();
        var manager = DownloadManager.Instance;
        // The manager signals ready before it reports the downloaded manifest.
        Assert.Equal(new[] { "ready", "new manifest" }, m_events);
        Assert.Equal(File.ReadAllText(Path.Combine(m_data_path, "web", MANIFEST_HOST, GAME_PATH, "manifest-v2.json")),
                     File.ReadAllText(Path.Combine(DownloadManager.CacheDirectory, "manifest.json")));
        Assert.Equal(new[] { "pack" }, manager.get_available_bundle_ids());
        Assert.Equal(m_bundle.Length, manager.get_bundle_size_in_bytes("pack"));

        download("pack");
        Assert.Contains("downloaded pack", m_events);
        Assert.True(manager.is_bundle_downloaded("pack"));
        Assert.Equal(m_bundle, File.ReadAllBytes(Path.Combine(DownloadManager.CacheDirectory, "pack-v1.3")));
        // Only the assembled bundle and the manifest remain, so the chunk files are gone once the
        // bundle is complete.
        Assert.Equal(new[] { "manifest.json", "pack-v1.3" }, Directory.GetFiles(DownloadManager.CacheDirectory).Select(Path.GetFileName).OrderBy(n => n));

        var bundle = manager.load_bundle("pack");
        Assert.NotNull(bundle);
        // load_asset finds the entry by "levels" here and load_asset_async finds it by
        // "levels.json" below, and the test expects both to give the same text.
        Assert.StartsWith("{\"levels\":[1,2,", manager.load_asset<TextAsset>("pack", "levels").text);
        TextAsset async_asset = null;
        manager.load_asset_async<TextAsset>("pack", "levels.json", (bundle_name, asset_name, asset) => async_asset = asset);
        // run lets the asynchronous load call back on a later frame before async_asset is read.
        run(0.2f);
        Assert.Equal(manager.load_asset<TextAsset>("pack", "levels").text, async_asset.text);

        manager.unload_bundle("pack", true);
        Assert.False(manager.is_bundle_loaded("pack"));
        manager.load_bundle_async("pack");
        run(0.2f);
        Assert.Contains("loaded pack", m_events);
        // Deleting fails while the bundle is loaded and succeeds after unload_bundle, which also
        // removes the cached file.
        Assert.False(manager.delete_bundle("pack"));
        manager.unload_bundle("pack", true);
        Assert.True(manager.delete_bundle("pack"));
        Assert.False(File.Exists(Path.Combine(DownloadManager.CacheDirectory, "pack-v1.3")));

        download("future");
        // future is in the manifest but get_available_bundle_ids left it out, and asking for it
        // reports UnavailableBundleId.
        Assert.Contains("failed future UnavailableBundleId", m_events);
    }

    [Fact]
    public void chunk_with_a_wrong_md5_fails_the_download()
    {
        // This is the same length as the real chunk 1 but holds other bytes, so only the MD5 check
        // can reject it.
        serve(BUNDLE_HOST, GAME_PATH + "/bundles/pack/pack-v1.3-part1", new byte[400]);
        start_dlc();
        download("pack");
        Assert.Contains("failed pack DownloadError", m_events);
        Assert.False(DownloadManager.Instance.is_bundle_downloaded("pack"));
    }

    [Fact]
    public void download_stopped_after_a_chunk_resumes_after_a_restart_and_cache_clears()
    {
        // Removing part2 from the served files makes the download stop after two chunks.
        string chunk_2 = Path.Combine(m_data_path, "web", BUNDLE_HOST, GAME_PATH, "bundles/pack/pack-v1.3-part2");
        byte[] chunk_2_data = File.ReadAllBytes(chunk_2);
        File.Delete(chunk_2);
        start_dlc();
        download("pack");
        Assert.Contains("failed pack DownloadError", m_events);
        // The partial file is named after the last finished chunk and holds both 400-byte chunks,
        // 800 bytes in all.
        Assert.Equal(800, new FileInfo(Path.Combine(DownloadManager.CacheDirectory, "pack-v1.3-part1")).Length);
        // 0.6666667 is two of three chunks. Counted by bytes it would be 800 over more than 1500,
        // which is under 0.54, so progress counts chunks.
        Assert.Equal(0.6666667f, DownloadManager.Instance.get_download_progress("pack"), 5);

        restart();
        m_events.Clear();
        // Restoring part2 while deleting part0 shows that the second run starts from the saved
        // chunks, since fetching chunk 0 again would fail.
        File.WriteAllBytes(chunk_2, chunk_2_data);
        File.Delete(Path.Combine(m_data_path, "web", BUNDLE_HOST, GAME_PATH, "bundles/pack/pack-v1.3-part0"));
        start_dlc();
        download("pack");
        Assert.Contains("downloaded pack", m_events);
        Assert.Equal(m_bundle, File.ReadAllBytes(Path.Combine(DownloadManager.CacheDirectory, "pack-v1.3")));

        bool cleared = false;
        DownloadManager.on_cache_cleared_event += () => cleared = true;
        // The test expects clear_cache to return false while the cleared event still fires.
        Assert.False(DownloadManager.Instance.clear_cache());
        Assert.True(cleared);
        Assert.False(DownloadManager.Instance.is_bundle_downloaded("pack"));
        // The manifest survives clearing; only bundle data is removed.
        Assert.Equal(new[] { "manifest.json" }, Directory.GetFiles(DownloadManager.CacheDirectory).Select(Path.GetFileName));
    }

    [Fact]
    public void wifi_only_download_stopped_on_mobile_data_can_be_asked_for_again()
    {
        start_dlc();
        DownloadManager.Instance.download_bundle("pack", wifi_only: true);
        // The variable is set after the request is made, so the switch to carrier data comes while
        // that wifi-only download is pending.
        Environment.SetEnvironmentVariable("UNITY_INTERNET_REACHABILITY", "ReachableViaCarrierDataNetwork");
        run_until(() => m_events.Contains("failed pack WifiUnavailable"));
        // Clearing the variable restores the default reachability, and the same request can be
        // made again after the WifiUnavailable failure.
        Environment.SetEnvironmentVariable("UNITY_INTERNET_REACHABILITY", null);
        DownloadManager.Instance.download_bundle("pack", wifi_only: true);
        run_until(() => m_events.Contains("downloaded pack"));
        Assert.Equal(m_bundle, File.ReadAllBytes(Path.Combine(DownloadManager.CacheDirectory, "pack-v1.3")));
    }

    [Fact]
    public void newer_version_in_the_manifest_replaces_the_cached_bundle()
    {
        start_dlc();
        download("pack");
        string bundles = Path.Combine(m_data_path, "web", BUNDLE_HOST, GAME_PATH, "bundles/pack/pack-v1.");
        // The copied parts keep the same bytes, so the chunk MD5s in the manifest still match for
        // version 1.4.
        for (int i = 0; i < 3; i++) File.Copy(bundles + "3-part" + i, bundles + "4-part" + i);
        string manifests = Path.Combine(m_data_path, "web", MANIFEST_HOST, GAME_PATH, "manifest-v");
        // The v3 manifest differs from v2 only in the minor version, with 3 becoming 4.
        File.WriteAllText(manifests + "3.json", File.ReadAllText(manifests + "2.json").Replace("\"minor_bundle_version\":3", "\"minor_bundle_version\":4"));

        restart();
        m_events.Clear();
        start_dlc();
        // After the restart the cache still holds pack-v1.3, which is older than the 1.4 now
        // listed.
        Assert.True(DownloadManager.Instance.has_new_version("pack"));
        download("pack");
        // The newer download replaces pack-v1.3 instead of sitting beside it.
        Assert.Equal(new[] { "manifest.json", "pack-v1.4" }, Directory.GetFiles(DownloadManager.CacheDirectory).Select(Path.GetFileName).OrderBy(n => n));
    }

    [Fact]
    public void versions_read_alike_under_a_comma_decimal_culture()
    {
        // fr-FR writes decimals with a comma, so a version parsed or printed through the current
        // culture would not read back as 1.3 after the restart.
        CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
        start_dlc();
        download("pack");
        restart();
        start_dlc();
        Assert.True(DownloadManager.Instance.is_bundle_downloaded("pack"));
    }
}
