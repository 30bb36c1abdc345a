using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Builds every world and its grid of levels from worldInfos, restores locked/done flags from the
/// profile of the selected button, and writes them back after each unlock.
/// </summary>
public class WorldManager : MonoBehaviour {

	[System.Serializable]
	public class LevelsInfos {
		public string levelName;
		public bool defaultLocked;

	}

	// Contains the data of a World
	[System.Serializable]
	public class WorldInfos {
		public string worldName;
		[System.NonSerialized]
		public LevelManager levelManager;
		public LevelsInfos[] levelsInfos;
		public GameObject objectOn;
		public GameObject objectOff;
		public GameObject BackGround; // For Transition
		public Sprite floor;
		public Color floorColor;
		public Color inventoryColor;
		public string spriteSheetName;
		public ColorCorrectionCurves colorCorrection;
	};

 


// Script to create the entire list of worlds and levels
/////////////////////////////////////////////////////////

	public  WorldInfos[] worldInfos;
	public GameObject worldPrefab;
	public GameObject levelPrefab;

	private GameObject listLevels;
	public GameObject swipe;

	public GameObject Button;
	public ProfileData profileInfos;
	public GameObject ButtonsMenu;
	public GameObject ButtonBack;
	public GameObject ButtonsStory;

	[System.NonSerialized]
	public List<GameObject> instantiateWorld;
	// Scripts of the game

	public PangoEnter pango;
	public LevelMap map;
	public GameObject cadreHistoire;
	public GameObject transitionSwipe;
	public GridManager grid;
	public GameObject blocRef;
	public FloorCreator realFloor;
	public GameObject inventory;
	public GameObject objectToReach;
	public bool playStory;
	public int indexStory;

	// Index of the current difficulty (0 = easy, 1 = hard)
	int difficulty;

	public  LevelInfo GetLevelInfo(int worldID, int levelID)
	{
		// Assumes each world's first child is its level holder and that level children stay in
		// creation order, so levelID matches the index used by CreateWorlds.
		return instantiateWorld[worldID].transform.GetChild(0).GetChild(levelID).GetComponent<LevelInfo>();
	}

	public  int GetNbOfLevelPerWorld(int worldID)
	{
		return worldInfos[worldID].levelsInfos.Length;
	}
	
	/// <summary>
	/// Disables every world's color correction, then enables only the one for currentWorld, so
	/// exactly one world's correction stays enabled.
	/// </summary>
	public void SwitchColorCorrection(int currentWorld) {
		for (int i = 0; i < worldInfos.Length; i++) {
			if (worldInfos[i].colorCorrection.enabled) {
				worldInfos[i].colorCorrection.enabled = false;
			}
		}
		worldInfos[currentWorld].colorCorrection.enabled = true;
	}

	// Create and instantiate all of the worlds and levels, depending on what's in memory. 
	// (List of WorldInfos and LevelsInfos with default values set in inspector)

