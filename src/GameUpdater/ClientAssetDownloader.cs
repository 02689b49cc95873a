/*
 * Fetches one update archive from a list of CDN base URLs into persistent storage, then unpacks it
 * into a patch folder chosen by platform and folder name. A caller sets FileName and FolderName,
 * calls Initialize, then Request, which blocks until the fetch ends, and calls Extract once Done
 * is true. Request writes the progress and status properties from a pool thread. The base URLs are
 * read from the AssetsUpdater singleton by _CombineUrl on each attempt.
 */
using UnityEngine;
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace GameUpdater
{
    public class ClientAssetDownloader
    {

        public string FileName { get; set; }
        public int SelectedCDNUrlIndex { get; set; }
        public string RequestUrl { get; set; }

        /// <summary>
        /// Failed attempts in the current request chain; retrying stops when this reaches the CDN
        /// count.
        /// </summary>
        public int RetryCount { get; private set; }
        public string SavePath { get; private set; }

        public bool Done { get; private set; }
        public bool ExtractDone { get; private set; }
        public bool ExtractFailed { get; private set; }
        public string FolderName { get; set; }
        public float ExtractProgress { get; private set; }
        public float DownloadProgress { get; private set; }

        

        private bool mIsAppend;
        private CancellationTokenSource mCancel;
        /// <summary>
        /// A single HttpClient shared by every downloader instance.
        /// </summary>
        private static readonly HttpClient sHttp = new HttpClient();

        public void Initialize()
        {
            SelectedCDNUrlIndex = 0;
            RetryCount = 0;   
            // Example: FileName "android/map.zip" saves to persistentDataPath + "/map.zip".
            // FileName must be set before this call.
            SavePath = Application.persistentDataPath + "/" + Path.GetFileName(FileName);
            Done = false;
            ExtractProgress = 0f;
            DownloadProgress = 0f;
        }

        /// <summary>
        /// Fetches CDNUrls[SelectedCDNUrlIndex] + FileName into SavePath and sets Done: an http(s)
        /// URL is downloaded, a file:// URL or a folder path is copied. A failure moves on to the
        /// next CDN until each has been tried once (RetryCount counts them). It returns when the
        /// fetch has ended: the host runs frames faster than real time, so a transfer left running
        /// in the background would end at no fixed frame.
        /// </summary>
        public void Request()
        {
            _CombineUrl();
            // A fresh token source for each attempt lets Abort cancel whichever attempt is
            // running, including one started by a retry.
            mCancel = new CancellationTokenSource();
            CancellationToken token = mCancel.Token;
            // Copied to a local so the worker and the error log keep this attempt's URL after a
            // retry rewrites RequestUrl.
            string url = RequestUrl;
            Task.Run(async () =>
            {
                try
                {
                    Uri uri;
                    // Anything that is not an absolute http or https URI goes to the copy branch
                    // below.
                    if (Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                    {
                        using (HttpResponseMessage response = await sHttp.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead, token))
                        {
                            response.EnsureSuccessStatusCode();
                            // Without a Content-Length header, total is 0 and progress stays at 0
                            // until the end sets it to 1.
                            long total = response.Content.Headers.ContentLength ?? 0;
                            using (Stream source = await response.Content.ReadAsStreamAsync(token))
                            using (FileStream target = File.Create(SavePath))
                            {
                                // Example: a 1048576-byte body read in 81920-byte chunks updates
                                // progress 13 times; after the first chunk it is about 0.078.
                                byte[] buffer = new byte[81920];
                                int read;
                                while ((read = await source.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
                                {
                                    await target.WriteAsync(buffer, 0, read, token);
                                    DownloadProgress = total > 0 ? (float)target.Length / total : 0f;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A file URI is turned into its local path, and any other string is copied
                        // as a plain path. An existing file at SavePath is overwritten.
                        File.Copy(uri != null && uri.IsFile ? uri.LocalPath : url, SavePath, true);
                    }
                    DownloadProgress = 1f;
                    Done = true;
                }
                catch (Exception e)
                {
                    // A cancelled attempt ends quietly: Done stays false and no other CDN is
                    // tried.
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }
                    Debug.LogError(string.Format("Download {0} failed: {1}", url, e.Message));
                    RetryCount++;
                    // Example with three CDNs, starting at index 0: failures move to index 1 and
                    // then 2, with RetryCount at 1 and 2. The third failure makes RetryCount 3, so
                    // retrying stops and Done stays false.
                    if (RetryCount < Singleton<AssetsUpdater>.instance.CDNUrls.Count)
                    {
                        SelectedCDNUrlIndex++;
                        // The retry runs on the worker and blocks it until that attempt ends, so
                        // the outer Wait covers the whole chain.
                        Request();
                    }
                }
            }).Wait();
        }

        /// <summary>Cancels a running request.</summary>
        public void Abort()
        {
            if (mCancel != null)
            {
                mCancel.Cancel();
            }
        }

        /// <summary>
        /// Runs synchronously. The downloaded archive is deleted and ExtractDone is set even when
        /// extraction throws; the exception is logged and ExtractFailed set.
        /// </summary>
        public void Extract()
        {
            ExtractDone = false;
            // FolderName must be set: a null here throws before the try, and ExtractDone is then
            // left false.
            string extractPath = _GetExtractPath();
            if (!Directory.Exists(extractPath))
            {
                Directory.CreateDirectory(extractPath);
            }
            Debug.Log(string.Format("Begin extract : {0}  to {1} \n", SavePath, extractPath));
            try
            {
                var readOption = new Ionic.Zip.ReadOptions();
                readOption.Encoding = System.Text.Encoding.UTF8;
                using (var zipFile = Ionic.Zip.ZipFile.Read(SavePath, readOption))
                {
                    zipFile.LogCallBack = SingletonMonoBehavior<Logger>.instance.Log;
                    zipFile.ExtractProgress += _OnExtract;
                    // This runs before ExtractAll, so a bad entry aborts before any file is
                    // written, and the catch marks ExtractFailed.
                    _CheckEntryPaths(zipFile, extractPath);
                    zipFile.ExtractAll(extractPath, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
                }
            }
            catch(Exception somekindofexception)
            {
                Debug.LogException(somekindofexception);
                ExtractFailed = true;
            }
            _DeletCacheFile();
            ExtractDone = true;
        }

        void _CheckEntryPaths(Ionic.Zip.ZipFile zipFile, string extractPath)
        {
            string basePath = Path.GetFullPath(extractPath);
            // The trailing separator stops a sibling folder whose name starts with the base name,
            // such as patchable_resources_0 against patchable_resources, from passing the prefix
            // check.
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            foreach (var entry in zipFile.Entries)
            {
                string targetPath = Path.GetFullPath(Path.Combine(basePath, entry.FileName));
                // An entry such as ../x resolves above basePath and throws, which fails the whole
                // archive.
                if (!targetPath.StartsWith(basePath, StringComparison.Ordinal))
                {
                    throw new IOException(string.Format("Zip entry {0} is outside of {1}", entry.FileName, basePath));
                }
            }
        }

        void _OnExtract(object sender, Ionic.Zip.ExtractProgressEventArgs e)
        {
            // Ratio reported by the zip library's progress event.
            ExtractProgress = (float)e.BytesTransferred / (float)e.TotalBytesToTransfer;
        }

        string _GetExtractPath()
        {
            string extractPath = Application.persistentDataPath;
            string folderName = FolderName.ToLower();
            // On Android and iOS every archive unpacks into one folder. Elsewhere, map, xml and
            // table go to patchable_resources_0, and assetbundles, banks and icons go to
            // patchable_resources_1, matched in lower case.
            if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                extractPath = extractPath + "/patchable_resources/" ;
            }
            else
            {
                if (folderName.Equals("map") || folderName.Equals("xml") || folderName.Equals("table"))
                {
                    extractPath = extractPath + "/patchable_resources_0/";
                }
                else if (folderName.Equals("assetbundles") || folderName.Equals("banks") || folderName.Equals("icons"))
                {
                    extractPath = extractPath + "/patchable_resources_1/";
                }
                else
                {
                    // An unknown name only logs, and extraction then goes straight into
                    // persistentDataPath.
                    Debug.LogError(string.Format("Unknow unzip folder {0} !\n", FolderName));
                }
            }
   
            return extractPath;
        }

        void _DeletCacheFile()
        {
            if (File.Exists(SavePath))
            {
                File.Delete(SavePath);
            }
        }

        void _CombineUrl()
        {
            // An index past the end of the list wraps back to the first CDN.
            if (SelectedCDNUrlIndex >= Singleton<AssetsUpdater>.instance.CDNUrls.Count)
            {
                SelectedCDNUrlIndex = 0;
            }
            StringBuilder sb = new StringBuilder();
            // The base URL and FileName are joined with no separator, so one of them has to supply
            // the slash.
            sb.Append(Singleton<AssetsUpdater>.instance.CDNUrls[SelectedCDNUrlIndex]);
            sb.Append(FileName);
            RequestUrl = sb.ToString();
        }
    }
}
