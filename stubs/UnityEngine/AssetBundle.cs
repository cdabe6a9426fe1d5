// Stand-in for Unity's asset bundles: a bundle file is a zip whose entries are its assets (each a TextAsset, found by
// its entry name with or without extension); a file that is no zip loads as null.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private readonly Dictionary<string, byte[]> m_assets = new Dictionary<string, byte[]>();

        public static AssetBundle LoadFromFile(string path)
        {
            try
            {
                var bundle = new AssetBundle();
                bundle.name = Path.GetFileName(path);
                using (var archive = ZipFile.OpenRead(path))
                {
                    foreach (var entry in archive.Entries)
                    {
                        using (var stream = entry.Open())
                        using (var data = new MemoryStream())
                        {
                            stream.CopyTo(data);
                            bundle.m_assets[entry.FullName] = data.ToArray();
                        }
                    }
                }
                return bundle;
            }
            catch (IOException)
            {
                return null;
            }
            catch (InvalidDataException)
            {
                return null;
            }
        }

        /// <summary>
        /// The whole bundle is read before this returns, so the request is complete at once; Unity
        /// loads in the background and finishes on a later frame.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return new AssetBundleCreateRequest(LoadFromFile(path)); }

        public Object LoadAsset(string name)
        {
            if (m_destroyed) return null;
            foreach (var asset in m_assets)
            {
                if (asset.Key == name || Path.ChangeExtension(asset.Key, null) == name)
                {
                    return new TextAsset(asset.Value) { name = Path.GetFileNameWithoutExtension(asset.Key) };
                }
            }
            return null;
        }

        public AssetBundleRequest LoadAssetAsync(string name) { return new AssetBundleRequest(LoadAsset(name)); }

        public void Unload(bool unloadAllLoadedObjects)
        {
            // unloadAllLoadedObjects is ignored, so TextAssets already handed out stay usable;
            // Unity, given true, destroys them.
            m_assets.Clear();
            m_destroyed = true;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundleCreateRequest(AssetBundle bundle) { assetBundle = bundle; }

        public AssetBundle assetBundle { get; private set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest(Object asset) { this.asset = asset; }

        public Object asset { get; private set; }
    }
}