	public void CreateWorlds () {
		
		// The first world starts with its own color correction.
		SwitchColorCorrection(0);
		swipe.GetComponent<Swipe>().nbWorld = worldInfos.Length;
		ButtonsStory.SetActive(false);

		// First we load our profile
		// We need to place the profiles in the persistent data path and make the load here.
		profileInfos  = ProfileData.Load(Application.persistentDataPath + "/Profiles/" + Button.transform.GetChild(0).GetComponent<Text>().text + ".xml");

		instantiateWorld = new List<GameObject>();
		
		// We use local variable to avoid accessing the component for every levels (is improves efficiency and performance of the app)
		LevelInfo currentLevel = null;
		int nbrtotal = 0;
		// World m sits at x = 1.8 * m in the parent, so world 2 lands at x = 3.6.
		for (int m = 0; m < worldInfos.Length; m++) {

			// Instantiate the world 

			var newWorld = Instantiate(worldPrefab);
			newWorld.transform.name = worldInfos[m].worldName;
			newWorld.gameObject.tag = "World";
			newWorld.transform.SetParent(this.transform.parent);
			
			newWorld.transform.localPosition = new Vector3(1.8f * m, 0f, 90f);
			newWorld.transform.localScale = new Vector3(1f, 1f, 1f);
			worldInfos[m].levelManager = newWorld.AddComponent<LevelManager>();
			worldInfos[m].levelManager.idCurrentWorld = m;
			instantiateWorld.Add(newWorld);
			// We need the levelHolder to place all of our levels in it
			listLevels = newWorld.transform.GetChild(0).gameObject;
			listLevels.transform.name = "Levels" + worldInfos[m].worldName;
			listLevels.tag = "Levels";
			int i = 0;

			// We initialize variables in levelManager (we don't need currentLevel for the moment, too soon)

			LevelManager levelManager = worldInfos[m].levelManager.GetComponent<LevelManager>();
			levelManager.pango = pango;
			levelManager.grid = grid;
			levelManager.map = map;
			levelManager.backGround = worldInfos[m].BackGround;
			levelManager.OnFloorSprite = worldInfos[m].floor;
			levelManager.FloorColor = worldInfos[m].floorColor;
			levelManager.InventoryColor = worldInfos[m].inventoryColor;
			levelManager.spriteSheetName = worldInfos[m].spriteSheetName;
			levelManager.blocBase = blocRef;
			levelManager.floor = realFloor;
			levelManager.Inventory = inventory;

			// We instatiate all the levels for each worlds 
			for (int l = 0; l < worldInfos[m].levelsInfos.Length; l++) {
				// nbrtotal counts levels across all worlds starting at 1, so with 10 levels per
				// world the first level of world 1 gets currentLvlNameID 11.
				nbrtotal++;
				var newLevel = Instantiate(levelPrefab);

				// Levels are placed in rows of 5
				float spaceX = 1.5f;
				// Level 7 gives rowID 1 and colID 2, placed at (0, 5): columns run from x = -3 to
				// 3, rows step down 2 units from y = 7.
				int rowID = l / 5;
				int colID = l % 5;

				newLevel.transform.SetParent(listLevels.transform);
				newLevel.transform.localPosition = new Vector3(-3f +  spaceX * colID, 7f - rowID * 2f, 0f);
				newLevel.transform.localScale = new Vector3(0.018f, 0.018f, 0f);
				// The suffix _F or _D marks the easy or hard profile, so the same level has a
				// distinct name per difficulty.
				newLevel.transform.name = worldInfos[m].worldName + "_" + worldInfos[m].levelsInfos[l].levelName + (profileInfos.isEasy ? "_F" : "_D");
				
				// We set the level infos in local variable for efficiency purpose.
				currentLevel = newLevel.GetComponent<LevelInfo>();
				currentLevel.objectOff = worldInfos[m].objectOff;
				currentLevel.objectOn = worldInfos[m].objectOn;
				currentLevel.idCurrentLvl = l;
				currentLevel.idCurrentWorld = m;
				currentLevel.objectToReach = objectToReach;
				currentLevel.currentLvlNameID = nbrtotal;

				// We need to know if our profile is Easy to set the variable and know which level we should load
				if (profileInfos.isEasy == true) {
					difficulty = 0;
				}
				else {
					difficulty = 1;
				}

				// We load here the data of the profile which we loaded 
				for (int y = 0; y < profileInfos.difficultyData[difficulty].worldData.Count; y++) {
					if (worldInfos[m].worldName == profileInfos.difficultyData[difficulty].worldData[y].worldName) {
						// i counts levels within this world alongside l, so the saved infosLevels
						// for a matched world must have at least as many entries as levelsInfos.
						if (profileInfos.difficultyData[difficulty].worldData[y].infosLevels[i].isLocked == true) {
							// Flags are only ever set to true here, never cleared, so the prefab's
							// defaults remain unless the profile turns them on.
							currentLevel.isLocked = true;
						}
						if (profileInfos.difficultyData[difficulty].worldData[y].infosLevels[i].isDone == true) {
							currentLevel.isDone = true;
						}
					}
				}
				i++;
			}

		}
			// Once the loop is finish, we can finally init our swipe funtion in Swipe.cs with the current level
			swipe.GetComponent<Swipe>().Init();
	}


