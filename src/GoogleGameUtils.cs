/*
 * Wraps Google Play Games sign-in, achievements and cloud saves. Authenticate activates the
 * platform that the other calls cast Social.Active to. Saving and loading share one asynchronous
 * chain: a picker or a direct open leads to SavedGameOpened. Steered by the shared mSaving flag,
 * that method either commits the bytes of the local pdata.assets file or reads the cloud bytes
 * into player data. A progress indicator appears once the save is open and is hidden when the
 * write or read callback finishes.
 */
using System;
using System.IO;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

public class GoogleGameUtils {
	/// <summary>
	/// Stays true while sign-in is pending, so a second Authenticate call in that window is
	/// ignored.
	/// </summary>
	private static bool mAuthenticating = false;
	/// <summary>
	/// Sets the direction of the shared callbacks: true commits local data and false reads cloud
	/// data; SaveToCloud or LoadFromCloud sets it before opening.
	/// </summary>
	private static bool mSaving = false;
	/// <summary>
	/// Once captured, the image is reused by later saves, because SavedGameOpened only captures a
	/// new one when this is null.
	/// </summary>
	private static Texture2D mScreenImage;

	/// <summary>
	/// While this holds the sentinel name, SaveToCloud shows the picker. After a write or a first
	/// load it holds the real cloud filename, so SaveToCloud(autoFileName) then opens that save
	/// directly.
	/// </summary>
	public static string autoFileName = "autoSaveFile";

	/// <summary>
	/// When this is true at a successful sign-in, it is cleared and achievements are pushed and
	/// their screen shown, once.
	/// </summary>
	public static bool requestAchivement = false;
	public static bool requestBackup = false;

	public static void Authenticate()
	{
		if(Authenticated || mAuthenticating)
		{
			Debug.LogWarning ("Ignoring repeated call to Authenticate().");
			return;
		}

		PlayGamesPlatform.DebugLogEnabled = true;

		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
			.EnableSavedGames() // Enables saved games
			.Build();
		
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate();

		mAuthenticating = true;
		Social.localUser.Authenticate((bool success)=>{
			mAuthenticating = false;


			if(success)
			{
				Debug.Log ("Login successful!");

				// Records that the player has signed in with Play Games; it is written only on the
				// first success.
				if(PlayerPrefs.GetInt("useGameplay",0) == 0)
				{
					PlayerPrefs.SetInt("useGameplay",1);
					PlayerPrefs.Save();
				}

				if(requestAchivement)
				{
					requestAchivement = false;
					flushAchivement();
					showAchimentUI();
				}
			}
			else
			{
				Debug.LogWarning ("Failed to sign in with Google Play Games.");
			}
		});
	}

	/**Increments the specified achievement by the specified number of steps. */
	public static void IncrementAchievement(string achId,int steps)
	{
		// The cast holds only after Authenticate has activated PlayGamesPlatform; the null
		// callback discards the result.
		PlayGamesPlatform playGames = (PlayGamesPlatform)Social.Active;

		playGames.IncrementAchievement(achId,steps,null);
	}

	/**Unlocks the specified achievement.  Achievement will not be unlocked<br> if it is already unlocked or hidden.  Does nothing if user is not authenticated. */
	public static void UnlockAchievement(string achId,float progress=100f)
	{

		// Progress is a percentage, so the default of 100 unlocks the achievement.
		Social.ReportProgress(achId,progress,null);
	}

	/**Returns true if the user has logged in and authenticated with Google<br> Play Games services. */
	public static bool Authenticated
	{
		get { return Social.Active.localUser.authenticated; }
	}

	public static void showAchimentUI()
	{
		Social.ShowAchievementsUI();
	}

	public static void flushAchivement()
	{
		if(!Authenticated)
		{
			return;
		}

		// A negative stored value unlocks outright. Otherwise progress is value over target,
		// capped at 1, so 3 of 4 reports 75; for id 18 the value is the count of set bits of its
		// mask, as the achievement screen shows it. The index must match both arrays.
		for(int i = 0; i< lormeRel.PlayerData.mAchiveValues.Length; i++)
		{
			if(lormeRel.PlayerData.getAchiveValues(i) < 0)
			{
                UnlockAchievement(GPGSIds.achivementList [i]);
			}else
			{
				float progress = (float)lormeRel.PlayerData.getAchiveProgress(i)/ (float)Config.mAchives[i].Values;
				if(progress > 1f)
					progress = 1f;
				UnlockAchievement(GPGSIds.achivementList[i],progress*100f);
			}
		}
	}

	public static void LoadFromCloud()
	{
		Debug.Log("Loading game progress from the cloud.");

		mSaving = false;

		//open up game
		ISavedGameClient client = ((PlayGamesPlatform)Social.Active).SavedGame;
		// The picker shows up to four saves and offers neither create nor delete; the choice
		// arrives in SavedGameSelected.
		client.ShowSelectSavedGameUI("Select saved game to load",
			4, false, false, SavedGameSelected);
	}

	public static void SaveToCloud(string filename)
	{
		if(Authenticated)
		{

			Debug.Log("Saving progress to the cloud...");

			mSaving = true;

			// Here the picker allows creating and deleting, so the player can choose a new slot;
			// any other name skips the picker.
			if(filename == "autoSaveFile")
			{
				ISavedGameClient client = ((PlayGamesPlatform)Social.Active).SavedGame;
				client.ShowSelectSavedGameUI("Save game data", 4, true, true, SavedGameSelected);
			}
			else
			{
			//save to selected file
				ISavedGameClient client = ((PlayGamesPlatform)Social.Active).SavedGame;
				// UseLongestPlaytime keeps whichever conflicting copy has the larger played time.
				client.OpenWithAutomaticConflictResolution(filename,
					DataSource.ReadCacheOrNetwork,
					ConflictResolutionStrategy.UseLongestPlaytime,
					SavedGameOpened);
			}
		}
	}

