/*
 * Checks that SaveLoad and C_Storage persist to a fresh save folder. The first read creates the
 * file with defaults, changes survive dropping the in-memory Data, and a file holding another
 * serialized type is refused.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class SaveFileTests
{
	[Fact]
	public void FirstLoadWritesDefaultsAndLaterRunsReadChangesBack()
	{
		string folder = TestGame.NewSaveFolder();
		EngineHost.Reset();
		C_Storage storage = new GameObject("storage").AddComponent<C_Storage>();

		Assert.Equal(0, storage.GetTotalSouls());
		Assert.True(File.Exists(Path.Combine(folder, SaveLoad.currentFilePath)));
		storage.ChangeTotalSouls(25);
		storage.ChangeBestScore(40);

		// Clearing Data makes the getters read the file back instead of the in-memory copy.
		SaveLoad.Data = null;
		Assert.Equal(25, storage.GetTotalSouls());
		Assert.Equal(40, storage.GetBestScore());
		Assert.True(storage.GetSoundIsOn());

		// A file of another name is made with the defaults in the same folder.
		SaveLoad.Data = null;
		SaveLoad.Load("other.cjc");
		Assert.True(File.Exists(Path.Combine(folder, "other.cjc")));
		Assert.Equal(0, SaveLoad.Data.TotalSouls);
	}

	[Fact]
	public void BinderRefusesAFileHoldingAnotherType()
	{
		string folder = TestGame.NewSaveFolder();
		// A BinaryFormatter file holding a List<int> must make Load throw SerializationException
		// rather than accept it.
		using (Stream stream = File.Create(Path.Combine(folder, SaveLoad.currentFilePath)))
			new BinaryFormatter().Serialize(stream, new System.Collections.Generic.List<int> { 1 });

		Assert.Throws<SerializationException>(() => SaveLoad.Load());
	}
}
