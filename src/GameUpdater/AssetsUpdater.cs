using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace GameUpdater
{
    /// <summary>
    /// The patch updater, driven by GameUpdateStage. It fetches the index file
    /// (CDNUrls[i] + "patch_index.txt"); once GameStartWindow sets StartDownload it downloads
    /// every zip the index names, then extracts them into the patch folders, and finally calls
    /// GameUpdateWindow.StartGame(). Each request and extraction completes within the frame that
    /// starts it; OnUpdate moves on when it sees it done.
    /// <para>Index format, plain text: the first line is the version the patch brings; each
    /// further line is "&lt;folder&gt; &lt;zip&gt;", folder being the resource folder the zip
    /// unpacks into (map, xml, table, assetbundles, banks, icons; the zip holds its files under
    /// that folder, e.g. table/data_textstring.tbl) and zip its path under the CDN URL. When the
    /// first line equals RealClientVersion nothing is fetched. Example:</para>
    /// <code>
    /// 1.0.1
    /// xml 1.0.1/xml.zip
    /// table 1.0.1/table.zip
    /// </code>
    /// </summary>
    public class AssetsUpdater : Singleton<AssetsUpdater>
    {
        public enum EStage
        {
            none,
            request_index,
            wait_start,
            download_file,
            extract_file,
            done,
        }

        /// <summary>The index file's name under each CDN URL.</summary>
        public const string IndexFileName = "patch_index.txt";

        /// <summary>Holds the version of the last patch applied, in persistentDataPath.</summary>
        private const string VersionFileName = "patch_version.txt";

        private ClientAssetDownloader mIndex;
        private readonly List<ClientAssetDownloader> mFiles = new List<ClientAssetDownloader>();
        private int mCurrent;
        private string mIndexVersion;
        private string mRealClientVersion;

        public EStage Stage { get; private set; }

        /// <summary>Progress (0..1) of the current stage over all files.</summary>
        public float DownloadProgress { get; private set; }

        /// <summary>Set true by the start window once the update window shows; downloads wait for it.</summary>
        public bool StartDownload { get; set; }

        /// <summary>Patch server addresses, from the client setup.</summary>
        public List<string> CDNUrls { get; private set; } = new List<string>();

        /// <summary>The version of the last patch applied, else the client setup's version.</summary>
        public string RealClientVersion
        {
            get
            {
                if (mRealClientVersion == null)
                {
                    string file = Application.persistentDataPath + "/" + VersionFileName;
                    mRealClientVersion = File.Exists(file) ? File.ReadAllText(file).Trim() : ClientSetupXmlClass.instance.client.version;
                }
                return mRealClientVersion;
            }
        }

        /// <summary>Takes the CDN list from the client setup and forgets any earlier run.</summary>
        public void Initialize()
        {
            CDNUrls = new List<string>(ClientSetupXmlClass.instance.client.cdnUrls);
            mFiles.Clear();
            mCurrent = 0;
            DownloadProgress = 0f;
            Stage = EStage.none;
        }

        /// <summary>Starts fetching the index file.</summary>
        public void RequstIndexFile()
        {
            mIndex = new ClientAssetDownloader { FileName = IndexFileName };
            mIndex.Initialize();
            mIndex.Request();
            Stage = EStage.request_index;
        }

        /// <summary>Advances the stages; called every frame by GameUpdateStage.</summary>
        public void OnUpdate()
        {
            switch (Stage)
            {
                case EStage.request_index:
                    if (mIndex.Done)
                    {
                        _ReadIndex();
                        Stage = EStage.wait_start;
                    }
                    else if (_Failed(mIndex))
                    {
                        _Finish(false);
                    }
                    break;
                case EStage.wait_start:
                    if (StartDownload)
                    {
                        _Download();
                    }
                    break;
                case EStage.download_file:
                    DownloadProgress = (mCurrent + mFiles[mCurrent].DownloadProgress) / mFiles.Count;
                    if (mFiles[mCurrent].Done)
                    {
                        mCurrent++;
                        _Download();
                    }
                    else if (_Failed(mFiles[mCurrent]))
                    {
                        _Finish(false);
                    }
                    break;
                case EStage.extract_file:
                    DownloadProgress = (mCurrent + mFiles[mCurrent].ExtractProgress) / mFiles.Count;
                    if (mFiles[mCurrent].ExtractFailed)
                    {
                        _Finish(false);
                    }
                    else if (mFiles[mCurrent].ExtractDone)
                    {
                        mCurrent++;
                        _Extract();
                    }
                    break;
            }
        }

        private void _ReadIndex()
        {
            string[] lines = File.ReadAllLines(mIndex.SavePath);
            File.Delete(mIndex.SavePath);
            mIndexVersion = lines[0].Trim();
            if (mIndexVersion == RealClientVersion)
            {
                return;
            }
            for (int i = 1; i < lines.Length; i++)
            {
                string[] parts = lines[i].Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 2)
                {
                    continue;
                }
                ClientAssetDownloader file = new ClientAssetDownloader { FolderName = parts[0], FileName = parts[1] };
                file.Initialize();
                file.SelectedCDNUrlIndex = mIndex.SelectedCDNUrlIndex;
                mFiles.Add(file);
            }
        }

        /// <summary>Requests file mCurrent; after the last one, extraction starts from the first.</summary>
        private void _Download()
        {
            Stage = EStage.download_file;
            if (mCurrent < mFiles.Count)
            {
                mFiles[mCurrent].Request();
                return;
            }
            mCurrent = 0;
            _Extract();
        }

        /// <summary>Extracts file mCurrent; after the last one the update ends.</summary>
        private void _Extract()
        {
            Stage = EStage.extract_file;
            if (mCurrent < mFiles.Count)
            {
                mFiles[mCurrent].Extract();
                return;
            }
            _Finish(true);
        }

        /// <summary>A request fails once every CDN has been tried.</summary>
        private bool _Failed(ClientAssetDownloader downloader)
        {
            return downloader.RetryCount >= CDNUrls.Count;
        }

        /// <summary>
        /// Records the patch version when all files were applied; on a failed request or
        /// extraction the game starts with the files it has and the next start tries again. Then
        /// hands over to the start window.
        /// </summary>
        private void _Finish(bool patched)
        {
            if (patched)
            {
                File.WriteAllText(Application.persistentDataPath + "/" + VersionFileName, mIndexVersion);
                mRealClientVersion = mIndexVersion;
            }
            else
            {
                Debug.LogError("Patch update failed; starting with the current files.");
            }
            Stage = EStage.done;
            DownloadProgress = 1f;
            if (GameUpdateWindow.instance != null)
            {
                GameUpdateWindow.instance.StartGame();
            }
        }
    }
}
