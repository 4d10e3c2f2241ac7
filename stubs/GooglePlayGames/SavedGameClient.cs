// Stand-in for the Google Play Games saved-game API (GooglePlayGames.BasicApi.SavedGame): saved games are real
// files under Application.persistentDataPath + "/cloud/" (NAME holds the data, NAME.meta the description and
// played time). The select UI picks the most recent saved game, or a new slot where creating is allowed.
// Results arrive on the next frame, as from the service.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
	/// <summary>
	/// Only the statuses this stub can return are defined here; the plug-in's request and select-UI
	/// statuses also include timeout and internal errors.
	/// </summary>
	public enum SavedGameRequestStatus { Success = 1, AuthenticationError = -3, BadInputError = -4 }
	public enum SelectUIStatus { SavedGameSelected = 1, UserClosedUI = 2, AuthenticationError = -3 }
	public enum ConflictResolutionStrategy { UseLongestPlaytime }

	public interface ISavedGameMetadata
	{
		bool IsOpen { get; }
		string Filename { get; }
		string Description { get; }
		TimeSpan TotalTimePlayed { get; }
		DateTime LastModifiedTimestamp { get; }
	}

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
		void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
	}

	public struct SavedGameMetadataUpdate
	{
		public string UpdatedDescription { get; private set; }
		public TimeSpan? UpdatedPlayedTime { get; private set; }

		public class Builder
		{
			string mDescription;
			TimeSpan? mPlayedTime;
			public Builder WithUpdatedDescription(string description) { mDescription = description; return this; }
			public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime) { mPlayedTime = newPlayedTime; return this; }
			public Builder WithUpdatedPngCoverImage(byte[] newPngCoverImage) { return this; } // the cover only shows in Google's own picker
			public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate { UpdatedDescription = mDescription, UpdatedPlayedTime = mPlayedTime }; }
		}
	}

	class Metadata : ISavedGameMetadata
	{
		public bool IsOpen { get; set; }
		public string Filename { get; set; }
		public string Description { get; set; }
		public TimeSpan TotalTimePlayed { get; set; }
		public DateTime LastModifiedTimestamp { get; set; }
		public override string ToString() { return "[Metadata: Filename=" + Filename + ", Description=" + Description + ", TotalTimePlayed=" + TotalTimePlayed + ", LastModified=" + LastModifiedTimestamp + "]"; }
	}

	class SavedGameClient : ISavedGameClient
	{
		readonly PlayGamesPlatform mPlatform;
		public SavedGameClient(PlayGamesPlatform platform) { mPlatform = platform; }

		static string Dir { get { return Application.persistentDataPath + "/cloud/"; } }

		static Metadata Load(string filename, bool open)
		{
			string[] meta = File.Exists(Dir + filename + ".meta") ? File.ReadAllLines(Dir + filename + ".meta") : new string[] { "", "0" };
			return new Metadata { Filename = filename, IsOpen = open, Description = meta[0], TotalTimePlayed = TimeSpan.FromTicks(long.Parse(meta[1])),
				LastModifiedTimestamp = File.Exists(Dir + filename) ? File.GetLastWriteTime(Dir + filename) : DateTime.Now };
		}

		static void Later<S, T>(Action<S, T> callback, S status, T value) { Engine.NextFrame(() => callback(status, value)); }

		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
		{
			// One device, one copy: there is never a conflict to resolve.
			if (!mPlatform.localUser.authenticated)
				Later(completedCallback, SavedGameRequestStatus.AuthenticationError, (ISavedGameMetadata)null);
			else if (filename == null || !Regex.IsMatch(filename, "^[a-zA-Z0-9._~-]{1,100}$"))
				Later(completedCallback, SavedGameRequestStatus.BadInputError, (ISavedGameMetadata)null);
			else
			{
				Console.WriteLine("[cloud] open " + filename);
				Later(completedCallback, SavedGameRequestStatus.Success, (ISavedGameMetadata)Load(filename, true));
			}
		}

		public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
		{
			if (!mPlatform.localUser.authenticated)
			{
				Later(callback, SelectUIStatus.AuthenticationError, (ISavedGameMetadata)null);
				return;
			}
			string first = Directory.Exists(Dir) ? Directory.GetFiles(Dir).Where(f => !f.EndsWith(".meta"))
				.OrderByDescending(f => File.GetLastWriteTimeUtc(f)).Select(f => Path.GetFileName(f)).FirstOrDefault() : null;
			if (first != null)
			{
				Console.WriteLine("[cloud] " + uiTitle + ": picked " + first);
				Later(callback, SelectUIStatus.SavedGameSelected, (ISavedGameMetadata)Load(first, false));
			}
			else if (showCreateSaveUI)
			{
				Console.WriteLine("[cloud] " + uiTitle + ": new saved game");
				Later(callback, SelectUIStatus.SavedGameSelected, (ISavedGameMetadata)new Metadata { Filename = "", Description = "", LastModifiedTimestamp = DateTime.Now });
			}
			else
			{
				Console.WriteLine("[cloud] " + uiTitle + ": no saved games, closed");
				Later(callback, SelectUIStatus.UserClosedUI, (ISavedGameMetadata)null);
			}
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			if (!metadata.IsOpen)
			{
				Later(callback, SavedGameRequestStatus.BadInputError, metadata);
				return;
			}
			Directory.CreateDirectory(Dir);
			File.WriteAllBytes(Dir + metadata.Filename, updatedBinaryData);
			File.WriteAllLines(Dir + metadata.Filename + ".meta", new string[] { updateForMetadata.UpdatedDescription ?? metadata.Description,
				(updateForMetadata.UpdatedPlayedTime ?? metadata.TotalTimePlayed).Ticks.ToString() });
			Console.WriteLine("[cloud] wrote " + metadata.Filename + " " + updatedBinaryData.Length + " bytes");
			Later(callback, SavedGameRequestStatus.Success, (ISavedGameMetadata)Load(metadata.Filename, false));
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			if (!metadata.IsOpen)
			{
				Later(completedCallback, SavedGameRequestStatus.BadInputError, (byte[])null);
				return;
			}
			byte[] data = File.Exists(Dir + metadata.Filename) ? File.ReadAllBytes(Dir + metadata.Filename) : new byte[0];
			Console.WriteLine("[cloud] read " + metadata.Filename + " " + data.Length + " bytes");
			Later(completedCallback, SavedGameRequestStatus.Success, data);
		}
	}
}
