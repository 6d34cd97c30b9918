/*
 * ScriptableObject asset, created from the _Toybox/_Settings menu, that holds per-environment
 * loading configurations plus scene names, timeout, CDN and cache values.
 * GetBuildEnvironmentSettings compares the static CurrentBuildEnvironmentArgument with each
 * ConfigurationMapping. It then uses the matching mapping's buildEnvironmentIndex as a position in
 * buildConfigurations to return one ConfigurationSettings.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[CreateAssetMenu(menuName = "_Toybox/_Settings")]
public class ToyboxSettings : ScriptableObject {
	[Serializable]
	public class ConfigurationSettings {
		[Tooltip("The environment index this configuration pertains to.")]
		public int buildEnvironmentIndex;

		[Tooltip("This booleans queries the build environment to determine whether or not to load from assetbundles by default. In interactions with the Force Load From Local Paths command, the database must be updated and loaded in real time.")]
		public bool loadFromBundlesByDefault;

		[Tooltip("This booleans queries the build environment to actively force load from local paths - independent of the availability of an updated assetbundle. Note: this takes presentence over the load from bundles boolean at all times, given it can supercede that value.")]
		public bool forceLocalLoad;

		public SourceFolderSettings[] sourceFolderSettings;
	}

	[Serializable]
	public class Configurations {
		/// <summary>
		/// Entries are reached by list position from ConfigurationMapping.buildEnvironmentIndex, so
		/// reordering this list changes which settings each mapping selects.
		/// </summary>
		public List<ConfigurationSettings> configurations;
	}
		
	[Serializable]
	public class ConfigurationMappings {
		public List<ConfigurationMapping> assetPathLoadingTypeMappings;
	}

	[Serializable]
	public class ConfigurationMapping
	{
		public string buildLabel;

		public string buildIdentifier;

		/// <summary>
		/// Used as a list index, not matched against ConfigurationSettings.buildEnvironmentIndex;
		/// it must lie within buildConfigurations.configurations or the list indexer throws.
		/// </summary>
		public int buildEnvironmentIndex;
	}

	[Tooltip("Configurations for different source folder types - including existence on local file space and whether or not they're loadable from Trunk, Dev, QA, Local (above all others), etc. Only one of these source folder configurations per build environment will be the result of `GetBuildEnvironmentSettings()`, which is queried directly from the instantiated container in the Main Installer.")]
	public Configurations buildConfigurations;

	[Tooltip("A mapping of Configurations (listed above) for each build environment. This is automatically parsed and used in the settings, and can be configured but will likely not change during potential iteration on this system.")]
	public ConfigurationMappings configurations;

	/// <summary>
	/// GameContextInstaller reads this flag: it binds LocalFallForwardToyboxAssetLoader when true
	/// and SimpleToyboxAssetLoader when false.
	/// </summary>
	public bool loadBundlesWithLocalStorageFallForward;

	public string bootstrapSceneName;

	public string loadSceneName;

	public float proceedWithOfflineGameDataTimeout;

	public bool thruCdn;

	public bool assetBundleCachingEnabled;

	public float bundleManifestUpdateMinGuardTime;

	public int cacheItemExpirationDelayInDays;

	public int maximumAvailableStorageSpacePerCacheInMb;

	public _Common.AssetBundles.AssetBundleLoadingContext toyboxAppBundleLoadingContext;

	public static string CurrentConfiguration;

	[Tooltip("This setting queries the OpenCoding console for custom user entered arguments. It then inspects to find one that contains the '--build-environment' '-b' '--bm' or '-bm' string argument and sets it.")]
	public static string CurrentBuildEnvironmentArgument;

	/// <summary>
	/// Returns null when no mapping matches. Example: with the argument "qa-build" and a mapping
	/// whose label is "qa", identifier "qa" and index 2, the label test fails but "qa-build"
	/// contains "qa", so configurations[2] is returned.
	/// </summary>
	public ConfigurationSettings GetBuildEnvironmentSettings() { 
		ConfigurationSettings currentEnvSettings = null;

		// The loop has no break, so when several mappings match, the last one in the list wins.
		foreach (ConfigurationMapping mapping in configurations.assetPathLoadingTypeMappings)
		{
			//Check to see if the build environment label matches the current or if the build identifier match (subset of the label)
			if (mapping.buildLabel == CurrentBuildEnvironmentArgument || 
				CurrentBuildEnvironmentArgument.Contains(mapping.buildIdentifier)
			)
			{
				currentEnvSettings = buildConfigurations.configurations[mapping.buildEnvironmentIndex];
			}
		}

		return currentEnvSettings;
	}
}
