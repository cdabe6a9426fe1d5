using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// Manages the downloading of asset bundles. Can download, load and unload bundles.
/// 
/// Usage:
/// 1. Wait for IsSystemReady to be true. You can use the DownloadManager.on_system_ready_event to know when the
///     system is ready. You can also use DownloadManager.on_system_init_failed_event to know if the system failed
///     to initialize (due to disk access issue). If this happens,  you should not use the DownloadManager.
/// 2. Call DownloadManager.get_available_bundle_ids() to get a list of all the bundle IDs that can be downloaded.
///     You don't have to do this (you can just call the other methods below using the bundle IDs from step 1),
///     but this is a good double check that the bundle ID is valid.
/// 3. Check DownloadManager.is_bundle_download_active() and DownloadManager.is_bundle_downloaded() to see if the
///     program needs to download the bundle data. Note that downloading the bundle file to disk does not load
///     the bundle into memory. You need to call DownloadManager.load_bundle() to do that.
/// 4. To start a download, call DownloadManager.download_bundle(). Use the DownloadManager.on_bundle_download_succeeded_event
///     and DownloadManager.on_bundle_download_failed_event to monitor the success/failure of the download.
/// 5. Once a bundle is downloaded, call DownloadManager.load_bundle() to get the bundle data loaded into memory.
///     Once all the assets a bundle contains are not needed, call DownloadManager.unload_bundle() to clean it up.
/// 6. To load an asset, use the DownloadManager.load_asset_async() and pass it a callback to tell you when the load
///     is complete and call DownloadManager.load_asset() for synchronous loading.
/// </summary>
public class DownloadManager : MonoBehaviour {
    #region Public Enums
    public enum ErrorStatus {
        None,
        UnknownError,
        SystemNotReady,
        NotEnoughDiskSpace,
        DownloadError,
        DiskWriteError,
        FilesizeMismatch,
        WifiUnavailable,
        UnavailableBundleId,
    }
    #endregion

    #region Private Static Consts
    private const string MANAGER_OBJECT_NAME = "DownloadManager";
    private const string MANIFEST_SAVE_FILENAME = "manifest.json";

    private const string BASE_PRODUCTION_URL = "https://dlc.example";
    private const string BASE_DEVELOPMENT_URL = "http://dlc-dev.example";
    private const string MANIFEST_PRODUCTION_URL = "https://dlc-manifest.example/dlc.php";
    private const string MANIFEST_DEVELOPMENT_URL = "https://dlc-manifest-dev.example/dlc.php";

    private const int DLC_SYSTEM_VERSION = 1;   // Hardcoded right now just b/c we don't expect there to be multiple DLC systems
    private const int MAX_CONCURRENT_DOWNLOADS = 3;
    private const int NUM_MANIFEST_RETRIES = 3;

    private const double MANIFEST_CHECK_INTERVAL_SECONDS = 5 * 60.0;

    private const string VERSION_PREFIX = "-v";
    private const string PARTIAL_PREFIX = "-part";

    //Analytics Key_Value Pairs for consistency
    private const string NAME_DATA_KEY = "Name";
    private const string VERSION_DATA_KEY = "Version";
    private const string ERROR_DATA_KEY = "Error";
    private const string PATH_DATA_KEY = "Path";
    private const string WIFI_ONLY_DATA_KEY = "WifiOnly";
    private const string AUTO_RESUME_DATA_KEY = "AutoResume";
    private const string ADDITIONAL_DATA_KEY = "AdditionalData";
    #endregion

    #region Private Static Variables
    // This is the singleton instance.
    private static DownloadManager s_instance = null;

    // Guards against initializing the DownloadManager more than once.
    private static bool s_has_init_been_called = false;
    #endregion

    #region Public Static Events
    public static event Action on_system_ready_event = null;
    public static event Action on_system_init_failed_event = null;
    public static event Action on_new_manifest_downloaded_event = null;
    public static event Action<string> on_bundle_download_succeeded_event = null;
    public static event Action<string, ErrorStatus> on_bundle_download_failed_event = null;
    public static event Action<string, AssetBundle> on_bundle_load_succeeded_event = null;
    public static event Action<string> on_bundle_load_failed_event = null;
    public static event Action on_cache_cleared_event = null;
    #endregion

    #region Public Properties
    public bool IsSystemReady { get; private set; }    // If this is false, assume that all calls will silently fail

    /// <summary>
    /// The base URL that files are downloaded from. File paths are appended to this String.
    /// </summary>
    public String BaseDownloadUrl {
        get { return Debug.isDebugBuild ? BASE_DEVELOPMENT_URL : BASE_PRODUCTION_URL; }
    }

    /// <summary>
    /// The URL that gets you the manifest info for all downloadable files.
    /// </summary>
    public String ManifestDownloadUrl {
        get { return Debug.isDebugBuild ? MANIFEST_DEVELOPMENT_URL : MANIFEST_PRODUCTION_URL; }
    }

    /// <summary>
    /// Full path to the cache directory on disk where AssetBundles are stored.
    /// </summary>
    public static String CacheDirectory {
        get { return Path.Combine(Application.persistentDataPath, "AssetBundles"); }
    }

    /// <summary>
    /// The app version used to pick the available bundle versions. Can only be changed in the Editor.
    /// </summary>
    public float AppVersion {
        // In the Editor the version comes from m_editor_app_version, and the setter is ignored on
        // every other platform.
        get { return Application.isEditor ? m_editor_app_version : AppInfo.Instance.Version; }
        set {
            if (Application.isEditor) {
                m_editor_app_version = value;
            }
        }
    }
    #endregion

    #region Private Static Properties
    /// <summary>
    /// Public interface for this singleton class.
    /// </summary>
    public static DownloadManager Instance {
        // This reuses an existing object named MANAGER_OBJECT_NAME and its component before
        // creating new ones, so a manager placed in a scene is picked up instead of duplicated.
        get {
            if (s_instance == null) {
                // Find or create a game object to attach the DownloadManager.
                GameObject download_manager_object = GameObject.Find(MANAGER_OBJECT_NAME);
                if (download_manager_object == null) {
                    download_manager_object = new GameObject(MANAGER_OBJECT_NAME);
                }

                // Find or create an instance of the DownloadManager script.
                s_instance = download_manager_object.GetComponent<DownloadManager>();
                if (s_instance == null) {
                    s_instance = download_manager_object.AddComponent<DownloadManager>();
                }

                // DontDestroyOnLoad keeps the manager, with its in-memory records and loaded
                // bundles, alive across scene loads.
                DontDestroyOnLoad(download_manager_object);
            }

            return s_instance;
        }
    }
    #endregion

    #region Private Properties
    private string Platform
    {
        // Every platform that is not iOS uses the "android" manifests and bundle paths.
        get { return Platforms.IsiOS ? "ios" : "android"; }
    }
    #endregion

    #region Private Variables
    private bool m_is_downloading_manifest;
    private bool m_ever_received_manifest_url;

    // Cache of the manifest we received from the server.
    private DownloadManifest m_download_manifest;

    // This stores a list of all the bundles that are downloaded in local storage. Partial or complete.
    private Dictionary<String, BundleMetadata> m_cached_asset_bundles = new Dictionary<string, BundleMetadata>();
    private Dictionary<String, BundleMetadata> m_partially_cached_asset_bundles = new Dictionary<string, BundleMetadata>(); // Data here should override above dict

    // Dictionaries of all the bundle IDs that we are tracking downloads for.
    private Dictionary<String, ChunkedDownloadRequest> m_active_download_requests = new Dictionary<string, ChunkedDownloadRequest>();
    private Dictionary<String, ChunkedDownloadRequest> m_download_request_queue = new Dictionary<string, ChunkedDownloadRequest>();

    // Keeps track of the bundles that are currently being asynchronously loaded.
    private HashSet<String> m_active_load_bundle_requests = new HashSet<string>();

    // Maps Bundle IDs to the actual bundle data that is loaded into memory.
    private Dictionary<String, AssetBundle> m_loaded_asset_bundles = new Dictionary<string, AssetBundle>();

    // The keys are the bundle IDs, and the values are available bundle infos for the currently running app version.
    private Dictionary<String, DownloadManifest.IndividualBundleInfo> m_available_bundle_infos = new Dictionary<string, DownloadManifest.IndividualBundleInfo>();

    // For periodically checking for a new manifest.
    private DateTime m_last_manifest_check_time = default(DateTime);

    // This is the app version for testing in the Editor only. Not used in production.
    private float m_editor_app_version = 1f;

    // Whether or not we need to prune some bundles on disk.
    private bool m_need_to_recheck_files_on_disk = false;

    //yield inst
    private static readonly YieldInstruction DOWNLOAD_QUEUE_POLL_YIELD = new WaitForSeconds(1.0f);

