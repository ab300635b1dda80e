/*
 * Static wrappers over System.IO for reading, writing, appending and probing files. Writers first
 * create the parent folder through CreateDirectory, and read and write failures are caught and
 * logged through Unity's Debug instead of thrown, so callers get null from reads or silence from
 * writes.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class FileUtility
{
    public static void WriteText(string path, string txt, Encoding encoding)
    {
        CreateDirectory(path);
        try
        {
            File.WriteAllText(path, txt, encoding);
        }
        catch (Exception e)
        {
            Debug.Log(e.StackTrace);
        }
    }
    
    
    public static void WriteBytes(string filePath, byte[] bytes)
    {
        // Null or zero-length data writes nothing, so no empty file is created and no existing
        // file is overwritten.
        if (bytes == null || bytes.LongLength <= 0)
        {
            return;
        }

        CreateDirectory(filePath);
        
        try
        {
            File.WriteAllBytes(filePath, bytes);
        }
        catch (Exception e)
        {
            Debug.LogError(e.StackTrace);
            Debug.LogError("filePath:" + filePath);
        }
    }

    public static string ReadText(string filePath, Encoding encoding)
    {
        if (string.IsNullOrEmpty(filePath))
        {
            // Null means either an empty path or a read error; callers cannot tell them apart.
            return null;
        }

        try
        {
            return File.ReadAllText(filePath, encoding);
        }
        catch (Exception e)
        {
            Debug.LogError(e.StackTrace);
        }

        return null;
    }
    
    public static byte[] ReadBytes(string filePath)
    {
        if (string.IsNullOrEmpty(filePath))
        {
            return null;
        }

        try
        {
            return File.ReadAllBytes(filePath);
        }
        catch (Exception e)
        {
            Debug.LogError(e.StackTrace);
        }

        return null;
    }
    
    public static bool IsFileExists(string filePath)
    {
        return File.Exists(filePath);
    }

    public static long GetFileByteSize(string filePath)
    {
        // A missing file reports 0, the same as an empty file.
        if (!IsFileExists(filePath))
        {
            return 0;
        }

        FileInfo fileInfo = new FileInfo(filePath);

        return fileInfo.Length;
    }

    public static bool IsDirExists(string filePath)
    {
        return Directory.Exists(filePath);
    }

    /// <summary>
    /// Takes a file path and creates its parent folder; for a bare name such as "a.txt" the folder
    /// part is empty and nothing is created.
    /// </summary>
    public static void CreateDirectory(string filePath)
    {
        string dirPath = Path.GetDirectoryName(filePath);

        if (!string.IsNullOrEmpty(dirPath))
        {
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
        }
    }

    public static void DeleteFile(string filePath)
    {
        if (IsFileExists(filePath))
        {
            File.Delete(filePath);
        }
    }

    public static void WriteAddLine(string filePath, string addLine)
    {
        string fileName = Path.GetFileName(filePath);
        // Strips the file name to get the folder, e.g. "logs/run.txt" becomes "logs/".
        string dirPath = filePath.Replace(fileName, string.Empty);
        if (!IsDirExists(dirPath))
        {
            CreateDirectory(dirPath);
        }
        if (!IsFileExists(filePath))
        {
            // Disposing the new stream at once releases the handle before appending.
            File.Create(filePath).Dispose();
        }
        try
        {
            // The text is appended as given in UTF-8 with no newline added, so callers must
            // include their own line breaks.
            File.AppendAllText(filePath, addLine, Encoding.UTF8);
        }
        catch (Exception e)
        {
            Debug.Log(e.StackTrace);
        }
    }
}
