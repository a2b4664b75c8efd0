/*
 * Supplies portrait sprites for players and fighters from a cache keyed by URL. While the wanted
 * image is not ready, it returns the inspector-assigned Default sprite. The first lookup of a URL
 * creates a cache entry and queues it. Each frame the update step removes at most one entry that
 * has gone 300 seconds without use, then starts at most one queued load, so loads run one after
 * another. A load reads the image from a local Portraits folder if the file is there; otherwise it
 * downloads the image and writes it to that folder, shrinking it to 128 pixels on mobile or 256
 * elsewhere. On awake, files created 168 hours or more ago are deleted from that folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NUtility.Shared;
using NUtility.Shared.Logging;
using Brarator.Unity;
using Brarator.Unity.Utilities;
using ThePit.Logic.Fighters;
using ThePit.Logic.Players;
using UnityEngine;

public class DirePortraitManager : SbManager<DirePortraitManager>
{
    #region Portrait Cache

    /// <summary>
    /// One entry per URL, holding its sprite and load state. The state goes WaitingToLoad, then
    /// Loading, then Loaded, or to FailedToLoad on error; Unload(false) puts it back to
    /// WaitingToLoad.
    /// </summary>
    private class PortraitCache
    {
        #region Fields

        public readonly string Url;
        public Sprite Value;
        /// <summary>
        /// Starts at creation time and is refreshed only by lookups that return this entry's
        /// sprite; IsExpired measures from it.
        /// </summary>
        public float LastAccessTime = Time.time;

        /// <summary>
        /// Last path segment of the URL, used as the local file name, so two URLs ending in the
        /// same name share one local file.
        /// </summary>
        private readonly string _fileName;
        private float _loadTimeoutTime;

        private PortraitLoadState _state = PortraitLoadState.WaitingToLoad;

        #endregion

        #region Constructors

        /// <summary>
        /// Throws for an empty URL, or for one whose last segment is empty, such as a URL ending in
        /// a slash; nothing is stored in that case.
        /// </summary>
        public PortraitCache(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException("url");
            }

            Url = url;
            _fileName = Path.GetFileName(url);

            if (string.IsNullOrEmpty(_fileName))
            {
                throw new Exception("Bad file name: " + url);
            }
        }

        #endregion

        #region Properties

        public PortraitLoadState State { get { return _state; } }

        /// <summary>
        /// Holds in any state, not only Loaded: an entry last used at time 100 counts as expired
        /// from time 400.
        /// </summary>
        public bool IsExpired { get { return Time.time - LastAccessTime >= 300f; } }

        /// <summary>
        /// Only true while Loading; the manager polls this and, 10 seconds after BeginLoading,
        /// unloads the entry as an error.
        /// </summary>
        public bool IsLoadTimedOut
        {
            get { return _state == PortraitLoadState.Loading && Time.time >= _loadTimeoutTime; }
        }

        #endregion

        #region Unloading

        /// <summary>
        /// The texture and the sprite are destroyed separately. The finally block sets the state
        /// and clears Value even if logging or destroying throws. isError marks the entry
        /// FailedToLoad, which makes lookups move on to the next portrait instead of waiting.
        /// </summary>
        public void Unload(bool isError)
        {
            try
            {
                if (isError)
                {
                    Debug.Log("PortraitCache.Unload AS ERROR: " + Url);
                }
                else
                {
                    Debug.Log("PortraitCache.Unload: " + Url);
                }

                if (Value != null)
                {
                    Destroy(Value.texture);
                }

                if (Value != null)
                {
                    Destroy(Value);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                _state = isError ? PortraitLoadState.FailedToLoad : PortraitLoadState.WaitingToLoad;

                Value = null;
            }
        }

        #endregion

        #region Loading

        /// <summary>
        /// Requires WaitingToLoad, so a FailedToLoad entry is never reloaded by this path. The
        /// coroutine runs on the manager's Instance because the entry is a plain class.
        /// </summary>
        public void BeginLoading(string portraitFolder)
        {
            if (_state != PortraitLoadState.WaitingToLoad)
            {
                throw new Exception("Portrait Cache state is not WaitingToLoad!");
            }

            _state = PortraitLoadState.Loading;
            _loadTimeoutTime = Time.time + 10;
            Instance.StartCoroutine(Load(portraitFolder));
        }

        private IEnumerator Load(string portraitFolder)
        {
            Debug.Log("PortraitCache.Load: " + Url);

            IBraratorLogger logger = SbLogManager.GetLogger();

            string localFilePath = Path.Combine(portraitFolder, _fileName);
            bool loadFromFile = File.Exists(localFilePath);
            // Also used as the size of the blank texture below; LoadImage resizes that texture to
            // match the decoded image.
            int maxImageSize = SbConfigManager.IS_MOBILE
                ? 128
                : 256;

            byte[] bytes = null;
            Texture2D texture = null;

            if (loadFromFile)
            {
                Debug.Log("PortraitCache.Load: Loading local: " + localFilePath);

                bytes = NFileHelper.TryReadAllBytes(logger, localFilePath);

                if (bytes != null)
                {
                    texture = new Texture2D(maxImageSize, maxImageSize, TextureFormat.RGB24, false);
                    texture.LoadImage(bytes);
                }

                // A failed read leaves texture null, and the local file is then deleted so a later
                // load downloads it again.
                if (texture == null)
                {
                    NFileHelper.TryDeleteFile(logger, localFilePath, false);
                }
            }
            else
            {
                // Only the download URL is lowercased; the local file keeps the original case of
                // _fileName.
                string urlPath = Url.ToLower();

                Debug.Log("PortraitCache.Load: Downloading remote: " + urlPath);

                using (var www = new WWW(urlPath))
                {
                    yield return www;

                    if (www.error != null)
                    {
                        Unload(true);
                    }
                    else
                    {
                        bytes = www.bytes;
                        texture = www.texture;
                    }

                    yield return new WaitForSeconds(0.1f);
                }
            }

            // Reached when a download errored or a local read gave no bytes.
            if (texture == null)
            {
                Unload(true);
                yield break;
            }

            // For example, a 512 by 384 image on desktop exceeds 256 and is rescaled with both
            // target sides set to 256.
            bool resized = texture.width > maxImageSize || texture.height > maxImageSize;

            if (resized)
            {
                Debug.LogWarning("PortraitCache.Load: Resizing texture. (" + _fileName + ")");

                // Resize.
                ImageHelper.RescaleTexture(texture, maxImageSize, maxImageSize, FilterMode.Trilinear);
            }

            // A download is saved as received; a resized image is first re-encoded as JPG at
            // quality 75, so its cached file loads without resizing next time. A local file that
            // needed no resizing is not rewritten.
            if (resized || !loadFromFile)
            {
                Debug.Log("PortraitCache.Load: Download success. Saving to local file. (" + _fileName + ")");

                try
                {
                    if (!Directory.Exists(portraitFolder))
                    {
                        Directory.CreateDirectory(portraitFolder);
                    }

                    if (resized)
                    {
                        bytes = texture.EncodeToJPG(75); // JPG means no alpha gets saved.
                    }

                    NFileHelper.TrySaveFile(logger, localFilePath, bytes, false);
                }
                catch (IOException e)
                {
                    Debug.LogException(e);
                    MessageManager.Publish(new OutOfDiskSpaceEventArgs());
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            else
            {
                Debug.Log("PortraitCache.Load: Load success from local file (" + _fileName + ")");
            }

            // The state becomes Loaded only if a sprite was created; otherwise the entry is marked
            // failed.
            Value = ImageHelper.CreateSprite(texture);

            if (Value != null)
            {
                _state = PortraitLoadState.Loaded;
            }
            else
            {
                Unload(true);
            }
        }

        #endregion
    }

    #endregion

    #region Fields

    /// <summary>
    /// Every URL requested and not yet expired, including failed entries, which keep their
    /// FailedToLoad state so that lookups skip them rather than retry.
    /// </summary>
    private readonly Dictionary<string, PortraitCache> _portraitsByUrl = new Dictionary<string, PortraitCache>();
    /// <summary>
    /// Entries in first-request order, taken one at a time by TryLoadPortrait.
    /// </summary>
    private readonly Queue<PortraitCache> _pendingLoads = new Queue<PortraitCache>();

    public Sprite Default;

    /// <summary>
    /// The single entry being loaded; null when idle.
    /// </summary>
    private PortraitCache _currentLoading;
    private string _portraitFolder;

    #endregion

    /// <summary>
    /// The purge runs here, before any load can write to the folder.
    /// </summary>
    protected override void OnManagerAwake()
    {
        _portraitFolder = Path.Combine(Application.persistentDataPath, "Portraits");
        PurgeOldPortraits(_portraitFolder);
    }

    protected override void OnManagerStart()
    {
    }

    protected override void OnManagerDestroy()
    {
    }

    /// <summary>
    /// Expiry runs before loading, so an entry removed this frame is not started.
    /// </summary>
    protected override void OnManagerUpdate()
    {
        TryExpirePortrait();
        TryLoadPortrait();
    }

    /// <summary>
    /// A load that is still running and not timed out blocks the queue. A timed-out load is marked
    /// failed. A finished or failed entry is just released, and the next queued entry starts in the
    /// same frame.
    /// </summary>
    private void TryLoadPortrait()
    {
        if (_currentLoading != null)
        {
            if (_currentLoading.State == PortraitLoadState.Loading)
            {
                if (!_currentLoading.IsLoadTimedOut)
                {
                    // Wait for the portrait to finish loading.
                    return;
                }

                Debug.Log("DirePortraitManager.TryLoadPortrait - Loading timed out: " + _currentLoading.Url);
                _currentLoading.Unload(true);
            }

            _currentLoading = null;
        }

        if (_pendingLoads.Count <= 0)
        {
            // No current load and no loads are waiting in queue.
            return;
        }

        _currentLoading = _pendingLoads.Dequeue();
        _currentLoading.BeginLoading(_portraitFolder);
    }

    /// <summary>
    /// Only the first expired entry is removed per frame, so several stale entries are cleared over
    /// several frames. If a removed URL is requested again, it is rebuilt and queued anew.
    /// </summary>
    private void TryExpirePortrait()
    {
        // Find the first portrait to clean up.
        PortraitCache pc = _portraitsByUrl.Values.FirstOrDefault(o => o.IsExpired);

        if (pc == null)
        {
            return;
        }

        _portraitsByUrl.Remove(pc.Url);
        pc.Unload(false);
    }

    /// <summary>
    /// Prefers the last hero portrait. While that portrait is queued or loading, the player's own
    /// portrait is not even requested and Default is returned; only after it fails, or when its URL
    /// is empty, does the lookup move on to GetPortraitUrl.
    /// </summary>
    private Sprite InternalGet(PitPlayer player)
    {
        string url = player.GetLastHeroPortraitUrl();

        if (!string.IsNullOrEmpty(url))
        {
            PortraitCache cache = GetCachedPortrait(url);

            if (cache.Value != null)
            {
                cache.LastAccessTime = Time.time;
                return cache.Value;
            }

            if (cache.State != PortraitLoadState.FailedToLoad)
            {
                return Default;
            }
        }

        PortraitCache pc = GetCachedPortrait(player.GetPortraitUrl());
        
        if (pc.Value == null)
        {
            return Default;
        }

        pc.LastAccessTime = Time.time;
        return pc.Value;
    }

    /// <summary>
    /// Works through three levels in order: active, previous, then default URL. A level is passed
    /// over only when it is absent or has FailedToLoad. A level that is still loading returns
    /// Default at once, so lower levels are not requested until the ones above them fail.
    /// </summary>
    private Sprite InternalGet(PitFighter fighter)
    {
        FighterVisuals visuals = fighter.Visuals;

        if (visuals.HasActivePortrait)
        {
            PortraitCache active = GetCachedPortrait(visuals.GetActivePortraitUrl());

            if (active.Value != null)
            {
                // Use the active portrait.
                active.LastAccessTime = Time.time;
                return active.Value;
            }

            if (active.State != PortraitLoadState.FailedToLoad)
            {
                // The active portrait is loading.
                return Default;
            }
        }

        if (visuals.HasFallbackPortrait)
        {
            PortraitCache fallback = GetCachedPortrait(visuals.GetPreviousPortraitUrl());

            if (fallback.Value != null)
            {
                // Use the fallback portrait.
                fallback.LastAccessTime = Time.time;
                return fallback.Value;
            }

            if (fallback.State != PortraitLoadState.FailedToLoad)
            {
                // The fallback portrait is loading.
                return Default;
            }
        }

        PortraitCache pc = GetCachedPortrait(visuals.GetDefaultPortraitUrl());

        if (pc.Value == null)
        {
            // The default portrait is loading or failed to load.
            return Default;
        }

        // Use the default portrait.
        pc.LastAccessTime = Time.time;
        return pc.Value;
    }

    /// <summary>
    /// Returns an existing entry in whatever state it is in. A new entry goes into both the map and
    /// the queue, so each URL is queued once per lifetime of its entry.
    /// </summary>
    private PortraitCache GetCachedPortrait(string url)
    {
        PortraitCache pc;

        if (_portraitsByUrl.TryGetValue(url, out pc))
        {
            // Load the ready-made portrait.
            return pc;
        }

        pc = new PortraitCache(url);
        _portraitsByUrl[url] = pc;
        _pendingLoads.Enqueue(pc);

        // Wait to load the portrait.
        return pc;
    }

    /// <summary>
    /// Age is measured from the creation time, not from the last use, so even a file that is used
    /// often is deleted after 168 hours and downloaded again; a file created 200 hours ago is
    /// removed, one created 100 hours ago is kept. Any exception ends the purge quietly, so startup
    /// continues.
    /// </summary>
    private static void PurgeOldPortraits(string portraitFolder)
    {
        try
        {
            if (!Directory.Exists(portraitFolder))
            {
                return;
            }

            string[] files = Directory.GetFiles(portraitFolder);

            DateTime now = DateTime.UtcNow;

            foreach (string file in files)
            {
                DateTime fileDate = File.GetCreationTimeUtc(file);
                TimeSpan timeSpan = now - fileDate;

                if (timeSpan.TotalHours < 168d)
                {
                    continue;
                }

                // Too old to use - delete it!
                Debug.Log("DirePortraitManager.PurgeOldPortraits: " + timeSpan.TotalHours.ToString("0.0")
                          + " Hours - " + file);

                IBraratorLogger logger = SbLogManager.GetLogger();
                NFileHelper.TryDeleteFile(logger, file, false);
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Returns null, not Default, when no manager instance exists.
    /// </summary>
    public static Sprite Get(PitPlayer player)
    {
        if (Instance == null)
        {
            return null;
        }

        return Instance.InternalGet(player);
    }

    public static Sprite Get(PitFighter fighter)
    {
        if (Instance == null)
        {
            return null;
        }

        return Instance.InternalGet(fighter);
    }
}