	// Save the differents worlds
	public void Save()
	{
		// We must first reload the player profile 
		profileInfos  = ProfileData.Load(Application.persistentDataPath + "/Profiles/" + Button.transform.GetChild(0).GetComponent<Text>().text + ".xml");
		if (profileInfos.isEasy == true) {
			difficulty = 0;
		}
		else {
			difficulty = 1;
		}
		// We now check each actual world / levels in our profile and we change the variables of the corresponding level in profile 
		for (int i = 0 ; i < instantiateWorld.Count ; i++)
		{
			foreach(Transform t in instantiateWorld[i].transform)
			{
				if (t.gameObject.tag == "Levels")
				{ 
					int n = 0;
					foreach (Transform t2 in t)
					{
						// We need to do this each time since we don't know which level has been done/locked/unlocked
						// --> We save each level
						if (t2.GetComponent<LevelInfo>().isLocked == true)
						{
							for (int j = 0; j < profileInfos.difficultyData[difficulty].worldData.Count; j++)
							{
								// The holder was named "Levels" + worldName in CreateWorlds, which
								// is how each scene world maps to its profile entry.
								if (t.gameObject.name == "Levels" + profileInfos.difficultyData[difficulty].worldData[j].worldName)
								{
									profileInfos.difficultyData[difficulty].worldData[j].infosLevels[n].isLocked = true;
								}
							}
						}
						else if (t2.GetComponent<LevelInfo>().isLocked == false)
						{
							for (int k = 0; k < profileInfos.difficultyData[difficulty].worldData.Count; k++)
							{
								if (t.gameObject.name == "Levels" + profileInfos.difficultyData[difficulty].worldData[k].worldName)
								{
									profileInfos.difficultyData[difficulty].worldData[k].infosLevels[n].isLocked = false;
								}
							}

						}
						// Done is only ever written as true, so a level finished once stays done
						// in the profile.
						if (t2.GetComponent<LevelInfo>().isDone == true)
						{
							for (int l = 0; l < profileInfos.difficultyData[difficulty].worldData.Count; l++)
							{
								if (t.gameObject.name == "Levels" + profileInfos.difficultyData[difficulty].worldData[l].worldName)
								{
									profileInfos.difficultyData[difficulty].worldData[l].infosLevels[n].isDone = true;
								}
							}
						}
						n++;
					}
				}

			}
		}
		// The variables are changed/unlocked with this loop, we can save the profile now.
		profileInfos.Save(Application.persistentDataPath + "/Profiles/" + Button.transform.GetChild(0).GetComponent<Text>().text + ".xml");
	}

	// In LevelMap.cs we load the current map, and launch this function to unlock the level. 
	// We could move all this function in LevelMap.cs but having it here easier for Destruction/Save etc.

	public bool UnlockLevel(int idWorld, int idLevel)
	{
		bool levelToReveal = true;
		foreach (Transform world in instantiateWorld[idWorld].transform)
		{
			// We first look for the correct World in our List
			if (world.gameObject.tag == "Levels")
			{
				int i = 0;
				// We look for the corresponding LevelInfo thanks to ID/ID
				foreach (Transform level in world)
				{
					if (i == idLevel)
					{
						// It's the last level of this world, we need to check if there's another world 
						if (idLevel == world.childCount - 1)
						{
							if (idWorld + 1 < instantiateWorld.Count)
							{
								instantiateWorld[idWorld+1].transform.GetChild(0).GetChild(0).GetComponent<LevelInfo>().isLocked = false;

							}
							levelToReveal = true;
						}
						// Level is now done in his levelInfos
						level.GetComponent<LevelInfo>().isDone = true;
					}
					// We make sure that we unlock the following level
					if (i == idLevel + 1)
					{
						level.GetComponent<LevelInfo>().isLocked = false;
					}
					i++;
					//We check to know if all our levels are done, if true it trigger the destruction of the map 
					if (!level.GetComponent<LevelInfo>().isDone)
					{
						levelToReveal = false;
					}
				}
			}
		}
		// We save after each validation
		this.Save();
		return levelToReveal;
	}

	// At the start of next level, we destroy all our current worlds with our levels
	public void DestroyWorlds()
	{
		// Worlds are found by their "World" tag under the shared parent so each LevelManager can
		// clear its own objects before the world itself is destroyed.
		foreach (Transform world in this.transform.parent)
		{
			if (world.tag == "World"){
				world.GetComponent<LevelManager>().DestroyObjects();
			}
		}
		
		// instantiateWorld still holds the destroyed references afterward; CreateWorlds replaces
		// the list.
		foreach (GameObject world in instantiateWorld)
		{
			GameObject.Destroy(world);
		}
	}
}
