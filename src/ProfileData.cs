using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// A player's progress, saved as XML: for each difficulty (0 easy, 1 hard), the worlds with the locked
/// and done flags of their levels.
/// </summary>
public class ProfileData {
    public class DifficultyData
    {
        public List<WorldData> worldData = new List<WorldData>();
    }

    public class WorldData
    {
        public string worldName;
        public InfosLevel[] infosLevels;
    }

    public class InfosLevel
    {
        public bool isLocked;
        public bool isDone;
    }

    public bool isEasy = true;
    public DifficultyData[] difficultyData = { new DifficultyData(), new DifficultyData() };

    /// <summary>
    /// A profile that doesn't exist yet is a new player's: easy, with no world saved yet.
    /// </summary>
    public static ProfileData Load(string path)
    {
        if (!File.Exists(path))
        {
            return new ProfileData();
        }
        using (FileStream stream = File.OpenRead(path))
        {
            return (ProfileData)new XmlSerializer(typeof(ProfileData)).Deserialize(stream);
        }
    }

    public void Save(string path)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        using (FileStream stream = File.Create(path))
        {
            new XmlSerializer(typeof(ProfileData)).Serialize(stream, this);
        }
    }
}
