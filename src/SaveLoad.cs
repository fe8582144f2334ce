 /*
  * Keeps the single SaveData in the static Data field and stores it with BinaryFormatter in a file
  * under Application.persistentDataPath. Load reads the file only while Data is null and creates a
  * default file on first run. Save overwrites the file with the current Data.
  * VersionDeserializationBinder limits which type a file may name.
  */
 using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Runtime.Serialization;
using System.Reflection;
 
public class SaveLoad{
	
	public static SaveData Data;
	
	public static string currentFilePath = "SaveData.cjc";

	public static void Save()
	{
		Save(currentFilePath);
	}
	
	public static void Save(string filePath){
		filePath = Path.Combine(Application.persistentDataPath, filePath);

		// FileMode.Create truncates, so each Save replaces the whole file.
		Stream stream = File.Open(filePath, FileMode.Create);
		BinaryFormatter bin = new BinaryFormatter();
		bin.Binder = new VersionDeserializationBinder(); 
		bin.Serialize(stream, Data);
		stream.Close();
	}
	public static void Load()
	{
		Load(currentFilePath);
	}
	public static void Load(string filePath)
	{
		// Later calls return at once, so in-memory changes are never replaced by a reload.
		if (Data != null)
			return;


		Data = new SaveData();

		filePath = Path.Combine(Application.persistentDataPath, filePath);

		// First run: a default SaveData is written so the Deserialize below has content to read.
		// filePath is rooted now, and Path.Combine keeps a rooted path, so Save writes this file.
		if (!File.Exists(filePath))
		{
			Stream stream = File.Create(filePath);
			stream.Close();
			Save (filePath);
		}

		Stream str = File.Open(filePath, FileMode.Open);
		BinaryFormatter bf = new BinaryFormatter ();
		bf.Binder = new VersionDeserializationBinder(); 
		try
		{
			// If this throws, Data keeps the fresh default, and the exception propagates after the
			// stream closes.
			Data = (SaveData)bf.Deserialize (str);
		}
		finally
		{
			str.Close ();
		}
	}
	
}

public sealed class VersionDeserializationBinder : SerializationBinder 
{ 
    public override System.Type BindToType( string assemblyName, string typeName )
    { 
        // Any named type other than SaveData is rejected with an exception.
        if ( !string.IsNullOrEmpty( typeName ) && typeName != typeof(SaveData).FullName )
        {
            throw new SerializationException( "Unexpected type in save file: " + typeName );
        }

        if ( !string.IsNullOrEmpty( assemblyName ) && !string.IsNullOrEmpty( typeName ) ) 
        { 
            System.Type typeToDeserialize = null; 

            // The assembly recorded in the file is replaced by the running one, so SaveData still
            // resolves after the assembly name changes.
            assemblyName = Assembly.GetExecutingAssembly().FullName; 

            // The following line of code returns the type. 
            typeToDeserialize = System.Type.GetType( string.Format( "{0}, {1}", typeName, assemblyName ) ); 

            return typeToDeserialize; 
        } 

        return null; 
    } 
} 