    #endregion

    #region Public Methods
    /// <summary>
    /// Initialize the download manager. This should be called as soon as the game is launched - before you call
    /// any other methods on the DownloadManager.
    /// </summary>
    public void initialize() {
        // The guard is static, so a second DownloadManager component cannot initialize the shared
        // state again.
        if (s_has_init_been_called) {
            return;
        }
        s_has_init_been_called = true;

        // Create the cache directory. This is likely to fail on iOS
        // when the app is launched from the Today widget, so let the caller know.
        DirectoryInfo di = create_or_get_cache_directory();
        // If the cache directory cannot be created, no manifest is fetched and IsSystemReady stays
        // false for the whole session.
        if (di == null) {
            if (on_system_init_failed_event != null) {
                on_system_init_failed_event();
            }
            return;
        }

        // Parse everything on disk on init.
        determine_and_prune_files_on_disk();

        // Load the manifests.
        load_cached_manifest();
        download_server_manifest();

        // Register for app state changes used to identify when new download manifests should be separately requested.
        SessionManager.OnApplicationResumeEvent += this.on_application_resume_listener;
        NetworkStateManager.OnConnectedEvent += this.on_network_connected_listener;

        // Start polling for new downloads.
        CoroutineManager.Instance.start_coroutine(this, "download_queue_poll_coroutine", download_queue_poll_coroutine());
    }

    private DirectoryInfo create_or_get_cache_directory() {
        DirectoryInfo di = null;
        try {
            di = Directory.CreateDirectory(CacheDirectory);
        }
        catch (Exception e) {
            Metrics.track_event(new MetricEventData("CreateCacheDirectoryFailed", "CyleBex", "DLC", new Dictionary<string, string> { { ERROR_DATA_KEY, e.Message } }), MetricsLevel.Normal);
            return null;
        }
        return di;
    }

    private void determine_and_prune_files_on_disk() {
        DirectoryInfo di = create_or_get_cache_directory();
        if (di == null) {
            return;
        }

        // Sort list for processing
        FileInfo[] fileinfos = di.GetFiles();

        Comparison<FileInfo> comparer = delegate (FileInfo x, FileInfo y) {
            return x.Name.CompareTo(y.Name);
        };
        // Sorting by name fixes the order files are compared in from run to run.
        Array.Sort(fileinfos, comparer);

        // Process all files
        m_partially_cached_asset_bundles.Clear();
        m_cached_asset_bundles.Clear();
        bool bundle_loaded_over_cached = false;

        foreach (FileInfo fi in fileinfos) {
            // This skips the saved manifest and any other .json file, so they are never parsed or
            // deleted as bundles.
            if (fi.Name.EndsWith(".json")) {
                continue;
            }

            BundleMetadata bundle_data = parse_bundle_filename(fi); 
            if (bundle_data == null) {
                continue;
            }

            bool loaded_file_stomped = process_file_against_all_cached_files(bundle_data);
            if (loaded_file_stomped) {
                bundle_loaded_over_cached = true;
            }
        }

        // This only triggers when we download new cache manifest and it's version is higher than what is loaded.
        // Reloading the bundle might be a good idea then, but this is fairly rare case so in all probability user won't notice.
        // But still this flag makes assets to be reloaded whenever they are requested and older version is evicted.
        m_need_to_recheck_files_on_disk = bundle_loaded_over_cached;

        // Lastly we sort out partially loaded assets that have bigger complete counterparts.
        process_cached_complete_files_against_cached_partial_files();
    }

    /// <summary>
    /// Parses names of the form "&lt;id&gt;-v&lt;version&gt;" or
    /// "&lt;id&gt;-v&lt;version&gt;-part&lt;chunk&gt;". For "foo-v1.5-part3" this gives id "foo",
    /// version "1.5" and chunk 3. A name without "-part" gives chunk -1, which means a complete
    /// file. Any name that does not parse returns null and is skipped by the scan.
    /// </summary>
    private BundleMetadata parse_bundle_filename(FileInfo fi) {
        // Determine bundle ID and Version string
        int version_split_start_index = fi.Name.LastIndexOf(VERSION_PREFIX, StringComparison.OrdinalIgnoreCase);
        if (version_split_start_index < 0) {
            return null;
        }

        String bundle_id = fi.Name.Substring(0, version_split_start_index);
        String str = fi.Name.Substring(version_split_start_index).Replace(VERSION_PREFIX, null);

        // Determine Version Number and possible Chunk Number
        String verstr = str;
        String chunkstr = String.Empty;
        int chunk_split_index = -1;

        int partial_split_start_index = str.IndexOf(PARTIAL_PREFIX, StringComparison.OrdinalIgnoreCase);
        if (partial_split_start_index >= 0) {
            verstr = str.Substring(0, partial_split_start_index);
            chunkstr = str.Substring(partial_split_start_index).Replace(PARTIAL_PREFIX, null);
            if (!int.TryParse(chunkstr, out chunk_split_index)) {
                return null;
            }
        }

        float version_float;
        // The invariant culture makes "1.5" parse the same way on devices whose locale uses a
        // comma as the decimal separator.
        if (!float.TryParse(verstr, NumberStyles.Float, CultureInfo.InvariantCulture, out version_float)) {
            return null;
        }

        return new BundleMetadata() {
            BundleID = bundle_id,
            VersionString = verstr,
            VersionFloat = version_float,
            CurrentChunk = chunk_split_index,
            FileInfo = fi,
        };
    }

    // Compare a file against all knowledge that is available.
    // Delete files that are not in our list and overwrite files that should be kept.
    private bool process_file_against_all_cached_files(BundleMetadata bundle_data) {
        // For one bundle ID, at most one partial file and one complete file survive the scan.
        // Every losing file is deleted.
        bool is_partially_cached_file = (bundle_data.CurrentChunk >= 0);
        bool did_stomp_loaded_over_cached_bundle = false;
        Dictionary<String, BundleMetadata> dic = is_partially_cached_file ? m_partially_cached_asset_bundles : m_cached_asset_bundles;

        // Check and evict older files, as well as files were chunks are backwards. New downloads stomp those
        BundleMetadata loaded_bundle_data = null;
        if (dic.TryGetValue(bundle_data.BundleID, out loaded_bundle_data)) {    // Carefull of version compare, keep that higher than newly downloaded files
            bool should_stomp = false;
            // A partial wins with a higher version, or with the same version and a later chunk,
            // because a later chunk contains all earlier ones.
            if (is_partially_cached_file) {
                if (bundle_data.VersionFloat > loaded_bundle_data.VersionFloat) {
                    should_stomp = true;
                } else if (bundle_data.VersionFloat == loaded_bundle_data.VersionFloat && bundle_data.CurrentChunk > loaded_bundle_data.CurrentChunk) {
                    should_stomp = true;
                }
            } else {
                // A complete file replaces an existing record only with a strictly higher version.
                // On a tie the file found later is deleted.
                should_stomp = (bundle_data.VersionFloat > loaded_bundle_data.VersionFloat);
            }
            
            if (should_stomp) {                
                // When a newer complete file turns up for a bundle loaded in memory, neither file
                // is deleted and the existing record is kept. Returning true makes the caller set
                // m_need_to_recheck_files_on_disk, so unload_bundle rescans.
                if (!is_partially_cached_file && m_loaded_asset_bundles.ContainsKey(bundle_data.BundleID)) {
                    return true;    // No point in processing more, even if this is a partial we still want to return true
                }
                delete_file(loaded_bundle_data.FileInfo);
                dic[bundle_data.BundleID] = bundle_data;
            } else {
                delete_file(bundle_data.FileInfo);
            }
        } else {
            dic[bundle_data.BundleID] = bundle_data;
        }            
        return did_stomp_loaded_over_cached_bundle;
    }

    // Compare cached complete files against cached partial files and remove partials that shouldnt be there
    private void process_cached_complete_files_against_cached_partial_files() {
        foreach (KeyValuePair<String, BundleMetadata> kvp in m_cached_asset_bundles) {
            String bundleID = kvp.Key;
            BundleMetadata bm = kvp.Value;

            BundleMetadata partial_loaded_bundle_data = null;
            if (!m_partially_cached_asset_bundles.TryGetValue(bundleID, out partial_loaded_bundle_data)) {
                continue;
            }
            // A complete file of the same or a higher version makes the partial redundant. A
            // partial with a higher version is kept as an update in progress.
            if (bm.VersionFloat >= partial_loaded_bundle_data.VersionFloat) {
                delete_file(partial_loaded_bundle_data.FileInfo);
                m_partially_cached_asset_bundles.Remove(bundleID);
            }
        }
    }

    // Handling changes to the app's state
    private void on_application_resume_listener(bool should_start_new_session) {
        try_download_server_manifest();
    }

