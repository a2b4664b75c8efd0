/*
 * Persists a PendingOrders object as an XML file at FilePath through XmlHelper and records when it
 * was last saved. Loading falls back to a new, empty PendingOrders in two cases: when the loader
 * returns null, and when it throws InvalidOperationException. Only in the null case is that new
 * object written to disk. Any other exception makes the load report failure. Saving stamps
 * LastSaveTime with Unity's unscaled time, and only after the write returns without throwing.
 */
using System;
using UnityEngine;
using NUtility.Shared;

namespace Brarator.Unity.Purchasing
{
    class PendingOrderFileHelper
    {
        public string FilePath { get; set; }
        /// <summary>
        /// Value of Time.unscaledTime at the last successful save, so it ignores Time.timeScale; it
        /// stays 0 until a save succeeds.
        /// </summary>
        public float LastSaveTime { get; private set; }

        public PendingOrderFileHelper(string filePath)
        {
            this.FilePath = filePath;
        }

        /// <summary>
        /// Returns true with a new object in both recovery paths, and false only for exceptions
        /// other than InvalidOperationException.
        /// </summary>
        public bool TryLoadPendingOrders(out PendingOrders pendingOrders)
        {
            Debug.Log(SbUnityLogger.LogFormat("SbIapUtil.TryLoadPendingOrders", "Start"));
            pendingOrders = null;
            try
            {
                pendingOrders = XmlHelper.LoadFromFile<PendingOrders>(this.FilePath);

                // if new file, i.e. never saved, null will be returned
                if (pendingOrders == null)
                {
                    Debug.Log(SbUnityLogger.LogFormat("SbIapUtil.TryLoadPendingOrders", "Order file not found, creating new one"));
                    pendingOrders = new PendingOrders();
                    // The result of this save is not checked, so a failed write still returns true
                    // with the new, empty object.
                    this.TrySavePendingOrders(pendingOrders);
                }

                Debug.Log(SbUnityLogger.LogFormat("SbIapUtil.TryLoadPendingOrders", "Complete"));
                return true;
            }
            catch (System.InvalidOperationException ex)
            {
                Debug.Log(SbUnityLogger.LogFormat("PendingOrderFileHelper.TryLoadPendingOrders", "Invalid XML, will create new, empty file with: " + ex.Message));
                // The unreadable file is left as it is, and the new object is returned without
                // being written; the next successful save replaces the file's contents.
                pendingOrders = new PendingOrders();
                return true;
            }
            catch(System.Exception ex)
            {
                Debug.Log(SbUnityLogger.LogFormat("PendingOrderFileHelper.TryLoadPendingOrders", "Pending Order Load failed with: " + ex.Message));
                return false;
            }
        }        

        public bool TrySavePendingOrders(PendingOrders pendingOrders)
        {
            Debug.Log(SbUnityLogger.LogFormat("SbIapUtil.TrySavePendingOrders", "Start"));
            try
            {
                var logger = SbLogManager.GetLogger();
                // If this write throws, the LastSaveTime update below is skipped and the method
                // returns false.
                XmlHelper.SaveToFile(logger, pendingOrders, true, FilePath, false);

                // update lastSaveTime
                this.LastSaveTime = UnityEngine.Time.unscaledTime;

                Debug.Log(SbUnityLogger.LogFormat("SbIapUtil.TrySavePendingOrders", "Success"));
                return true;
            }
            catch (System.InvalidOperationException ex)
            {
                Debug.Log(SbUnityLogger.LogFormat("PendingOrderFileHelper.TrySavePendingOrders", "Could not serialize Pending Orders with: " + ex.Message));
                return false;
            }
            catch(System.Exception ex)
            {
                Debug.Log(SbUnityLogger.LogFormat("PendingOrderFileHelper.TrySavePendingOrders", "Pending Order Save failed with: " + ex.Message));
                return false;
            }
        }
    }
}
