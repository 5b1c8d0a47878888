/*
 * Thin wrappers over StreamReader and StreamWriter for whole-file writes, reads and line appends.
 * Missing files are logged and give null, and empty input is logged and ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
 
public class TextFileHandler
{
	/// <summary>
	/// Replaces any existing content; the file is created if absent.
	/// </summary>
	public void Write( string fileName, string line)
	{
		using (StreamWriter file = new StreamWriter(fileName))
		{
			file.WriteLine(line);
		}
	}
	public void Write( string fileName, List<string> lines)
	{
		using (StreamWriter file = new StreamWriter(fileName))
		{
			foreach(string line in lines)	
				file.WriteLine(line);
		}
	}
 
	public string ReadAll(string fileName)
	{
		if ( !File.Exists(fileName) )
		{
			DebugLog.Log("File Not Found : " + fileName);
			return null;
		}
 
		string ret = null;
		using (StreamReader reader = new StreamReader(fileName))
		{
			ret = reader.ReadToEnd();
		}
		return ret;
	}
 
 
	/// <summary>
	/// Line terminators are stripped; an empty file gives an empty list and a missing one gives
	/// null.
	/// </summary>
	public List<string> ReadLines(string fileName)
	{
		if ( !File.Exists(fileName) )
		{
			DebugLog.Log("File Not Found : " + fileName);
			return null;
		}
 
		List<string> lines = new List<string>();
		using (StreamReader file = new StreamReader(fileName))
		{
			string line = null;
			while ((line = file.ReadLine()) != null)
			{
				lines.Add(line);
			}
		}
		return lines;
	}
 
	public void Append(string fileName, string line)
	{
		if( string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(line) )
		{
			DebugLog.Log("File name or line null!");
			return;
		}

		// A missing file is created by a plain writer; an existing one is opened in append mode.
		if(!File.Exists(fileName))
		{
			using (StreamWriter file = new StreamWriter(fileName))
			{
				file.WriteLine(line);
			}
			return;
		}	
		using (StreamWriter file = new StreamWriter(fileName, true))
		{
			file.WriteLine(line);
		}

	}
}