    // Hampering calls to manifest server
    private void on_network_connected_listener(bool is_connected) {
        if (is_connected) {
            try_download_server_manifest();
        }
    }

    private void load_cached_manifest() {
        // Load both default and cached manifest and process them accordingliy after
        string cached_manif_json = null;
        try {
            // A missing file right after install is expected. Any read failure leaves
            // cached_manif_json null and the default manifest is used.
            cached_manif_json = File.ReadAllText(Path.Combine(CacheDirectory, MANIFEST_SAVE_FILENAME));
        } catch (Exception) {
            // Not really an error, we dont expect to have one right after install really...
        }

        TextAsset defManifestText = Resources.Load(String.Format("DLC/default-manifest-{0}", Platform)) as TextAsset;
        string def_manif_json = defManifestText.text;

        DownloadManifest default_manifest = DownloadManifest.parse_manifest(def_manif_json);        
        m_download_manifest = default_manifest;
        bool def_manifest_needs_saving = true;  // this is case where we have to update cached manifest to default manifest
        if (!string.IsNullOrEmpty(cached_manif_json)) {
            DownloadManifest cached_manifest = DownloadManifest.parse_manifest(cached_manif_json);
            // The cached manifest replaces the one shipped in Resources only if it parses and its
            // manifest_file_version is at least as high. Otherwise the default manifest is written
            // to disk so the saved copy matches what is in use.
            if (cached_manifest != null && cached_manifest.ManifestBaseInfo.manifest_file_version >= default_manifest.ManifestBaseInfo.manifest_file_version) {
                m_download_manifest = cached_manifest;
                def_manifest_needs_saving = false;
            }
        }
        if (def_manifest_needs_saving) {
            try {
                File.WriteAllText(Path.Combine(CacheDirectory, MANIFEST_SAVE_FILENAME), def_manif_json);
            } catch (Exception) {
                // Really hope to avoid doing this
            }
        }
    }

    private void try_download_server_manifest() {
        // Until a URL has been received, every resume or reconnect retries. After that, fetches
        // are throttled to one per MANIFEST_CHECK_INTERVAL_SECONDS.
        if (!m_ever_received_manifest_url || DateTime.UtcNow > m_last_manifest_check_time.AddSeconds(MANIFEST_CHECK_INTERVAL_SECONDS)) {
            download_server_manifest();
        }
    }

    // Doesn't actually download the manifest, just gets the url for it
    private void download_server_manifest() {
        // Only one manifest fetch runs at a time. Every completion path must reach
        // handle_get_manifest_finished, which is the only place that clears this flag. Otherwise
        // no later fetch would ever start.
        if (m_is_downloading_manifest) {
            return;
        }
        m_is_downloading_manifest = true;

        string dlc_params_url = String.Format("{0}?key=v{1}/{2}/{3}", ManifestDownloadUrl, DLC_SYSTEM_VERSION, AppIDs.InternalGameID, Platform);
        DownloadRequest dlc_params_request = new DownloadRequest(dlc_params_url, NUM_MANIFEST_RETRIES);
        dlc_params_request.on_succeeded_event += on_get_manifest_url_succeeded_listener;
        dlc_params_request.on_failed_event += on_get_manifest_url_failed_listener;
        dlc_params_request.send();
    }

    private void on_get_manifest_url_succeeded_listener(DownloadRequest request) {
        request.on_succeeded_event -= on_get_manifest_url_succeeded_listener;
        request.on_failed_event -= on_get_manifest_url_failed_listener;

        String url = request.Text;

        // Make sure we actually get back a valid URL that we can download. If not, just return.
        if (String.IsNullOrEmpty(url)) {
            handle_get_manifest_finished(false);
            return;
        }

        // Determine the version number of the manifest. This is encoded into the url to prevent the servers caching the manifest.
        int version_split_start_index = url.LastIndexOf(VERSION_PREFIX, StringComparison.OrdinalIgnoreCase);
        if (version_split_start_index < 0) {
            handle_get_manifest_finished(false);
            return;
        }

        // The version is whatever follows the last "-v", with ".json" removed. A URL ending in
        // "-v12.json" gives 12. A missing or non-integer version ends the fetch without a new
        // manifest.
        String versionstr = url.Substring(version_split_start_index).Replace(VERSION_PREFIX, null).Replace(".json", null);
        int manifest_file_version = 0;
        if (!int.TryParse(versionstr, out manifest_file_version)) {
            handle_get_manifest_finished(false);
            return;
        }

        m_ever_received_manifest_url = true;
        // The check time is recorded only after a usable URL arrives. A failed lookup therefore
        // does not start the five-minute wait, and the next resume or reconnect tries again.
        m_last_manifest_check_time = DateTime.UtcNow;

        // Only go get the current manifest if it's fresher than what we have internally
        if (manifest_file_version > m_download_manifest.ManifestBaseInfo.manifest_file_version || Debug.isDebugBuild) {
            // Construct the request object
            DownloadRequest download_request = new DownloadRequest(url, NUM_MANIFEST_RETRIES);
            download_request.on_succeeded_event += on_download_manifest_succeeded_listener;
            download_request.on_failed_event += on_download_manifest_failed_listener;
            download_request.send();
        } else {
            handle_get_manifest_finished(false);
        }
    }

    private void on_get_manifest_url_failed_listener(DownloadRequest request) {
        request.on_succeeded_event -= on_get_manifest_url_succeeded_listener;
        request.on_failed_event -= on_get_manifest_url_failed_listener;
        Dictionary<string, string> additonal_data = new Dictionary<string, string>
        {
            { "Uri", request.Uri },
            { "ResponseCode", request.ResponseCode.ToString() },
            { ERROR_DATA_KEY, request.ErrorMessage }
        };
        Metrics.track_event(new MetricEventData("GetManifestUrlFailed", "CyleBex", "DLC", new Dictionary<string, string> { { ADDITIONAL_DATA_KEY, additonal_data.to_json() } }), MetricsLevel.Normal);
        handle_get_manifest_finished(false);
    }

    private void on_download_manifest_succeeded_listener(DownloadRequest request) {
        request.on_succeeded_event -= on_download_manifest_succeeded_listener;
        request.on_failed_event -= on_download_manifest_failed_listener;

        // Parse the resulting json
        String json_text = request.Text;
        DownloadManifest download_manifest = DownloadManifest.parse_manifest(json_text);
        if (download_manifest == null) {
            handle_get_manifest_finished(false);
            return;
        }

        // Save the manifest and also cache it locally in memory for immediate use.
        try {
            // The raw text is written to disk before the in-memory manifest is swapped. If the
            // write throws, the old manifest stays in use and disk and memory still agree.
            File.WriteAllText(Path.Combine(CacheDirectory, MANIFEST_SAVE_FILENAME), request.Text);
            m_download_manifest = download_manifest;
            handle_get_manifest_finished(true);
        } catch (Exception) {
            handle_get_manifest_finished(false);
        }
    }

    private void on_download_manifest_failed_listener(DownloadRequest request) {
        request.on_succeeded_event -= on_download_manifest_succeeded_listener;
        request.on_failed_event -= on_download_manifest_failed_listener;
        Dictionary<string, string> additonal_data = new Dictionary<string, string> {
            { "Uri", request.Uri },
            { "ResponseCode", request.ResponseCode.ToString() },
            { ERROR_DATA_KEY, request.ErrorMessage }
        };
        Metrics.track_event(new MetricEventData("GetManifestFileFailed", "CyleBex", "DLC", new Dictionary<string, string> { { ADDITIONAL_DATA_KEY, additonal_data.to_json() } }), MetricsLevel.Normal);
        handle_get_manifest_finished(false);
    }

    private void handle_get_manifest_finished(bool did_download_new_manifest) {
        // Availability must be recomputed before pruning, because pruning deletes cached files
        // whose bundle IDs are missing from m_available_bundle_infos.
        determine_available_bundles_for_download();
        prune_bundles_using_manifest_info();
        m_is_downloading_manifest = false;
        // The system becomes ready after the first manifest attempt, whether it succeeded or
        // failed. A cached or default manifest is already in memory by then.
        if (!IsSystemReady) {
            IsSystemReady = true;
            if (on_system_ready_event != null) {
                on_system_ready_event();
            }
        }
        if (did_download_new_manifest && on_new_manifest_downloaded_event != null) {
            on_new_manifest_downloaded_event();
        }
    }

