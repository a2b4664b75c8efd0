/*
 * Creates download requests and wraps Unity's older WWW class behind the ISbDownloadRequest
 * interface. SbWebRequest's factory methods pick the WWW-based or UnityWebRequest-based class from
 * the static UseWWW flag. They apply DefaultTimeoutSeconds when it is below float.MaxValue and can
 * send the request right away. All of them except GetKeepingUrlCase lowercase the URL first. The
 * WWW request objects create their job only in OnSend, so before sending the accessors return null
 * and IsDone reports true. The asset-bundle subclass uses a cached load checked by hash and CRC
 * when a hash was supplied.
 */
using System;
using NUtility.Shared;
using UnityEngine;

namespace Brarator.Unity.SbWww
{
    public class SbWebRequest
    {
        /// <summary>
        /// Read on every factory call, so changing it affects only requests created afterwards.
        /// </summary>
        public static bool UseWWW;

        /// <summary>
        /// float.MaxValue means no timeout: SetTimeout is called only for smaller values. For
        /// example, setting 30 gives every new request a 30-second timeout.
        /// </summary>
        public static float DefaultTimeoutSeconds = float.MaxValue;

        /// Returns a download request for Asset bundles
        public static ISbDownloadRequest GetAssetBundle(string url, Hash128 hash, uint crc, bool autoSend = false)
        {
            // Lowercasing changes case-sensitive paths and query values; GetKeepingUrlCase exists
            // for URLs that must keep their case.
            url = url.ToLower();
            Debug.Log(SbUnityLogger.LogFormat("SbWebRequest.GetAssetBundle", "Using " + (UseWWW ? "WWW" : "UnityWebRequest") + " for: " + url));
            ISbDownloadRequest request;
            if (UseWWW)
            {
                request = new SbWwwAssetBundleDownloadRequest(url, hash, crc);
            }
            else
            {
                request = new SbUnityWebRequestAssetBundleDownloadRequest(url, hash, crc);
            }

            // The same timeout rule is repeated in each factory method, so a change to it has to
            // be made in all four places.
            if (SbWebRequest.DefaultTimeoutSeconds < float.MaxValue)
            {
                request.SetTimeout(SbWebRequest.DefaultTimeoutSeconds);
            }
            // With autoSend false, the caller must call Send before polling, because an unsent
            // request already reports done and has no data.
            if (autoSend)
            {
                request.Send();
            }
            return request;
        }

        /// Returns a download request that is setup to download asset bundles.
        public static ISbDownloadRequest GetAssetBundle(string url, bool autoSend = false)
        {
            // With no hash, the bundle is downloaded directly instead of going through the cache
            // keyed by version.
            url = url.ToLower();
            Debug.Log(SbUnityLogger.LogFormat("SbWebRequest.GetAssetBundle", "Using " + (UseWWW ? "WWW" : "UnityWebRequest") + " for: " + url));
            ISbDownloadRequest request;
            if (UseWWW)
            {
                request = new SbWwwAssetBundleDownloadRequest(url);
            }
            else
            {
                request = new SbUnityWebRequestAssetBundleDownloadRequest(url);
            }

            if (SbWebRequest.DefaultTimeoutSeconds < float.MaxValue)
            {
                request.SetTimeout(SbWebRequest.DefaultTimeoutSeconds);
            }
            if (autoSend)
            {
                request.Send();
            }
            return request;
        }

        /// Returns a download request. If auto send is true, the request will already be sent to the server.
        public static ISbDownloadRequest Get(string url, bool autoSend = false)
        {
            // The same factory as GetKeepingUrlCase, except that the URL is lowercased first.
            url = url.ToLower();
            Debug.Log(SbUnityLogger.LogFormat("SbWebRequest.Get", "Using " + (UseWWW ? "WWW" : "UnityWebRequest") + " for: " + url));
            ISbDownloadRequest request;
            if (UseWWW)
            {
                request = new SbWwwDownloadRequest(url);
            }
            else
            {
                request = new SbUnityWebRequestDownloadRequest(url);
            }

            if (SbWebRequest.DefaultTimeoutSeconds < float.MaxValue)
            {
                request.SetTimeout(SbWebRequest.DefaultTimeoutSeconds);
            }
            if (autoSend)
            {
                request.Send();
            }
            return request;
        }

