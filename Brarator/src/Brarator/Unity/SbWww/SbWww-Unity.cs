/*
 * Implements ISbDownloadRequest on top of UnityWebRequest, with a subclass that fetches asset
 * bundles through UnityWebRequest.GetAssetBundle, optionally by hash and CRC. OnSend creates and
 * sends the job. The accessors return null until the job exists and has finished, and bundles and
 * data also require that there was no network error. Once a request is done, IsError_Internal
 * judges errors mainly by HTTP status.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Brarator.Unity.SbWww
{
    /// <see cref="ISbDownloadRequest" />
    /// <seealso cref="SbWebRequest" />
    public class SbUnityWebRequestAssetBundleDownloadRequest : SbUnityWebRequestDownloadRequest
    {
        readonly Hash128 _hash;
        readonly uint _crc;
        /// <summary>
        /// Chooses the hash-and-CRC overload in OnSend; it is false only for the constructor that
        /// takes just a URL.
        /// </summary>
        readonly bool _useHash;

        public SbUnityWebRequestAssetBundleDownloadRequest(string url) : base(url.ToLower())
        {
            this._useHash = false;
        }

        public SbUnityWebRequestAssetBundleDownloadRequest(string url, Hash128 hash, uint crc) : base(url.ToLower())
        {
            this._hash = hash;
            this._useHash = true;
            this._crc = crc;
        }

        protected override void OnSend()
        {
            if (this._useHash)
            {
                myJob = UnityWebRequest.GetAssetBundle(uri, _hash, _crc);
            }
            else
            {
                myJob = UnityWebRequest.GetAssetBundle(uri);
            }
            // Both branches send immediately; GetAssetBundle later reads the bundle from this job
            // through DownloadHandlerAssetBundle.GetContent.
            myJob.Send();
        }
    }

    /// <see cref="ISbDownloadRequest" />
    /// <seealso cref="SbWebRequest" />
    public class SbUnityWebRequestDownloadRequest : SbWwwRequestBase, ISbDownloadRequest
    {
        protected UnityWebRequest myJob;

        public SbUnityWebRequestDownloadRequest(string uri) : base(uri)
        {
        }

        public AssetBundle GetAssetBundle()
        {
            if (null == myJob)
            {
                return null;
            }
            if (myJob.isError)
            {
                return null;
            }
            // GetContent needs a finished request, so an unfinished job yields null instead of a
            // bundle.
            if (!myJob.isDone)
            {
                return null;
            }
            return DownloadHandlerAssetBundle.GetContent(myJob);
        }

        public string GetText()
        {
            if (null == myJob)
            {
                return null;
            }
            // There is no isError check here, so the body of a failed response can still be read,
            // for example to log a server's error text.
            if (!myJob.isDone)
            {
                return null;
            }
            var txt = myJob.downloadHandler.text;
            return txt;
        }

        /// <summary>
        /// Returns DownloadHandler data if !error and isDone
        /// If error return null
        /// </summary>
        public byte[] GetData()
        {
            if (null == myJob)
            {
                return null;
            }
            if (myJob.isError)
            {
                return null;
            }
            if (!myJob.isDone)
            {
                return null;
            }
            return myJob.downloadHandler.data; 
        }

        protected override bool IsDone_Internal()
        {
            return (null == myJob || myJob.isDone);
        }

        protected override bool IsError_Internal(out string message)
        {
            message = string.Empty;
            if (myJob.isDone)
            {
                // Success is status 200, or status 0 with no transport error. Any other finished
                // status, such as 201 or 404, is reported as an error with myJob.error as the
                // message.
                if ((myJob.responseCode == 0 && !myJob.isError) || myJob.responseCode == 200L)
                {
                    // no error
                    return false;
                }
            }
            if (myJob.isDone &&
                myJob.responseCode != 200L)
            {
                // error
                message = myJob.error;
                return true;
            }
            // no responsecode or not done so use isError
            // although, this does not appear to ever report error if the webserver is not found...?
            message = myJob.error;
            // Before the request finishes, only a transport error counts.
            return myJob.isError;
        }

        protected override void OnSend()
        {
            myJob = UnityWebRequest.Get(uri);
            myJob.Send();
        }

        protected override void OnAbort()
        {
            // Abort stops the transfer before Dispose. Setting the job to null makes the accessors
            // return null and IsDone report true.
            myJob.Abort();
            myJob.Dispose();
            myJob = null;
        }

        protected override float Progress_Internal()
        {
            return myJob.downloadProgress;
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }
            if (null == myJob)
            {
                return;
            }
            // An unfinished job is aborted before it is disposed, so the transfer stops.
            if (!myJob.isDone)
            {
                myJob.Abort();
            }
            myJob.Dispose();
            myJob = null;
        }
    }
}