    private void determine_available_bundles_for_download() {
        m_available_bundle_infos.Clear();
        // For each bundle, the first major-version entry met in enumeration order whose
        // min_app_version is at most AppVersion is used. Entries with an unparsable
        // min_app_version are skipped. A bundle with no qualifying entry is left out, and its
        // cached files become candidates for pruning.
        foreach (DownloadManifest.BundleInfo bundle_info in m_download_manifest.BundleInfoList) {
            foreach (KeyValuePair<int, DownloadManifest.IndividualBundleInfo> kvp in bundle_info.major_bundle_versions) {
                float min_app_version;
                if (!Single.TryParse(kvp.Value.min_app_version, NumberStyles.Float, CultureInfo.InvariantCulture, out min_app_version)) {
                    continue;
                }
                if (min_app_version <= AppVersion) {
                    m_available_bundle_infos[bundle_info.bundle_id] = kvp.Value;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Checks cached files against m_available_bundle_infos, so it must run after
    /// determine_available_bundles_for_download.
    /// </summary>
    private void prune_bundles_using_manifest_info() {
        // We cant prune loaded bundles because garbage collection might not be done properly then
        List<string> ids_to_remove = new List<string>();
        List<string> ids_to_remove_partial = new List<string>();
               
        // Process cached complete bundles
        foreach (KeyValuePair<String, BundleMetadata> kvp in m_cached_asset_bundles) {
            String bid = kvp.Key;
            BundleMetadata bm = kvp.Value;

            DownloadManifest.IndividualBundleInfo ibi;
            if (!m_available_bundle_infos.TryGetValue(bid, out ibi)) {  // Apparently we cached something waaay too new
                // A loaded bundle's file is not deleted. The flag defers its removal to the rescan
                // in unload_bundle.
                if (m_loaded_asset_bundles.ContainsKey(bid)) {
                    m_need_to_recheck_files_on_disk = true;
                    continue;
                }
                delete_file(bm.FileInfo);
                ids_to_remove.Add(bid);
                continue;
            }

            if (ibi.VersionFloat >= bm.VersionFloat) {
                continue;
            }
        }

        // Process partial files that we should remove
        foreach (KeyValuePair<String, BundleMetadata> kvp in m_partially_cached_asset_bundles) {
            String bid = kvp.Key;
            BundleMetadata bm = kvp.Value;

            DownloadManifest.IndividualBundleInfo ibi;
            // A partial is removed when its bundle is no longer offered or the manifest now lists
            // a higher version, because those chunks can never finish a current download.
            if (!m_available_bundle_infos.TryGetValue(bid, out ibi)) {  // Nobody want those bundles anymore
                delete_file(bm.FileInfo);
                ids_to_remove_partial.Add(bid);
                continue;
            }

            if (ibi.VersionFloat > bm.VersionFloat) {    // Version has changed, discard lower version bundle
                delete_file(bm.FileInfo);
                ids_to_remove_partial.Add(bid);
                continue;
            }

            if (ibi.VersionFloat < bm.VersionFloat) {    // How did we even get there...
                continue;
            } else {    // Verify partials here            
                bool cached_too_far = false;
                long required_size_in_bytes = 0;
                // A partial ending at chunk n must have entries 0 to n in the manifest's chunk
                // list. An index outside that list means the file holds more chunks than the
                // bundle has.
                for (int i = 0; i <= bm.CurrentChunk; ++i) {   // Verify where our chunks end
                    if (ibi.chunk_info.is_index_valid(i)) {
                        required_size_in_bytes += ibi.chunk_info[i].size_in_bytes;
                    } else {
                        cached_too_far = true;
                        break;
                    }
                }

                // Since we have chunk arrangement ok, we can make sure that filezie matches
                if (cached_too_far) {
                    delete_file(bm.FileInfo);
                    ids_to_remove_partial.Add(bid);
                    continue;
                }

                // The file length must equal the sum of the listed chunk sizes up to its last
                // chunk. With chunk sizes 100, 100 and 50, a "-part1" file must be exactly 200
                // bytes.
                if (bm.FileInfo.Length != required_size_in_bytes) {
                    delete_file(bm.FileInfo);
                    ids_to_remove_partial.Add(bid);
                    continue;
                }
            }
        }

        // Removing record afterwards to prevent collection member errors above
        // Also need to delete memory records cause the filenames will change
        foreach (string id in ids_to_remove) {
            m_cached_asset_bundles.Remove(id);
        }
        foreach (string id in ids_to_remove_partial) {
            m_partially_cached_asset_bundles.Remove(id);
        }
    }

    /// <summary>
    /// Get the progress of a currently-downloading bundle. This is a number from 0.0 to 1.0. If the bundle isn't
    /// being downloaded, then this returns 0.0 or 1.0 depending on whether the bundle is already downloaded or not.
    /// </summary>
    public float get_download_progress(String bundle_id)
    {
        if (bundle_id == null) {
            return 0.0f;
        }

        if (m_cached_asset_bundles.ContainsKey(bundle_id)) {
            return 1f;
        }

        ChunkedDownloadRequest cdr;
        if (!(m_active_download_requests.TryGetValue(bundle_id, out cdr) || m_download_request_queue.TryGetValue(bundle_id, out cdr))) {
            BundleMetadata bundle_data;
            if (!m_partially_cached_asset_bundles.TryGetValue(bundle_id, out bundle_data)) { // No active or queueued cdr, and no cached partial file, so assume no progress
                return 0.0f;
            }

            DownloadManifest.IndividualBundleInfo ibi;
            if (!m_available_bundle_infos.TryGetValue(bundle_id, out ibi)) { // Doubt we will ever get here as cleanup routines will handle it
                return 0.0f;
            }

            int num_chunks = ibi.chunk_info.Count;
            // A partial file with chunks 0 to CurrentChunk gives (CurrentChunk + 1) / chunk count.
            // For "-part1" of a four-chunk bundle this is 0.5.
            return (float)(bundle_data.CurrentChunk + 1) / (float)num_chunks;
        }
        // An active or queued request reports its own TotalProgress, which stays 0 until its first
        // progress update.
        return cdr.TotalProgress;
    }

    /// <summary>
    /// Check to see if there is a new version of an already-cached bundle available to download.
    /// This isn't necessary to call, but it could be useful in case you want to show a UI prompt
    /// for asking the user if they want to update the bundle. If the bundle has never been downloaded
    /// before this method returns true; if the new version has too high of a min app version it returns false.
    /// </summary>
    public bool has_new_version(String bundle_id) {
        DownloadManifest.IndividualBundleInfo ibi;
        if (!m_available_bundle_infos.TryGetValue(bundle_id, out ibi)) {
            return false;
        }

        BundleMetadata loaded_bundle_version;
        if (!m_cached_asset_bundles.TryGetValue(bundle_id, out loaded_bundle_version)) {
            return true;
        }

        if (ibi.VersionFloat > loaded_bundle_version.VersionFloat) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Download a bundle with a particular bundle ID.
    /// </summary>
    public void download_bundle(String bundle_id, bool wifi_only = false, bool auto_resume = false, bool auto_load = false, int num_retries = 0) {
        if (!IsSystemReady) {
            invoke_bundle_download_failed_event(bundle_id, ErrorStatus.SystemNotReady);
            return;
        }

        if (bundle_id == null) {
            invoke_bundle_download_failed_event(bundle_id, ErrorStatus.UnavailableBundleId);
            return;
        }

        // An up-to-date cached bundle reports success at once and starts no request. auto_load is
        // still honoured.
        if (m_cached_asset_bundles.ContainsKey(bundle_id) && !has_new_version(bundle_id)) {
            // Just call the event instead of firing off a new request (which will probably fail since it already exists)
            if (on_bundle_download_succeeded_event != null) {
                on_bundle_download_succeeded_event(bundle_id);
            }
            if (auto_load) {
                load_bundle_async(bundle_id);
            }
            return;
        }

        ChunkedDownloadRequest cdr = null;
        if (!m_active_download_requests.TryGetValue(bundle_id, out cdr)) {
            m_download_request_queue.TryGetValue(bundle_id, out cdr);
        }
        // A repeated call for a bundle already active or queued only updates WifiOnly and
        // AutoResume. Its auto_load and num_retries are ignored.
        if (cdr != null) { // Either of active or queued requests
            if (cdr.WifiOnly != wifi_only) {
                cdr.WifiOnly = wifi_only;
            }
            if (cdr.AutoResume != auto_resume) {
                cdr.AutoResume = auto_resume;
            }
            return;
        }

        // We have to have some knowledge on size, derived from bundle, otherwise all chunking stuff turns into crap really quickly
        DownloadManifest.IndividualBundleInfo ibi;
        if (!m_available_bundle_infos.TryGetValue(bundle_id, out ibi)) {
            invoke_bundle_download_failed_event(bundle_id, ErrorStatus.UnavailableBundleId);
            return;
        }

        // The space check uses the full bundle size, even when resuming from a partial file.
        if (!DeviceUtilities.is_enough_space_available(CacheDirectory, ibi.size_in_bytes)) {
            invoke_bundle_download_failed_event(bundle_id, ErrorStatus.NotEnoughDiskSpace);
            return;
        }
        
        // Grab chunk hashes for later use
        List<string> chunk_hashes = ibi.chunk_info.Select(x => x.md5).ToList();

        int starting_chunk = 0;
        BundleMetadata bundle_data;
        if (m_partially_cached_asset_bundles.TryGetValue(bundle_id, out bundle_data)) {
            bool do_nuke_partials = false;
            // Resuming starts right after the last chunk in the partial file. The partial is
            // discarded, and the download restarts at chunk 0, if that index is past the chunk
            // list or the partial belongs to another version string.
            starting_chunk = 1 + bundle_data.CurrentChunk;    // Arrives from the file name
            
            if (!ibi.chunk_info.is_index_valid(starting_chunk)) {   // Something wrong with file? New version of bundle on server maybe
                do_nuke_partials = true;
            } else if (bundle_data.VersionString != ibi.VersionString) { // Wait, those chunks belong to other version, so we have to redownload
                do_nuke_partials = true;
            }

            if (do_nuke_partials) {
                delete_file(bundle_data.FileInfo);
                m_partially_cached_asset_bundles.Remove(bundle_id);
                starting_chunk = 0;
            }
        }

        ChunkedDownloadRequest new_cdr = new ChunkedDownloadRequest();
        new_cdr.BundleID = bundle_id;
        new_cdr.VersionString = ibi.VersionString;
        new_cdr.VersionFloat = ibi.VersionFloat;
        new_cdr.NumRetriesPerChunk = num_retries;
        new_cdr.TotalChunks = chunk_hashes.Count;
        new_cdr.CurrentChunk = starting_chunk;
        new_cdr.ChunkHashes = chunk_hashes;
        new_cdr.TotalSizeInBytes = ibi.size_in_bytes;
        new_cdr.WifiOnly = wifi_only;
        new_cdr.AutoResume = auto_resume;
        new_cdr.AutoLoad = auto_load;

        // A new request always goes through the queue. The refresh call may start it at once if a
        // slot and a suitable network are free.
        m_download_request_queue[bundle_id] = new_cdr;
        refresh_download_queue();

        Metrics.track_event(new MetricEventData("DownloadRequested", "CyleBex", "DLC", new Dictionary<string, string> { { NAME_DATA_KEY, new_cdr.BundleID }, { VERSION_DATA_KEY, ibi.VersionString }, { WIFI_ONLY_DATA_KEY, new_cdr.WifiOnly.ToString() }, { AUTO_RESUME_DATA_KEY, new_cdr.AutoResume.ToString() } }), MetricsLevel.Normal);
    }

    private void on_chunk_succeeded_listener(ChunkedDownloadRequest cdr) {
        // File prep stage
        int prev_chunk_num = cdr.CurrentChunk - 1;

        // Partial files are named after the last chunk they hold. Chunk n is appended to the
        // "-part(n-1)" file, which is then renamed to "-part(n)". For bundle "foo" at version "2",
        // after chunk 2 the single file foo-v2-part2 holds chunks 0 to 2.
        string prev_chunk_filename = cdr.BundleID + VERSION_PREFIX + cdr.VersionString + PARTIAL_PREFIX + prev_chunk_num;
        string prev_chunk_full_name = Path.Combine(CacheDirectory, prev_chunk_filename);

        string filename = cdr.BundleID + VERSION_PREFIX + cdr.VersionString + PARTIAL_PREFIX + cdr.CurrentChunk;
        string full_name = Path.Combine(CacheDirectory, filename);

        // For any chunk after the first, the earlier chunks must already be on disk. The new chunk
        // is appended to that file, so a missing file means the data before it is gone.
        if (cdr.CurrentChunk > 0 && !File.Exists(prev_chunk_full_name)) {
            handle_disk_write_error(cdr, "Previous chunk is missing!", prev_chunk_full_name);
            return;
        }
        
        string write_to = full_name;
        // For chunk 0 there is normally no previous file, so the data goes straight into the
        // "-part0" file.
        if (File.Exists(prev_chunk_full_name)) {
            write_to = prev_chunk_full_name;
        }

        // Save the result of the spec-chunk to the appropriate tempfile
        try {
            using (var fs = new FileStream(write_to, FileMode.Append, FileAccess.Write)) {
                fs.Write(cdr.Request.Data, 0, cdr.Request.Data.Length);
            }
        }
        catch (Exception e) {
            handle_disk_write_error(cdr, e.Message, write_to);
            return;
        }

        if (cdr.CurrentChunk > 0) {
            try {
                // The rename keeps the file name equal to the last chunk it contains.
                // parse_bundle_filename and the resume logic in download_bundle both depend on
                // that.
                File.Move(prev_chunk_full_name, full_name);
            }
            catch (Exception e) {
                handle_disk_write_error(cdr, e.Message, full_name);
                return;
            }
        }

        // Update bundle data
        BundleMetadata bundle_data;
        // If it's stored - modify it and store it again.
        if (m_partially_cached_asset_bundles.TryGetValue(cdr.BundleID, out bundle_data)) {
            bundle_data.CurrentChunk = cdr.CurrentChunk;
            bundle_data.FileInfo = new FileInfo(full_name);
        }
        else {
            bundle_data = new BundleMetadata();
            bundle_data.BundleID = cdr.BundleID;
            bundle_data.VersionString = cdr.VersionString;
            bundle_data.VersionFloat = cdr.VersionFloat;
            bundle_data.CurrentChunk = cdr.CurrentChunk;
            bundle_data.FileInfo = new FileInfo(full_name);
            m_partially_cached_asset_bundles[cdr.BundleID] = bundle_data;
        }

        // If there's another chunk that needs to be downloaded, check for a bunch of conditions before going on to it.
        if (cdr.CurrentChunk < cdr.TotalChunks - 1) {
            cdr.CurrentChunk++;

            // Check to see if the client shouldn't continue due to connectivity requirements.
            DeviceUtilities.NetworkType network_type = DeviceUtilities.get_current_network_type();
            // Wifi-only requests are checked between chunks, not while a chunk is in flight. The
            // chunk that just finished is already saved, so a paused download resumes from the
            // next chunk.
            if (network_type != DeviceUtilities.NetworkType.NonMobile && cdr.WifiOnly) {

                // The user's current connectivity means that we shouldn't continue downloading right now.
                // Stop it and stop listening to its events so it doesn't also get added to the queue through failure pathways,
                // then put it back on the queue or report the failure.
                m_active_download_requests.Remove(cdr.BundleID);
                // Unsubscribing here is required because refresh_download_queue subscribes again
                // when it moves the request back to active. Without this, each resume would add
                // another handler and each chunk would be written more than once.
                cdr.on_chunk_succeeded_event -= on_chunk_succeeded_listener;
                cdr.on_chunk_failed_event -= on_chunk_failed_listener;
                // With AutoResume the request keeps its CurrentChunk and waits in the queue for a
                // non-mobile network. Without AutoResume it is dropped and WifiUnavailable is
                // reported.
                if (cdr.AutoResume) {
                    m_download_request_queue[cdr.BundleID] = cdr;
                }
                else {
                    invoke_bundle_download_failed_event(cdr.BundleID, ErrorStatus.WifiUnavailable, cdr);
                }

                return;
            }

            // Download next chunk
            cdr.download_current_chunk();
        }
        else {
            // We don't need this file marked as partially cached anymore
            m_partially_cached_asset_bundles.Remove(cdr.BundleID);

            // Remove record of two stragglers
            m_active_download_requests.Remove(cdr.BundleID);

            // Stop listening for events so that we don't run this chunk over and over to disk.
            cdr.on_chunk_succeeded_event -= on_chunk_succeeded_listener;
            cdr.on_chunk_failed_event -= on_chunk_failed_listener;

            // Save to disk, move the file to a non-tempfile name. Make note of its existence in-memory since we have this info readily.
            String cache_filename = cdr.BundleID + VERSION_PREFIX + cdr.VersionString;
            String new_filename = Path.Combine(CacheDirectory, cache_filename);
            try {
                // Renaming to the name without "-part" marks the file as complete. On the next
                // disk scan parse_bundle_filename reads it with CurrentChunk -1.
                File.Move(full_name, new_filename);
            }
            catch (Exception e) {
                handle_disk_write_error(cdr, e.Message, new_filename);
                return;
            }

            bundle_data.CurrentChunk = -1; //-1 is really 'In Final Piece', and not a chunk at all
            bundle_data.FileInfo = new FileInfo(new_filename);
            
            // The assembled file must match the manifest's total size exactly. A mismatch deletes
            // it and reports FilesizeMismatch, so the bundle counts as neither complete nor
            // partial.
            if (bundle_data.FileInfo.Length != cdr.TotalSizeInBytes) {
                delete_file(bundle_data.FileInfo);
                invoke_bundle_download_failed_event(cdr.BundleID, ErrorStatus.FilesizeMismatch, cdr);
                return;
            }

            // While the bundle is loaded, the new file stays on disk with no record in
            // m_cached_asset_bundles, and the loaded bundle keeps its record. The flag makes
            // unload_bundle rescan the directory, and that rescan picks up the higher version.
            if (m_loaded_asset_bundles.ContainsKey(cdr.BundleID)) {
                // Deferring record dump into m_cached_asset_bundles because some process externally is currently using loaded bundle of this ID
                // Process will continue to function as long as nobody reloads the bundle
                // Consequent call to DowanloadManager.unload_bundle should prune it accordingly
                m_need_to_recheck_files_on_disk = true;
            }
            else {
                BundleMetadata replaced_bundle_data;
                // Only reached when nothing is loaded, so the older version's file can be removed
                // at once.
                if (m_cached_asset_bundles.TryGetValue(cdr.BundleID, out replaced_bundle_data)) {    // An older version this one replaces
                    delete_file(replaced_bundle_data.FileInfo);
                }
                m_cached_asset_bundles[cdr.BundleID] = bundle_data;
            }

            if (on_bundle_download_succeeded_event != null) {
                on_bundle_download_succeeded_event(cdr.BundleID);
            }

            Metrics.track_event(new MetricEventData("DownloadSucceeded", "CyleBex", "DLC", new Dictionary<string, string> { { NAME_DATA_KEY, cdr.BundleID }, { VERSION_DATA_KEY, bundle_data.VersionString }, { WIFI_ONLY_DATA_KEY, cdr.WifiOnly.ToString() }, { AUTO_RESUME_DATA_KEY, cdr.AutoResume.ToString() } }), MetricsLevel.Normal);

            if (cdr.AutoLoad) {
                if (!m_loaded_asset_bundles.ContainsKey(cdr.BundleID)) {
                    load_bundle_async(cdr.BundleID);
                }
            }
        }
    }

    private void on_chunk_failed_listener(ChunkedDownloadRequest cdr) {
        // Handlers are removed before requeueing because refresh_download_queue adds them again
        // when the request restarts.
        cdr.on_chunk_succeeded_event -= on_chunk_succeeded_listener;
        cdr.on_chunk_failed_event -= on_chunk_failed_listener;
        m_active_download_requests.Remove(cdr.BundleID);

        // Requeue request to keep trying?
        if (cdr.AutoResume && cdr.NumHashFailuresOnCurrentChunk < (cdr.NumRetriesPerChunk + 1)) {
            m_download_request_queue[cdr.BundleID] = cdr;
        } else {
            invoke_bundle_download_failed_event(cdr.BundleID, ErrorStatus.DownloadError, cdr);
        }
    }

    private void handle_disk_write_error(ChunkedDownloadRequest cdr, String error_message, String path) {
        m_active_download_requests.Remove(cdr.BundleID);
        invoke_bundle_download_failed_event(cdr.BundleID, ErrorStatus.DiskWriteError, cdr);
        Dictionary<string, string> additonal_data = new Dictionary<string, string> { { PATH_DATA_KEY, path } };
        Metrics.track_event(new MetricEventData("DiskWriteError", "CyleBex", "DLC", new Dictionary<string, string> { { NAME_DATA_KEY, cdr.BundleID }, { VERSION_DATA_KEY, cdr.VersionString }, { WIFI_ONLY_DATA_KEY, cdr.WifiOnly.ToString() }, { AUTO_RESUME_DATA_KEY, cdr.AutoResume.ToString() }, { ERROR_DATA_KEY, error_message }, { ADDITIONAL_DATA_KEY, additonal_data.to_json() } }), MetricsLevel.Normal);
    }

    private void invoke_bundle_download_failed_event(String bundle_id, ErrorStatus error_status, ChunkedDownloadRequest cdr = null) {
        if (on_bundle_download_failed_event != null) {
            on_bundle_download_failed_event(bundle_id, error_status);
        }
        Metrics.track_event(new MetricEventData("DownloadFailed", "CyleBex", "DLC", new Dictionary<string, string> { { NAME_DATA_KEY, bundle_id }, { VERSION_DATA_KEY, cdr != null ? cdr.VersionString : string.Empty }, { WIFI_ONLY_DATA_KEY, cdr != null ? cdr.WifiOnly.ToString() : string.Empty }, { AUTO_RESUME_DATA_KEY, cdr != null ? cdr.AutoResume.ToString() : string.Empty }, { ERROR_DATA_KEY, error_status.ToString() } }), MetricsLevel.Normal);
    }

    private IEnumerator download_queue_poll_coroutine() {
        while (true) {
            refresh_download_queue();
            yield return DOWNLOAD_QUEUE_POLL_YIELD;
        }
    }

    private void refresh_download_queue() {
        // Don't do anything if there's nothing queued for download.
        if (m_download_request_queue.Count == 0) {
            return;
        }

        // Find a queued download to kick off if we can.
        if (m_active_download_requests.Count < MAX_CONCURRENT_DOWNLOADS) {
            DeviceUtilities.NetworkType network_type = DeviceUtilities.get_current_network_type();
            ChunkedDownloadRequest cdr = null;
            foreach (KeyValuePair<String, ChunkedDownloadRequest> kvp in m_download_request_queue) {
                // A request is eligible if it is not wifi-only, or if the current network is
                // NonMobile. The first eligible entry is taken.
                if (network_type == DeviceUtilities.NetworkType.NonMobile && kvp.Value.WifiOnly || !kvp.Value.WifiOnly) {
                    cdr = kvp.Value;
                    break;
                }
            }
            // When every queued request is wifi-only and the device is on a mobile network,
            // nothing starts and the queue waits for the next poll.
            if (cdr != null) {    // If we find a cdr download it
                m_download_request_queue.Remove(cdr.BundleID);
                m_active_download_requests[cdr.BundleID] = cdr;

                // Listen for requests to finish
                cdr.on_chunk_succeeded_event += on_chunk_succeeded_listener;
                cdr.on_chunk_failed_event += on_chunk_failed_listener;

                // Start the download request.
                cdr.download_current_chunk();
            }
        }
    }

    /// <summary>
    /// Synchronously load a bundle. Returns the bundle if it is loaded or could be loaded from the cache, or null otherwise.
    /// If the cached bundle is corrupt, the cached bundle will be deleted and null will be returned.
    /// </summary>
    public AssetBundle load_bundle(String bundle_id) {
        if (bundle_id == null) {
            return null;
        }

        // If the bundle is already loaded, return it.
        AssetBundle bundle;
        if (m_loaded_asset_bundles.TryGetValue(bundle_id, out bundle)) {
            return bundle;
        }

        // While an async load of this bundle is in flight, this returns null instead of loading
        // the same file a second time.
        if (m_active_load_bundle_requests.Contains(bundle_id)) {		
            return null;
        }

        // If it's cached, load the file into memory
        BundleMetadata bundle_data;
        if (!m_cached_asset_bundles.TryGetValue(bundle_id, out bundle_data)) {
            return null;
        }

        String path = Path.Combine(CacheDirectory, bundle_id + VERSION_PREFIX + bundle_data.VersionString);

        Stopwatch sw = Stopwatch.StartNew();
        bundle = AssetBundle.LoadFromFile(path);        
        sw.Stop();

        // If the bundle fails to load, delete it from the cache.
        if (bundle == null) {
            delete_file(path);
            m_cached_asset_bundles.Remove(bundle_id);
            Metrics.track_event(new MetricEventData("LoadFailed", "CyleBex", "DLC", new Dictionary<string, string> { { NAME_DATA_KEY, bundle_id }, { VERSION_DATA_KEY, bundle_data.VersionString }}), MetricsLevel.Normal);
            return null;
        }

        m_loaded_asset_bundles[bundle_id] = bundle;
        return bundle;
    }

    /// <summary>
    /// Asynchronously load a bundle. If it's already loaded, the load succeeded event fires without extra work.
    /// </summary>
    public void load_bundle_async(String bundle_id) {
        if (bundle_id == null) {
            if (on_bundle_load_failed_event != null) {
                on_bundle_load_failed_event(bundle_id);
            }
            return;
        }

        StartCoroutine(load_bundle_coroutine(bundle_id));
    }

    /// <summary>
    /// Retreive a bundle from memory if it's been loaded, or null if it's not loaded.
    /// </summary>
    public AssetBundle get_loaded_bundle(String bundle_id) {
        if (bundle_id == null) {
            return null;
        }

        AssetBundle bundle = null;
        m_loaded_asset_bundles.TryGetValue(bundle_id, out bundle);
        return bundle;
    }

    /// <summary>
    /// Get a list of all the bundle IDs that are available for download.
    /// </summary>
    public List<String> get_available_bundle_ids() {
        // ToList returns a new list, so changes callers make to it do not affect the manager.
        return System.Linq.Enumerable.ToList(m_available_bundle_infos.Keys);
    }

    /// <summary>
    /// Get a list of all the bundle IDs that are already cached locally. I.e., they're downloaded.
    /// </summary>
    public List<String> get_cached_bundle_ids() {
        return System.Linq.Enumerable.ToList(m_cached_asset_bundles.Keys);
    }

    /// <summary>
    /// Tells you whether a bundle is actively being downloaded or not. This also returns true
    /// if a bundle is cached and also trying to download a newer version of the bundle.
    /// </summary>
    public bool is_bundle_download_active(String bundle_id) {
        if (bundle_id == null) {
            return false;
        }

        return m_active_download_requests.ContainsKey(bundle_id);
    }

    /// <summary>
    /// Tells you whether a bundle is queued to download or not. This also returns true
    /// if a bundle is cached and queued to download a newer version of the bundle.
    /// </summary>
    public bool is_bundle_download_queued(String bundle_id) {
        if (bundle_id == null) {
            return false;
        }

        return m_download_request_queue.ContainsKey(bundle_id);
    }

    /// <summary>
    /// Tells you whether a bundle is actively being downloaded, or queued, or both, or neither. Duh.
    /// </summary>
    public bool is_bundle_download_active_or_queued(String bundle_id) {
        return is_bundle_download_active(bundle_id) || is_bundle_download_queued(bundle_id);
    }

    public bool is_bundle_downloaded(String bundle_id) {
        if (bundle_id == null) {
            return false;
        }

        return m_cached_asset_bundles.ContainsKey(bundle_id);
    }

    /// <summary>
    /// Determine if a particular bundle has been loaded into memory or not.
    /// </summary>
    public bool is_bundle_loaded(String bundle_id) {
        if (bundle_id == null) {
            return false;
        }

        return m_loaded_asset_bundles.ContainsKey(bundle_id);
    }

    /// <summary>
    /// Determine how big a bundle is in bytes. This is done by checking the info in the cached manifest. If the
    /// manifest doesn't provide a bundle size, then -1 is returned.
    /// </summary>
    public long get_bundle_size_in_bytes(String bundle_id) {
        if (bundle_id == null) {
            return -1;
        }

        DownloadManifest.IndividualBundleInfo bundle_info;
        if (!m_available_bundle_infos.TryGetValue(bundle_id, out bundle_info)) {
            return -1;
        }

        return bundle_info.size_in_bytes;
    }

    /// <summary>
    /// Returns the additional_data field from the download manifest for this bundle. If the bundle wasn't
    /// specified in the manifest, then null is returned.
    /// </summary>
    public Hashtable get_bundle_additional_data(String bundle_id) {
        if (bundle_id == null) {
            return null;
        }

        DownloadManifest.IndividualBundleInfo bundle_info;
        if (!m_available_bundle_infos.TryGetValue(bundle_id, out bundle_info)) {
            return null;
        }

        return bundle_info.additional_data;
    }

    /// <summary>
    /// Unload a particular bundle from memory. This has no effect of it's not already loaded. Do not call this
    /// unless you are OK with permanently losing references to loaded assets.
    /// </summary>
    public void unload_bundle(String bundle_id, bool unload_all_loaded_objects) {
        if (bundle_id == null) {
            return;
        }

        AssetBundle bundle;
        if (m_loaded_asset_bundles.TryGetValue(bundle_id, out bundle)) {
            // Passing true also destroys assets already loaded from the bundle. With false they
            // stay in memory but lose their link to the bundle.
            bundle.Unload(unload_all_loaded_objects);
            m_loaded_asset_bundles.Remove(bundle_id);
        }        

        //prune bundles in the end if it is needed
        if (m_need_to_recheck_files_on_disk) {
            determine_and_prune_files_on_disk();
        }
    }

    
    /// <summary>
    /// Deletes the bundle from the cache directory.
    /// </summary>
    public bool delete_bundle(String bundle_id) {
        if (bundle_id == null) {
            return false;
        }

        BundleMetadata bundle_data;
        if (!m_cached_asset_bundles.TryGetValue(bundle_id, out bundle_data)) {
            return false;
        }

        // A loaded bundle's file is never deleted here. Partial files for the same ID are left
        // untouched.
        if (is_bundle_loaded(bundle_id)) {
            return false;
        }

        if (!File.Exists(bundle_data.FileInfo.FullName)) {
            return false;
        }
        
        try {
            File.Delete(bundle_data.FileInfo.FullName);
            m_cached_asset_bundles.Remove(bundle_id);
            return true;
        } catch (Exception e) {
            Dictionary<string, string> additonal_data = new Dictionary<string, string> { { PATH_DATA_KEY, bundle_data.FileInfo.FullName } };
            Metrics.track_event(new MetricEventData("DeleteBundleError", "CyleBex", "DLC", new Dictionary<string, string> { { NAME_DATA_KEY, bundle_id }, { ERROR_DATA_KEY, e.Message}, { ADDITIONAL_DATA_KEY, additonal_data.to_json() } }), MetricsLevel.Normal);
            return false;
        }
    }

    private void delete_file(String path) {
        try {
            File.Delete(path);
        }
        catch (Exception e) {
            Dictionary<string, string> additonal_data = new Dictionary<string, string> { { PATH_DATA_KEY, path } };
            Metrics.track_event(new MetricEventData("DeleteFileError", "CyleBex", "DLC", new Dictionary<string, string> { { ERROR_DATA_KEY, e.Message }, { ADDITIONAL_DATA_KEY, additonal_data.to_json() } }), MetricsLevel.Normal);
        }
    }

    private void delete_file(FileInfo fi) {
        delete_file(fi.FullName);
    }

    /// <summary>
    /// Delete all bundles that are currently cached from the cache directory and unload them from memory.
    /// The manifest will be preserved. It is advised to use IsSystemReady flag to ensure that cache is fully processed before attempting any file operations.
    /// Returns true if an error occurred.
    /// </summary>
    public bool clear_cache() {
        bool error_occured = false;
        DirectoryInfo cache_dir = new DirectoryInfo(CacheDirectory);
        FileInfo[] fileinfos = cache_dir.GetFiles();

        foreach (FileInfo fi in fileinfos) {
            try {
                if (fi.Name.EndsWith(".json")) {
                    continue;
                }
                // Every file except .json is deleted, including names that do not parse as
                // bundles. Only names with "-v" also clear records and unload.
                fi.Delete();

                int version_split_start_index = fi.Name.LastIndexOf(VERSION_PREFIX, StringComparison.OrdinalIgnoreCase);
                if (version_split_start_index < 0) {
                    continue;
                }

                string bundle_id = fi.Name.Substring(0, version_split_start_index);
                m_cached_asset_bundles.Remove(bundle_id);
                m_partially_cached_asset_bundles.Remove(bundle_id);
                // Passing false leaves already loaded assets in memory. This call may also trigger
                // a full disk rescan.
                unload_bundle(bundle_id, false);
            } catch (Exception) {
                error_occured = true;
            }
        }

        // Notify anyone wanting to know that we have cleared the bundle cache.
        if (on_cache_cleared_event != null) {
            on_cache_cleared_event();
        }

        return error_occured;
    }

    /// <summary>
    /// Load an asset out of a bundle by calling AssetBundle.LoadAsset. Returns the asset if one exists, or null otherwise.
    /// This returns null if the bundle is not already loaded.
    /// </summary>
    public T load_asset<T>(String bundle_id, String asset_name) where T : UnityEngine.Object {
        return load_asset<T>(get_loaded_bundle(bundle_id), asset_name);
    }

    /// <summary>
    /// Load an asset out of a bundle by calling AssetBundle.LoadAsset. Returns the asset if one exists, or null otherwise.
    /// This returns null if the bundle is not already loaded.
    /// </summary>
    public T load_asset<T>(AssetBundle bundle, String asset_name) where T : UnityEngine.Object {
        if (bundle == null) {
            return null;
        }

        // The "as" cast gives null both when the asset is missing and when it is not of type T.
        return bundle.LoadAsset(asset_name) as T;
    }

    /// <summary>
    /// Asynchronously load an asset out of a bundle by calling AssetBundle.LoadAssetAsync.
    /// The callback gets a null asset if the bundle is not already loaded.
    /// Callback will be called with the asset bundle name, the asset name, and the asset itself (null if not found).
    /// </summary>
    public void load_asset_async<T>(String bundle_id, String asset_name, Action<String, String, T> callback) where T : UnityEngine.Object {
        load_asset_async(get_loaded_bundle(bundle_id), asset_name, callback);
    }

    /// <summary>
    /// Asynchronously load an asset out of a bundle by calling AssetBundle.LoadAssetAsync.
    /// The callback gets a null asset if the bundle is not already loaded.
    /// Callback will be called with the asset bundle name, the asset name, and the asset itself (null if not found).
    /// </summary>
    public void load_asset_async<T>(AssetBundle bundle, String asset_name, Action<String, String, T> callback) where T : UnityEngine.Object {
        if (bundle == null) {
            if (callback != null) {
                callback(null, asset_name, null);
            }
            return;
        }

        StartCoroutine(load_asset_async_coroutine(bundle, asset_name, callback));
    }
    #endregion

    #region Private Methods
    private IEnumerator load_bundle_coroutine(String bundle_id) {
        // A second load for a bundle already being loaded ends here without firing any event. The
        // first load's events report the result.
        if (m_active_load_bundle_requests.Contains(bundle_id)) {
            yield break;
        }
        // Every exit below must remove the ID from m_active_load_bundle_requests. Otherwise
        // load_bundle would return null for this bundle from then on.
        m_active_load_bundle_requests.Add(bundle_id);

        AssetBundle bundle;
        if (m_loaded_asset_bundles.TryGetValue(bundle_id, out bundle)) {
            m_active_load_bundle_requests.Remove(bundle_id);
            if (on_bundle_load_succeeded_event != null) {
                on_bundle_load_succeeded_event(bundle_id, bundle);
            }
            yield break;
        }

        BundleMetadata bundle_data;
        if (!m_cached_asset_bundles.TryGetValue(bundle_id, out bundle_data)) {
            m_active_load_bundle_requests.Remove(bundle_id);
            if (on_bundle_load_failed_event != null) {
                on_bundle_load_failed_event(bundle_id);
            }
            yield break;
        }

        String path = Path.Combine(CacheDirectory, bundle_id + VERSION_PREFIX + bundle_data.VersionString);

        Stopwatch sw = Stopwatch.StartNew();
        AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(path);
        yield return request;
        sw.Stop();

        bundle = request.assetBundle;

        // If the bundle fails to load, delete it from the cache.
        if (bundle == null) {
            m_active_load_bundle_requests.Remove(bundle_id);
            delete_file(path);
            m_cached_asset_bundles.Remove(bundle_id);

            if (on_bundle_load_failed_event != null) {
                on_bundle_load_failed_event(bundle_id);
            }

            Metrics.track_event(new MetricEventData("LoadAsyncFailed", "CyleBex", "DLC", new Dictionary<string, string> { { NAME_DATA_KEY, bundle_id }, { VERSION_DATA_KEY, bundle_data.VersionString } }), MetricsLevel.Normal);
            yield break;
        }

        m_loaded_asset_bundles[bundle_id] = bundle;
        m_active_load_bundle_requests.Remove(bundle_id);
        
        if (on_bundle_load_succeeded_event != null) {
            on_bundle_load_succeeded_event(bundle_id, bundle);
        }
    }

    private IEnumerator load_asset_async_coroutine<T>(AssetBundle bundle, String asset_name, Action<String, String, T> callback) where T : UnityEngine.Object {
        Stopwatch sw = Stopwatch.StartNew();
        AssetBundleRequest request = bundle.LoadAssetAsync(asset_name);
        yield return request;
        sw.Stop();

        T obj = request.asset as T;
        if (callback != null) {
            callback(bundle.name, asset_name, obj);
        }
    }
    #endregion

    #region Private Classes
    // Has tons of extra info we need to do download chunks and keep track of everything.
    private class ChunkedDownloadRequest {
        #region Public Properties
        public String BundleID { get; set; }
        public String VersionString { get; set; }
        public float VersionFloat { get; set; }
        public int NumRetriesPerChunk { get; set; }
        public int TotalChunks { get; set; }
        public int CurrentChunk { get; set; }
        public List<String> ChunkHashes { get; set; }
        public long TotalSizeInBytes { get; set; }
        public bool WifiOnly { get; set; }
        public bool AutoResume { get; set; }
        public bool AutoLoad { get; set; }
        public int NumHashFailuresOnCurrentChunk { get; private set; } //Just for count of failures within same request
        public float TotalProgress { get; private set; }
        public DownloadRequest Request { get; private set; }
        #endregion

        #region Public Events
        public event Action<ChunkedDownloadRequest> on_chunk_succeeded_event = null;
        public event Action<ChunkedDownloadRequest> on_chunk_failed_event = null;
        public event Action<ChunkedDownloadRequest> on_chunk_hash_failed_event = null;
        #endregion

        #region Private Variables
        private bool m_in_progress = false;
        #endregion

        #region Public Methods
        public void download_current_chunk() {
            // This prevents a second request for the same chunk while one is already in flight.
            // The flag is cleared only by the success or failure handlers.
            if (m_in_progress) {
                return;
            }
            m_in_progress = true;

            // An index with no listed hash passes null, so that chunk is requested without a hash.
            string hash = ChunkHashes.is_index_valid(CurrentChunk) ? ChunkHashes[CurrentChunk] : null;
            // Each chunk has its own URL, ending in the same "-v<version>-part<n>" form used for
            // the partial files on disk.
            string url = string.Format("{0}/v{1}/{2}/{3}/bundles/{4}/{5}-v{6}-part{7}", DownloadManager.Instance.BaseDownloadUrl, DownloadManager.DLC_SYSTEM_VERSION, AppIDs.InternalGameID, DownloadManager.Instance.Platform, BundleID, BundleID, VersionString, CurrentChunk.ToString());
            Request = new DownloadRequest(url, NumRetriesPerChunk, hash);
            Request.on_progress_update_event += on_progress_update_listener;
            Request.on_succeeded_event += on_download_request_succeeded_listener;
            Request.on_hash_failed_event += on_download_request_hash_failed_listener;
            Request.on_failed_event += on_download_request_failed_listener;
            Request.send();
        }

        private void on_download_request_succeeded_listener(DownloadRequest request) {
            Request.on_progress_update_event -= on_progress_update_listener;
            Request.on_succeeded_event -= on_download_request_succeeded_listener;
            Request.on_hash_failed_event -= on_download_request_hash_failed_listener;
            Request.on_failed_event -= on_download_request_failed_listener;
            // Hash failures are counted per chunk across requeues. Only a successful chunk resets
            // the count.
            NumHashFailuresOnCurrentChunk = 0;
            m_in_progress = false;

            if (on_chunk_succeeded_event != null) {
                on_chunk_succeeded_event(this);
            }
        }

        private void on_download_request_failed_listener(DownloadRequest request) {
            Request.on_progress_update_event -= on_progress_update_listener;
            Request.on_succeeded_event -= on_download_request_succeeded_listener;
            Request.on_hash_failed_event -= on_download_request_hash_failed_listener;
            Request.on_failed_event -= on_download_request_failed_listener;
            m_in_progress = false;

            if (on_chunk_failed_event != null) {
                on_chunk_failed_event(this);
            }
        }

        private void on_download_request_hash_failed_listener(DownloadRequest request, string computed_hash) {
            // The counter is what on_chunk_failed_listener compares against NumRetriesPerChunk
            // when deciding to requeue.
            ++NumHashFailuresOnCurrentChunk;

            Dictionary<string, string> additonal_data = new Dictionary<string, string> {
                    {"BundleID", BundleID},
                    {VERSION_DATA_KEY, VersionString},
                    {"CurrentChunk", CurrentChunk.ToString()},
                    {"Uri", request.Uri},
                    {"ExpectedHash", request.MD5},
                    {"ComputedHash", computed_hash}
                };
            Metrics.track_event(new MetricEventData("ChunkHashFailed", "CyleBex", "DLC", new Dictionary<string, string> { { ADDITIONAL_DATA_KEY, additonal_data.to_json() } }), MetricsLevel.Normal);

            if (on_chunk_hash_failed_event != null) {
                on_chunk_hash_failed_event(this);
            }
        }

        private void on_progress_update_listener(float progress) {
            // Progress in the current chunk is added to the chunks already done. At chunk 2 of 4
            // and half done, this gives (0.5 + 2) / 4 = 0.625.
            TotalProgress = (progress + CurrentChunk) / TotalChunks;
        }

        public override string ToString()
        {
            return String.Format("BundleID: {0}, Version: {1}, CurrentChunk: {2}, TotalChunks: {3}, TotalSizeInBytes: {4}", BundleID, VersionString, CurrentChunk, TotalChunks, TotalSizeInBytes);
        }
        #endregion
    }

    // Meant to store on every cached file for the in memory list.
    private class BundleMetadata {
        #region Public Variables
        public String BundleID = null;
        public String VersionString = null;
        public float VersionFloat = 0.0f;
        public int CurrentChunk = 0;
        public FileInfo FileInfo = null;
        #endregion
    }
    #endregion
}
