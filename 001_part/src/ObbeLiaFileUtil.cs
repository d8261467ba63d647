/*
 * Deletes every file under a directory and all its subdirectories, except paths containing ".log",
 * logging each one. An empty result is only logged, and an exception from one delete is dropped so
 * the remaining files are still tried.
 */
using System;
using System.IO;
using UnityEngine;


public static class ObbeLiaFileUtil
{
    public static void DeleteFileInDirectory(string dir)
    {
        Debug.Log("DeleteFileInDirectory( " + dir + " )");

        string[] files = Directory.GetFiles(dir, "*.*", SearchOption.AllDirectories);
        if (null == files || 0 == files.Length)
        {
            Debug.Log("Directory.GetFiles( " + dir + " , *.* ) failed ");
        }

        foreach (string _f in files)
        {
            if (_f.Contains(".log"))
                continue;

            try
            {
                Debug.Log("delete file : " + _f);
                File.Delete(_f);
            }
            catch (Exception)
            {

            }
        }
    }
}
