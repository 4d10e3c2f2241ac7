/*
 * Static helpers for local file access in a Unity game: writing a text file, listing a folder,
 * reading text or bytes, and opening streams. Each method stands alone, and the caller must close
 * any BinaryWriter or FileStream it gets back.
 */
using System.IO;
using UnityEngine;

public class FileUtils{
	public FileUtils()
	{
	}
	
	public static void WriteFileByStr(string file_path,string file_name,string str_data)
	{
		if(!Directory.Exists(file_path))
		{
			Directory.CreateDirectory(file_path);
		}
		
		StreamWriter sw;
		// File.CreateText truncates an existing file, so both branches overwrite it; the only
		// difference is the log line on first creation.
		if(!File.Exists(file_path + "//"+ file_name))
		{
			sw = File.CreateText(file_path + "//" + file_name);
			Debug.Log("文件创建成功！");
		}
		else
		{
			sw = File.CreateText(file_path + "//" + file_name);
		}
		sw.WriteLine(str_data);
		sw.Close();
		sw.Dispose();
	}
	
	public static string[] GetFileListByPath(string path)
	{
		if(!Directory.Exists(path))
		{
			return null;
		}
		DirectoryInfo directory = new DirectoryInfo(path);
		FileInfo[] files = directory.GetFiles();
		// A missing folder and an empty folder both return null rather than an empty array, so
		// callers must check for null; only top-level file names are returned, not full paths.
		if(files.Length <=0)
		{
			return null;
		}
		string[] fileList = new string[files.Length];
        for (int i = 0; i < files.Length; i++)
        {
            fileList[i] = files[i].Name;
        }
		
		return fileList;
	}
	
	/// <summary>
	/// 	加载文本文档内容
	/// </summary>
	/// <returns>The file.</returns>
	/// <param name="path">Path.</param>
	public static string GetTxtFileContent(string path)
	{
		FileStream fileStream = File.OpenRead(path);
		byte[] bytes = new byte[fileStream.Length];
		fileStream.Read(bytes,0,bytes.Length);
		string data = System.Text.Encoding.Default.GetString(bytes);
		fileStream.Close();
		fileStream.Dispose();
		return data;
	}
	
	public static BinaryWriter CreateFileWithBinary(string path)
	{
        FileStream fileStream = new FileStream(path, FileMode.Create);
		return new BinaryWriter(fileStream);
	}
	
	
	public static FileStream getFileStream(string path)
	{
		if(!File.Exists(path))
		{
			return null;
		}
		return File.OpenRead(path);
	}
	
	
	public static byte[] getFileBinaryData(string path){
		byte[] buf = null;
		
		
		// On Android the path is read through WWW, and the loop spins until that request
		// completes; on other platforms a missing file leaves the result null.
		if(Application.platform == RuntimePlatform.Android)
		{
			WWW www = new WWW(path);
			while(!www.isDone){}
			buf = www.bytes;
			www.Dispose();
		}else
		{
			if ( File.Exists(path))
			{
				FileStream fs = File.OpenRead(path);
				buf = new byte[fs.Length];
				fs.Read(buf,0,buf.Length);
				fs.Close();
				fs.Dispose();
			}
		}
		
		return buf;
	}
}
