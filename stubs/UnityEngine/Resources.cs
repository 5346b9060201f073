// Stand-in for UnityEngine.Resources (Unity engine): assets the host registers by Resources path, and editor asset-path loads.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> m_assets = new Dictionary<string, Object>();

        //////////
        // HOST
        public static void Register(string _path, Object _asset)
        {
            m_assets[_path] = _asset;
        }

        //////////
        public static Object Load(string _path)
        {
            Object asset;
            return m_assets.TryGetValue(_path, out asset) && asset != null ? asset : null;
        }

        // Editor-only in Unity: loads by project asset path through the asset database.
        public static Object LoadAssetAtPath(string _assetPath, Type _type)
        {
            return UnityEditor.AssetDatabase.LoadAssetAtPath(_assetPath, _type);
        }

        // Nothing is held apart from what the host registered, so there is nothing to free: the operation is done at once.
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation operation = new AsyncOperation();
            operation.progress = 1f;
            operation.isDone = true;
            return operation;
        }
    }
}
