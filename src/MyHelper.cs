using UnityEngine;
using System.IO;

public enum Target
{
	Resources,
	DataPath,
	URL,
	localOther
}

public class MyHelper : MonoBehaviour {

	/// <summary>
	/// Reads the text the same way Reader does, then splits it.
	/// </summary>
	public static string[] ReaderToArray(Target target, string locator, string seperator) {
		
		string readFromString = string.Empty;
		
		if(target == Target.Resources) {
			TextAsset readFrom = (TextAsset)Resources.Load(locator, typeof(TextAsset));
			if(readFrom != null) readFromString = readFrom.text;
		}
		else if (target == Target.DataPath) {
			string path = Application.persistentDataPath + "/" + locator;
			if(File.Exists(path)) {
				StreamReader sr = new StreamReader(path);
				readFromString = sr.ReadToEnd();
				sr.Close();
			}
			else {
				Debug.Log("___________ File does not exist");
			}
		}
		else if (target == Target.URL) {
			WWW www = new WWW(locator);
			while(!www.isDone) {}
			readFromString = www.text;
		}
		else if (target == Target.localOther) {
			string path = locator;
			if(File.Exists(path)) {
				StreamReader sr = new StreamReader(path);
				readFromString = sr.ReadToEnd();
				sr.Close();
			}
			else {
				Debug.Log("___________ File does not exist");
			}
		}
		
		string[] readTo = new string[1];
		if(seperator != string.Empty) {
			// Only the first character is used, so a separator of ", " splits on ',' alone. "a,,b"
			// gives three entries, the middle one empty.
			readTo = readFromString.Split(seperator[0]);// seperator is converted to 'char' (1st char of the seperator string) to make it readable
		}
		else {
			// An empty separator returns a single element holding the whole text.
			readTo[0] = readFromString;
		}
		
		return readTo;
	}
	
	/// <summary>
	/// Handles Resources, DataPath and localOther. Any other target returns the empty string.
	/// </summary>
	public static string Reader(Target target, string locator) {
		
		string readFromString = string.Empty;
		
		if(target == Target.Resources) {
			TextAsset readFrom = (TextAsset)Resources.Load(locator, typeof(TextAsset));
			if(readFrom != null) readFromString = readFrom.text;
		}
		else if (target == Target.DataPath) {
			string path = Application.persistentDataPath + "/" + locator;
			if(File.Exists(path)) {
				StreamReader sr = new StreamReader(path);
				readFromString = sr.ReadToEnd();
				sr.Close();
			}
			else {
				Debug.Log("___________ File does not exist");
			}
		}
		else if (target == Target.localOther) {
			string path = locator;
			if(File.Exists(path)) {
				StreamReader sr = new StreamReader(path);
				readFromString = sr.ReadToEnd();
				sr.Close();
			}
			else {
				Debug.Log("___________ File does not exist");
			}
		}
		
		
		return readFromString;
		
	}
	
	/// <summary>
	/// The path is built under persistentDataPath for DataPath or used as given for localOther. A
	/// missing directory is created first, and File.WriteAllText replaces any existing file.
	/// </summary>
	public static void Write(Target target, string locator, string fileName, string strToWrite) {
		
		string path = string.Empty;
		
		if(target == Target.DataPath) {
			path = Application.persistentDataPath + "/" + locator;
		}
		else if(target == Target.localOther) {
			path = locator;
		}
		
		if(Directory.Exists(path)) {
			File.WriteAllText(path + "/" + fileName, strToWrite);
		}
		else {
			Directory.CreateDirectory(path);
			File.WriteAllText(path + "/" + fileName, strToWrite);
		}
		
	}
	
}
