// Stand-in for UnityEditor.AssetDatabase (Unity editor): project assets the host registers by asset path (e.g. "Assets/tk2d.asset").
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor
{
    public static class AssetDatabase
    {
        static readonly Dictionary<string, Object> m_assets = new Dictionary<string, Object>();

        //////////
        // HOST
        public static void Register(string _assetPath, Object _asset)
        {
            m_assets[normalize(_assetPath)] = _asset;
        }

        //////////
        public static Object LoadAssetAtPath(string _assetPath, Type _type)
        {
            Object asset;
            if (!m_assets.TryGetValue(normalize(_assetPath), out asset) || asset == null || !_type.IsInstanceOfType(asset)) return null;
            return asset;
        }

        // Asset paths use forward slashes whatever the caller wrote.
        static string normalize(string _assetPath)
        {
            return _assetPath.Replace('\\', '/');
        }
    }
}
