/*
 * Loads behaviac files. On a Windows standalone player it reads the whole file at filePath plus
 * ext from disk after turning slashes into backslashes. Every other platform defers to the base
 * FileManager.
 */
using System;
using System.IO;
using behaviac;

public class BehaviacFileManager : FileManager
{
    public override void FileClose(string filePath, string ext, byte[] fileHandle)
    {
        base.FileClose(filePath, ext, fileHandle);
    }

    public override byte[] FileOpen(string filePath, string ext)
    {
        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsPlayer)
        {
            string path = filePath + ext;
            path = path.Replace("/", "\\");
            FileStream fs = new FileStream(path, FileMode.Open);
            BinaryReader br = new BinaryReader(fs);
            byte[] ret = br.ReadBytes((int)fs.Length);
            fs.Close();
            return ret;
        }
        else
        {
            return base.FileOpen(filePath, ext);
        }
    }
}
