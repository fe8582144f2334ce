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
		// The name is appended as is, with no separator. Load builds the path the same way, so
		// both reach the same file.
		filePath = Application.persistentDataPath + filePath;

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
		// Only the first call reads the file; every later Load returns at once, so the many Load
		// calls in C_Storage cost nothing.
		if (Data != null)
			return;


		Data = new SaveData();

		filePath = Application.persistentDataPath + filePath;

		// First run: a default SaveData is written so the Deserialize below has content to read.
		if (!File.Exists(filePath))
		{
			Stream stream = File.Create(filePath);
			stream.Close();
			Save ();
		}

		Stream str = File.Open(filePath, FileMode.Open);
		BinaryFormatter bf = new BinaryFormatter ();
		bf.Binder = new VersionDeserializationBinder(); 
		Data = (SaveData)bf.Deserialize (str);
		str.Close ();
	}
	
}

/// <summary>
/// Accepts only SaveData type names and rebinds them to the running assembly, so a file from
/// another build still resolves.
/// </summary>
public sealed class VersionDeserializationBinder : SerializationBinder 
{ 
    public override System.Type BindToType( string assemblyName, string typeName )
    { 
        if ( !string.IsNullOrEmpty( typeName ) && typeName != typeof(SaveData).FullName )
        {
            throw new SerializationException( "Unexpected type in save file: " + typeName );
        }

        if ( !string.IsNullOrEmpty( assemblyName ) && !string.IsNullOrEmpty( typeName ) ) 
        { 
            System.Type typeToDeserialize = null; 

            // The assembly name stored in the file is replaced with the running one.
            assemblyName = Assembly.GetExecutingAssembly().FullName; 

            // The following line of code returns the type. 
            typeToDeserialize = System.Type.GetType( string.Format( "{0}, {1}", typeName, assemblyName ) ); 

            return typeToDeserialize; 
        } 

        // Null lets the formatter fall back to its own type lookup.
        return null; 
    } 
} 
