/*
 * Holds the player's saved status and the game's state, and moves the game between new game, in
 * level and game over by toggling the camera scaling, wave and playing flags together. Player
 * status is loaded in Start before the menu and visuals are refreshed from it. It is saved as
 * Base64-encoded JSON in a binary file, including on quit. Level loss is broadcast as "LevelLost"
 * for listeners such as the main menu.
 */
using System.IO;
using System.Text;

using UnityEngine;

public class GameplayController : MonoBehaviour {

	public static GameplayController instance;

	public PlayerStatus playerStatus;

	public GameState gameState;
	public bool isPlaying;

	public bool showDevGUI;

	public bool rewardedAdContinueWasUsedInGame = false;

	private string gameDataFileName = "data.json";
	private string gameDataBinaryFileName = "binaryData.bin";

	public int NUMBER_OF_LIFES = 3;

	void Awake () {
		if (instance == null) {
			instance = this;
		}

		Application.targetFrameRate = 60;
	}

	void Start () {
		// Loading must come before the refresh calls below, which read coins and equipped item ids
		// from playerStatus.
		ResetSettings ();
		LoadPlayerStatus ();

		MainMenuController.instance.RefreshRecordAndCoins ();
		EyeVisuals.instance.SetEyeVisuals (ShopUI.instance.GetItem (playerStatus.currentEyeItemId));
		EyeVisuals.instance.SetSkinVisuals (ShopUI.instance.GetItem (playerStatus.currentSkinItemId));
		WeaponVisuals.instance.SetWeaponVisuals (ShopUI.instance.GetItem (playerStatus.currentWeaponItemId));
	}

	public void ResetSettings () {
		gameState = GameState.NewGame;
		rewardedAdContinueWasUsedInGame = false;
	}

	public void StartGame () {
		gameState = GameState.InLevel;

		Messenger.Broadcast ("StartGame");

		CameraController.instance.ScalingIsRunning = true;
		GameUI.instance.WavesAreRunning = true;
		isPlaying = true;
		System.GC.Collect ();
	}

	public void LevelLost (GameOverType gameOverType) {
		gameState = GameState.GameOver;

		EnemiesGenerator.instance.ActivationBugContainer (false);
		WaveController.instance.StopWaves ();
		Messenger.Broadcast ("LevelLost");

		CameraController.instance.ScalingIsRunning = false;
		GameUI.instance.WavesAreRunning = false;

		GameOverGUI.instance.ShowGameOver (gameOverType);
	}

	public void YouWin () {
		CameraController.instance.ScalingIsRunning = false;

		StartCoroutine (GameUI.instance.WinAnim ());
		// A win plays the win animation, then ends the level as a loss with the default game-over
		// type after three seconds.
		this.Invoke (() => LevelLost (default (GameOverType)), 3f);
	}

	/// <summary>
	/// Flips each flag rather than setting it, so a second call resumes. This only works if the
	/// three flags already agree.
	/// </summary>
	public void Pause () {
		CameraController.instance.ScalingIsRunning = !CameraController.instance.ScalingIsRunning;
		GameUI.instance.WavesAreRunning = !GameUI.instance.WavesAreRunning;
		isPlaying = !isPlaying;
	}

	public void AddCoins (int coins) {
		playerStatus.numberOfCoins += coins;

		// Fires whenever the total is at least 100 after adding, not only when it first crosses
		// that value.
		if (playerStatus.numberOfCoins >= 100) {
			GPGSController.instance.Record100CoinsEvent ();
		}
	}

	public void LoadPlayerStatus () {
		var filePath = Path.Combine (Application.persistentDataPath, gameDataFileName);
		var binaryFilePath = Path.Combine (Application.persistentDataPath, gameDataBinaryFileName);

		// The binary file takes precedence. It holds one length-prefixed string
		// (BinaryReader.ReadString) that is Base64 of UTF-8 JSON. The plain JSON file is read only
		// when no binary file exists.
		if (File.Exists (binaryFilePath)) {
			string data;
			using (BinaryReader reader = new BinaryReader (File.OpenRead (binaryFilePath))) {
				data = reader.ReadString ();
				reader.Close ();
			}

			byte[] dataBytes = System.Convert.FromBase64String (data);
			string decodedJson = Encoding.UTF8.GetString (dataBytes);

			playerStatus = JsonUtility.FromJson<PlayerStatus> (decodedJson);

			Debug.Log (string.Empty);
		} else
		if (File.Exists (filePath)) {
			var rawData = new StreamReader (filePath);
			var jsonData = rawData.ReadToEnd ();
			rawData.Close ();

			playerStatus = JsonUtility.FromJson<PlayerStatus> (jsonData);
		} else {
			Debug.Log ("Cannot load game data!");
			// With no save at all, free shop items are unlocked and default items equipped, then
			// saved at once so the next load finds the binary file.
			playerStatus = new PlayerStatus ();
			playerStatus.unlockedItems = ShopUI.instance.GetAllFreeItems ();
			playerStatus.currentEyeItemId = 1;
			playerStatus.currentSkinItemId = 101;
			playerStatus.currentWeaponItemId = 200;
			SavePlayerStatus ();
		}
	}

	public void SavePlayerStatus () {
		var filePath = Path.Combine (Application.persistentDataPath, gameDataBinaryFileName);
		var json = JsonUtility.ToJson (playerStatus);

		if (!File.Exists (filePath)) {
			FileStream file = File.Create (filePath);
			file.Close ();
		}
		// FileMode.Create truncates any existing file, so each save replaces the whole record.
		// BinaryWriter.Write(string) adds the length prefix that LoadPlayerStatus reads back.
		using (BinaryWriter writer = new BinaryWriter (File.Open (filePath, FileMode.Create))) {
			var dataBytes = Encoding.UTF8.GetBytes (json);
			string encodedJson = System.Convert.ToBase64String (dataBytes);

			writer.Write (encodedJson);
			writer.Close ();
		}
		Debug.Log ("File saved   " + filePath);
	}

	private void OnApplicationQuit () {
		SavePlayerStatus ();
	}
}