	public static void SavedGameSelected(SelectUIStatus status,
		ISavedGameMetadata game)
	{

		if (status == SelectUIStatus.SavedGameSelected)
		{
			// handle selected game save
			string filename = game.Filename;

			Debug.Log("opening saved game:  " + game);

			if(mSaving)
			{
				// Choosing a new slot gives an empty name, so one is built from the current time,
				// "save" followed by the ToBinary long.
				if (filename == null || filename.Length == 0)
				{
					filename = "save" + DateTime.Now.ToBinary();
				}
			}

			ISavedGameClient client = ((PlayGamesPlatform)Social.Active).SavedGame;
			client.OpenWithAutomaticConflictResolution(filename,
				DataSource.ReadCacheOrNetwork,
				ConflictResolutionStrategy.UseLongestPlaytime,
				SavedGameOpened);
		}
		else
		{
			// handle cancel or error
			Debug.LogWarning ("Error selecting save game: " + status);
		}
	}

	public static void CaptureScreenshot()
	{
		// ReadPixels copies the current screen into a 16-bit RGBA texture, and Apply uploads it
		// before encoding.
		mScreenImage = new Texture2D(Screen.width, Screen.height, TextureFormat.RGBA4444, false);
		mScreenImage.ReadPixels(new Rect(0, 0, Screen.width,
			Screen.height), 0, 0);
		mScreenImage.Apply();
		Debug.Log("Captured screen: " + mScreenImage);
	}

	public static void SavedGameOpened(SavedGameRequestStatus status,
		ISavedGameMetadata game)
	{
		if (status == SavedGameRequestStatus.Success) {
			// handle reading or writing of saved game.
			lormeRel.androidMethd.showProgress();

			if(mSaving) {

				if(mScreenImage == null)
				{
					CaptureScreenshot();
				}
				byte[] pngData = (mScreenImage != null) ? mScreenImage.EncodeToPNG() : null;

				Debug.Log("Saving to " + game);
				// The payload is the whole local pdata.assets file under Config.mWritePath, read
				// in one call.
				FileStream fileStream = FileUtils.getFileStream(Config.mWritePath+"pdata.assets");
				byte[] saveData = (fileStream != null) ? new byte[fileStream.Length] : new byte[0];
				int readLen = (fileStream != null) ? fileStream.Read(saveData,0,saveData.Length) : 0;

				if(fileStream != null)
					fileStream.Close();


				// Nothing read: the toast warns and nothing is committed, so the cloud copy stays.
				if(saveData.Length <= 0 || readLen <= 0)
				{
					lormeRel.androidMethd.showMobileToast("backup data faild");
					lormeRel.androidMethd.DisProgress();
					return;
				}

				// Played time is the span since the Unix epoch, so each later commit carries a
				// larger value and the newest copy wins conflicts.
				TimeSpan playedTime = DateTime.UtcNow - (new DateTime(1970,1,1,0,0,0,0));
				SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder()
					.WithUpdatedPlayedTime(playedTime)
						.WithUpdatedDescription("Saved Game at " + DateTime.Now);

				if (pngData != null)
				{
					Debug.Log ("Save image of len " + pngData.Length);
					builder = builder.WithUpdatedPngCoverImage(pngData);
				}
				else
				{
					Debug.Log ("No image avail");
				}


				Debug.Log("saveDataLength:"+saveData.Length);
				SavedGameMetadataUpdate updatedMetadata = builder.Build();
				ISavedGameClient client = ((PlayGamesPlatform)Social.Active).SavedGame;
				client.CommitUpdate(game, updatedMetadata, saveData, SavedGameWritten);
			}else{
				ISavedGameClient client = ((PlayGamesPlatform)Social.Active).SavedGame;
				// Reading continues in SavedGameLoaded, which also hides the progress indicator.
				client.ReadBinaryData(game,SavedGameLoaded);
				// The first loaded save becomes the remembered auto-save name; an existing key is
				// left untouched.
				if(!PlayerPrefs.HasKey("googleatsave"))
				{
					autoFileName = game.Filename;

					PlayerPrefs.SetString("googleatsave",autoFileName);
					PlayerPrefs.Save();
				}
			}


		}
		else
		{
			Debug.LogWarning ("Error opening game: " + status);
		}
	}

	public static void SavedGameWritten(SavedGameRequestStatus status,
		ISavedGameMetadata game)
	{
		if (status == SavedGameRequestStatus.Success) {
			Debug.Log ("Game " + game.Description + " written");
			autoFileName = game.Filename;

			if(!PlayerPrefs.HasKey("googleatsave"))
			{
				PlayerPrefs.SetString("googleatsave",autoFileName);
				PlayerPrefs.Save();
			}
		}
		else
		{
			Debug.LogWarning ("Error saving game: " + status);
		}

		// Runs on success and failure alike, closing the indicator shown in SavedGameOpened.
		lormeRel.androidMethd.DisProgress();
	}

	public static void SavedGameLoaded(SavedGameRequestStatus status,
		byte[] data)
	{
		if (status == SavedGameRequestStatus.Success) {
			// handle processing the byte array data
			Debug.Log("SaveGameLoaded, success=" + status);

			if(data.Length > 0)
			{
				// The buffer replaces in-memory player data and is then written to the local file.
				lormeRel.PlayerData.loadDataFromDataBuffer(data,true);
				lormeRel.PlayerData.savtoFile();
			}else
			{
				lormeRel.androidMethd.showMobileToast("load data error:file size is 0");
			}
		}
		else
		{
			Debug.LogWarning ("Error reading game: " + status);
		}

		lormeRel.androidMethd.DisProgress();
	}
}
