/*
 * Turns manifest JSON text into a DownloadManifest holding one base-info record and a list of
 * bundles, where each bundle maps major versions to per-version details and a list of chunks.
 * parse_manifest decodes the text, passes the "base_info" table to parse_base_info and the
 * "bundles_info" array to parse_bundles_info, which calls parse_major_bundle_versions and then
 * parse_chunk_info for each version. Every level has its own validate method. Entries that fail
 * are dropped, and a base info that fails is set to null. The manifest is returned only if its own
 * validate passes, otherwise null. simple_serialize_to_json works in the other direction for any
 * object, by reflecting over its fields.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using System.Globalization;

public class DownloadManifest
{
	/// <summary>
	/// Set to null by parse_base_info when the parsed values fail BaseInfo.validate, which in turn
	/// makes validate on the manifest fail.
	/// </summary>
	public DownloadManifest.BaseInfo ManifestBaseInfo { get; protected set; }
	/// <summary>
	/// Holds only bundles that passed BundleInfo.validate during parsing.
	/// </summary>
	public List<BundleInfo> BundleInfoList { get; protected set; }

	public DownloadManifest() {
		ManifestBaseInfo = new DownloadManifest.BaseInfo();
		BundleInfoList = new List<DownloadManifest.BundleInfo>();
	}

	/// <summary>
	/// The method used to serialize DownloadManifests into the JSON form used remotely and
	/// on disk locally. Intended for use only in the editor and in the DrateVioDownloadBundle
	/// This serializer works under the assumption that all of the classes in use are simple.
	/// Once encountering a new field that is not a string, an int, a long, a float, or a bool
	/// use of this method in a build where il2cpp is enabled may not work due to a lack of
	/// AOT code.
	/// </summary>
	/// <returns>The serialize to json.</returns>
	public static string simple_serialize_to_json(System.Object o)
	{
		Type x = o.GetType();
		// Collects fields rather than properties, including non-public and static ones; each
		// becomes a dictionary key named after the field.
		System.Reflection.FieldInfo[] fields = x.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static);
		Dictionary<string, System.Object> stuff = new Dictionary<string, System.Object>();
		foreach (System.Reflection.FieldInfo info in fields) {
			stuff[info.Name] = info.GetValue(o);
		}
		return stuff.to_json();
	}

	/// <summary>
	/// A manifest is usable only with base info present and at least one bundle; the nested records
	/// were already checked while parsing.
	/// </summary>
	public bool validate()
	{
		if (ManifestBaseInfo == null) {
			return false;
		}
		if (BundleInfoList == null || BundleInfoList.Count <= 0) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Converts the manifest text into a DownloadManifest assuming the manifest text is correct
	/// and valid.
	/// </summary>
	/// <returns>The manifest.</returns>
	/// <param name="manifest_text">Manifest text.</param>
	public static DownloadManifest parse_manifest(string manifest_text)
	{
		// Text whose decoded top level is not a Hashtable, such as a top-level array, yields null
		// here.
		Hashtable ht = JSONUtility.decode_json(manifest_text) as Hashtable;
		if (ht == null)
		{
			return null;
		}

		// A missing base_info key rejects the manifest before any parsing; a missing bundles_info
		// key is caught later because the empty bundle list fails validate.
		if (!ht.ContainsKey("base_info"))
		{
			return null;
		}

		DownloadManifest manifest = new DownloadManifest();
		// Keys other than base_info and bundles_info are ignored, and each key is handled
		// independently of the order it is enumerated in.
		foreach (DictionaryEntry entry in ht)
		{
			string key = entry.Key as string;
			if (key == "base_info")
			{
				parse_base_info(manifest, entry.Value as Hashtable);
			}
			else if (key == "bundles_info")
			{
				parse_bundles_info(manifest, entry.Value as ArrayList);
			}
		}

		if (!manifest.validate())
		{
			return null;
		}
		return manifest;
	}

	/// <summary>
	/// Parses the base info with all the information has to be optional because it will use the default values provided if not provided.
	/// </summary>
	/// <returns>The base info and adds it to the manifest.</returns>
	/// <param name="data">DownloadManifest.BaseInfo Hashtable</param>
	private static void parse_base_info(DownloadManifest manifest, Hashtable data)
	{
		if (data == null)
		{
			return ;
		}
		foreach (DictionaryEntry entry in data)
		{
			// Each key is converted inside its own try, so a value Convert cannot turn into an int
			// leaves that field at its default of 0 while the other keys still parse.
			try
			{
				string key = entry.Key as string;
				if (key == "manifest_file_version")
				{
					manifest.ManifestBaseInfo.manifest_file_version = Convert.ToInt32(entry.Value);
				}
				else if (key == "dlc_system_version")
				{
					manifest.ManifestBaseInfo.dlc_system_version = Convert.ToInt32(entry.Value);
				}
                else if (key == "additional_data")
                {
                    manifest.ManifestBaseInfo.additional_data = entry.Value as Hashtable;
                }
			}
			catch (Exception)
			{
			}
		}
		// Example: a base_info of {"manifest_file_version": 2} leaves dlc_system_version at 0, so
		// validate fails, the base info is nulled and parse_manifest returns null.
		if (!manifest.ManifestBaseInfo.validate())
		{
			manifest.ManifestBaseInfo = null;
		}
	}

	/// <summary>
	/// Parses the catalog entry.
	/// </summary>
	/// <returns>The catalog entry.</returns>
	/// <param name="data">Data.</param>
	private static void parse_bundles_info(DownloadManifest manifest, ArrayList data)
	{
		if (data == null)
		{
			return ;
		}
		foreach (System.Object element in data)
		{
			// Array elements that are not JSON objects are skipped rather than failing the whole
			// manifest.
			Hashtable bundle_data = element as Hashtable;
			if (bundle_data == null)
			{
				continue;
			}
			
			BundleInfo bundle_info = new BundleInfo();
			foreach (DictionaryEntry entry in bundle_data)
			{
				string key = entry.Key as string;
				if (key == "bundle_id")
				{
					// A non-string bundle_id becomes null, and the bundle is later dropped by
					// validate.
					bundle_info.bundle_id = entry.Value as string;
				}
				else if (key == "major_bundle_versions")
				{
					parse_major_bundle_versions(bundle_info, entry.Value as Hashtable);
				}
			}

			// Bundles without an id or without at least one valid major version are dropped; the
			// kept ones stay in array order.
			if (!bundle_info.validate())
			{
				continue;
			}
			
			manifest.BundleInfoList.Add(bundle_info);
		}
	}
	
	private static void parse_major_bundle_versions(BundleInfo bundle_info, Hashtable data) 
	{
		if (data == null)
		{
			return;
		}
		// The comparer reverses integer order, so iteration runs from the highest major version
		// down; keys 1, 3, 2 enumerate as 3, 2, 1.
		bundle_info.major_bundle_versions = new SortedDictionary<int, IndividualBundleInfo>(FunctionalComparer<int>.Create((int x, int y) => (x > y) ? -1 : ((x < y) ? 1 : 0)));
		foreach (DictionaryEntry entry in data)
		{
			int key;
			try
			{
				// Keys arrive as JSON object keys in string form; any key Convert.ToInt32 rejects,
				// such as "beta", skips that version.
				key = Convert.ToInt32(entry.Key);
			}
			catch (Exception)
			{
				continue;
			}
			
			Hashtable ibi_data = entry.Value as Hashtable;
			if (ibi_data == null)
			{
				continue;
			}
			
			IndividualBundleInfo ibi = new IndividualBundleInfo();
			ibi.major_bundle_version = key;
			// Created before the fields are read so parse_chunk_info can append to it; if it stays
			// empty, validate rejects the version.
			ibi.chunk_info = new List<ChunkInfo>();
			foreach (DictionaryEntry e in ibi_data)
			{
				// A conversion failure skips only the current key; an exception thrown inside
				// parse_chunk_info also lands here, leaving any chunks already added.
				try
				{
					string bundle_info_key = e.Key as string;
					if (bundle_info_key == "minor_bundle_version")
					{
						ibi.minor_bundle_version = Convert.ToInt32(e.Value);
					}
					else if (bundle_info_key == "size_in_bytes")
					{
						ibi.size_in_bytes = Convert.ToInt64(e.Value);
					}
					else if (bundle_info_key == "md5")
					{
						ibi.md5 = e.Value as string;
					}
					else if (bundle_info_key == "min_app_version")
					{
						ibi.min_app_version = e.Value as string;
					}
                    else if (bundle_info_key == "bundle_build_commit")
                    {
                        ibi.bundle_build_commit = e.Value as string;
                    }
                    else if (bundle_info_key == "additional_data")
                    {
                        ibi.additional_data = e.Value as Hashtable;
                    }
                    else if (bundle_info_key == "chunk_info")
					{
						parse_chunk_info(ibi, e.Value as ArrayList);
					}
				}
				catch (Exception)
				{
				}
			}
			
			if (!ibi.validate())
			{
				continue;
			}
			// Example: major 2 and minor 5 give "2.5" and VersionFloat 2.5; the invariant culture
			// keeps the dot as the separator whatever the device locale.
			ibi.VersionString = ibi.major_bundle_version + "." + ibi.minor_bundle_version;
			float tmp_float;
			if (!float.TryParse(ibi.VersionString, NumberStyles.Float, CultureInfo.InvariantCulture, out tmp_float))
			{
				continue;
			}
			ibi.VersionFloat = tmp_float;
			
			// Indexer assignment means two keys converting to the same number, such as "1" and
			// "01", keep whichever is enumerated last.
			bundle_info.major_bundle_versions[key] = ibi;
		}
	}
	
	private static void parse_chunk_info(IndividualBundleInfo ibi, ArrayList data)
	{
		if (data == null)
		{
			return;
		}
		foreach (System.Object element in data)
		{
			Hashtable chunk_data = element as Hashtable;
			if (chunk_data == null)
			{
				continue;
			}
			
			ChunkInfo chunk_info = new ChunkInfo();
			foreach (DictionaryEntry entry in chunk_data)
			{
				string key = entry.Key as string;

				if (key == "size_in_bytes")
				{
					chunk_info.size_in_bytes = Convert.ToInt64(entry.Value);
				}
				else if (key == "md5")
				{
					chunk_info.md5 = entry.Value as string;
				}
			}
			// One invalid chunk nulls the whole list and stops, so the version fails validate and
			// is dropped even if its other chunks were valid.
			if (!chunk_info.validate())
			{
				ibi.chunk_info = null;
				return;
			}
			else
			{
				ibi.chunk_info.Add(chunk_info);
			}
		}
	}

	/// <summary>
	/// Both version numbers must be at least 1 to pass validate; additional_data is carried through
	/// without checks.
	/// </summary>
	public class BaseInfo
	{
		public int dlc_system_version;
		public int manifest_file_version;
        public Hashtable additional_data;

		public BaseInfo()
		{
		}

		public bool validate()
		{
			if (dlc_system_version < 1)
			{
				return false;
			}
			
			if (manifest_file_version < 1)
			{
				return false;
			}
			return true;
		}
	}

	public class BundleInfo
	{
		public string bundle_id;
		public SortedDictionary<int, IndividualBundleInfo> major_bundle_versions;
		
		public BundleInfo()
		{
		}
		
		public bool validate()
		{
			if (String.IsNullOrEmpty(bundle_id))
			{
				return false;
			}
			if (major_bundle_versions == null || major_bundle_versions.Count <= 0)
			{
				return false;
			}
			return true;
		}
	}
	
	public class IndividualBundleInfo
	{
		public int major_bundle_version;
		public int minor_bundle_version;
		public long size_in_bytes;
		public string md5;
		public string min_app_version;
        public string bundle_build_commit;
        public List<ChunkInfo> chunk_info;
        public Hashtable additional_data;

        public IndividualBundleInfo()
		{
		}

		/// <summary>
		/// Filled by parse_major_bundle_versions only after validate passes, so versions built any
		/// other way leave them unset.
		/// </summary>
		public string VersionString { get; set; }
		public float VersionFloat { get; set; }

		public bool validate()
		{
			if (major_bundle_version < 0)
			{
				return false;
			}
			if (minor_bundle_version < 0)
			{
				return false;
			}
			if (size_in_bytes <= 0)
			{
				return false;
			}
			// Only the length is checked, 32 being the length of a hex-encoded MD5 digest; the
			// characters themselves are not inspected.
			if (String.IsNullOrEmpty(md5) || md5.Length != 32)
			{
				return false;
			}
			if (String.IsNullOrEmpty(min_app_version))
			{
				return false;
			}
			if (chunk_info == null || chunk_info.Count <= 0)
			{
				return false;
			}
			return true;
		}
	}
	
	public class ChunkInfo
	{
		public long size_in_bytes;
		public string md5;
		
		public ChunkInfo()
		{
		}

		public bool validate()
		{
			if (size_in_bytes <= 0)
			{
				return false;
			}
			// Same rule as for a whole version: positive size and a 32-character hash string.
			if (String.IsNullOrEmpty(md5) || md5.Length != 32)
			{
				return false;
			}
			return true;
		}
	}
}
