using System;
using System.IO;
using Impossible.Engine;
using Impossible.Engine.Collections;
using Impossible.Engine.Json;
using Impossible.Debug;



	/// <summary>
	/// Single shared holder of config, profile and career, each persisted as its own JSON file.
	/// </summary>
	public class MITETORState {

		public MITETORConfig config;
		public MITETORProfile profile;
		public MITETORCareer career;

		private static volatile MITETORState instance;

		private MITETORState()
		{
			InitState();
		}

		private static object syncRoot = new System.Object();

		/// <summary>
		/// Double-checked lazy creation; the volatile field keeps a second thread from seeing a
		/// half-built instance.
		/// </summary>
		public static MITETORState Instance
		{
			get 
			{
				if (instance == null) 
				{
					lock (syncRoot) 
					{
						if (instance == null) {
							instance = new MITETORState();
						}
					}
				}
				
				return instance;
			}
		}
		
		/// <summary>
		/// Config loads first because it picks the last user that profile and career switch to.
		/// Each load is saved straight back so the file exists afterwards.
		/// </summary>
		public void InitState() {
			config = MITETORConfigs.Current;
			profile = MITETORProfiles.Current;
			career = MITETORCareers.Current;
			LoadConfig();
			SaveConfig();
			
			LoadProfile();
			SaveProfile();
			
			LoadCareer();
			SaveCareer();
		}
		
//SAVING AND LOADING CONFIG
		public void SaveConfig() {
			// Path is rebuilt on every save so changes to filePath or fileName take effect.
			config.fileFullPath = Path.Combine(config.filePath, config.fileName);

			// Convert config object to JSON
			string jsonText=JsonMapper.ToJson(config);
			
			// Save new JSON file to disk			
			Impossible.Engine.Files.WriteString(config.fileFullPath, jsonText);
		}

		/// <summary>
		/// A missing or empty file keeps the current config in memory. Deserialization replaces the
		/// object, so earlier references to it no longer see changes.
		/// </summary>
		public void LoadConfig() {
			config.fileFullPath = Path.Combine(config.filePath, config.fileName);
			if (File.Exists(config.fileFullPath)){
				string jsonText=Impossible.Engine.Files.ReadString(config.fileFullPath);
				if (!String.IsNullOrEmpty(jsonText)) {
					config = JsonMapper.ToObject<MITETORConfig>(Impossible.Engine.Files.ReadString(config.fileFullPath)); //config
				}
			}
			//profile stuff
			profile.ChangeUser(config.lastLoggedOnUser);
			//career stuff
			career.ChangeUser(config.lastLoggedOnUser);
		}
		
//SAVING AND LOADING PROFILE
		public void SaveProfile() {
			profile.fileFullPath = Path.Combine(profile.filePath, profile.fileName);
		
			// Convert profile object to JSON
			string jsonText=JsonMapper.ToJson(profile);
			
			// Save new JSON file to disk			
			Impossible.Engine.Files.WriteString(profile.fileFullPath, jsonText);
		}
		
		/// <summary>
		/// Starts from the shared current profile so the result is used whether or not a file is
		/// found.
		/// </summary>
		public void LoadProfile() {
			profile=MITETORProfiles.Current;
			profile.fileFullPath = Path.Combine(profile.filePath, profile.fileName);
			if (File.Exists(profile.fileFullPath)) {
				string jsonText=Impossible.Engine.Files.ReadString(profile.fileFullPath);
				if (!String.IsNullOrEmpty(jsonText)) {
					profile = JsonMapper.ToObject<MITETORProfile>(Impossible.Engine.Files.ReadString(profile.fileFullPath));
					// Counts only successful loads from a non-empty file, and InitState saves the
					// new count right away.
					profile.loginCount++;
				}
			}
			// store as current profile for use across scenes
			MITETORProfiles.Current=profile;			
		}
		
//SAVING AND LOADING CAREER
		public void SaveCareer() {
			// The path is taken from the career field before it is replaced by MITETORCareers.Current,
			// so the file goes where the previous object pointed.
			career.fileFullPath = Path.Combine(career.filePath, career.fileName);
			career = MITETORCareers.Current;
			// Convert career object to JSON
			string jsonText=JsonMapper.ToJson(career);
			
			// Save new JSON file to disk			
			Impossible.Engine.Files.WriteString(career.fileFullPath, jsonText);
		}
		
		public void LoadCareer() {
			career=MITETORCareers.Current;
			career.fileFullPath = Path.Combine(career.filePath, career.fileName);
			if (File.Exists(career.fileFullPath)) {
				string jsonText=Impossible.Engine.Files.ReadString(career.fileFullPath);
				if (!String.IsNullOrEmpty(jsonText)) {
					career = JsonMapper.ToObject<MITETORCareer>(Impossible.Engine.Files.ReadString(career.fileFullPath));
				} 
			}
			// store as current career for use across scenes
			MITETORCareers.Current=career;			
		}

		
//CHANGING USER
		public void ChangeUser(String username) {
			//profile
			profile.ChangeUser(username);
			SaveProfile();
			//career
			career.ChangeUser(username);
			SaveCareer();
		}
}