        /// Returns a download request. If auto send is true, the request will already be sent to the server. Keeps the Url case the same. Does NOT convert to lowercase.
        public static ISbDownloadRequest GetKeepingUrlCase(string url, bool autoSend = false)
        {
            // The URL is passed on unchanged, which the Steam store needs for its user ids and
            // payloads.
            Debug.Log(SbUnityLogger.LogFormat("SbWebRequest.GetKeepingUrlCase", "Using " + (UseWWW ? "WWW" : "UnityWebRequest") + " for: " + url));
            ISbDownloadRequest request;
            if (UseWWW)
            {
                request = new SbWwwDownloadRequest(url);
            }
            else
            {
                request = new SbUnityWebRequestDownloadRequest(url);
            }

            if (SbWebRequest.DefaultTimeoutSeconds < float.MaxValue)
            {
                request.SetTimeout(SbWebRequest.DefaultTimeoutSeconds);
            }
            if (autoSend)
            {
                request.Send();
            }

            return request;
        }
    }

    /// <see cref="ISbDownloadRequest" />
    /// <seealso cref="SbWebRequest" />
    public class SbWwwAssetBundleDownloadRequest : SbWwwDownloadRequest
    {
        readonly Hash128 _hash;
        readonly uint _crc;
        /// <summary>
        /// Chooses the cached path in OnSend; the constructor that takes only a URL leaves hash and
        /// crc at their default values.
        /// </summary>
        readonly bool _useHash;

        /// <summary>
        /// The URL is lowercased again, so a URL passed straight to this constructor loses its case
        /// too.
        /// </summary>
        public SbWwwAssetBundleDownloadRequest(string url, Hash128 hash, uint crc) : base(url.ToLower())
        {
            this._hash = hash;
            this._useHash = true;
            this._crc = crc;
        }

        public SbWwwAssetBundleDownloadRequest(string url) : base(url.ToLower())
        {
            this._useHash = false;
        }

        protected override void OnSend()
        {
            if (this._useHash)
            {
                // Serves the bundle from Unity's cache when a bundle with this hash is stored
                // there; otherwise it downloads the bundle and checks it against crc.
                myJob = WWW.LoadFromCacheOrDownload(uri, _hash, _crc);
            }
            else
            {
                myJob = new WWW(uri);
            }
        }
    }

    /// <see cref="ISbDownloadRequest" />
    /// <seealso cref="SbWebRequest" />
    public class SbWwwDownloadRequest : SbWwwRequestBase, ISbDownloadRequest
    {
        protected WWW myJob;

        public SbWwwDownloadRequest(string uri) : base(uri)
        {
        }

        /// <summary>
        /// Returns null before sending, on error, or when reading assetBundle throws; the exception
        /// is logged rather than passed on.
        /// </summary>
        public AssetBundle GetAssetBundle()
        {
            if (null == myJob)
            {
                return null;
            }
            if (this.isError)
            {
                return null;
            }
            try
            {
                AssetBundle assets = myJob.assetBundle;
                return assets;
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                return null;
            }
        }

        public string GetText()
        {
            // Unlike GetData and GetAssetBundle, this returns the text without checking for an
            // error.
            return ((null == myJob) ? null : myJob.text);
        }

        /// <summary>
        /// Returns downloaded data if !error
        /// If error return null
        /// </summary>
        public byte[] GetData()
        {
            if (null == myJob)
            {
                return null;
            }
            if (this.isError)
            {
                return null;
            }
            return myJob.bytes;
        }

        protected override bool IsDone_Internal()
        {
            // A null job counts as done, so polling loops end at once for a request that was never
            // sent or has been aborted.
            return (null == myJob || myJob.isDone);
        }

        protected override bool IsError_Internal(out string message)
        {
            // A null or empty WWW error string means success; otherwise the string becomes the
            // message.
            if (string.IsNullOrEmpty(myJob.error))
            {
                message = string.Empty;
                return false;
            }
            message = myJob.error;
            return true;
        }

        protected override void OnSend()
        {
            myJob = new WWW(uri);
        }

        protected override void OnAbort()
        {
            // After disposal the job is set to null, so the accessors return null and IsDone
            // reports true.
            myJob.Dispose();
            myJob = null;
        }

        protected override float Progress_Internal()
        {
            return myJob.progress;
        }

        /// <summary>
        /// The job is released only when disposing is true, so a call with false leaves it alone.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing &&
                null != myJob)
            {
                myJob.Dispose();
                myJob = null;
            }
        }
    }
}
