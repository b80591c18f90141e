// Stand-in for Unity's web requests (UnityEngine.Networking), asset-bundle downloads only. There is no network:
// a request serves only a bundle registered with Engine.RegisterBundle under its URL (progress rises over a
// few steps of game time, then it is done); any other URL ends with no content.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        const int Steps = 4;
        const float StepSeconds = 0.05f;
        static readonly Dictionary<string, Dictionary<string, Object>> bundles = new Dictionary<string, Dictionary<string, Object>>();

        readonly string url;
        UnityWebRequestAsyncOperation operation;
        internal AssetBundle bundle;

        internal UnityWebRequest(string url)
        {
            this.url = url;
        }

        public float downloadProgress { get; private set; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            operation = new UnityWebRequestAsyncOperation();
            UnityStandIn.Engine.After(StepSeconds, Advance);
            return operation;
        }

        void Advance()
        {
            if (!bundles.TryGetValue(url, out Dictionary<string, Object> assets))
            {
                operation.isDone = true;
                return;
            }
            downloadProgress = Math.Min(1f, downloadProgress + 1f / Steps);
            if (downloadProgress < 1f)
            {
                UnityStandIn.Engine.After(StepSeconds, Advance);
                return;
            }
            bundle = new AssetBundle(assets);
            operation.isDone = true;
        }

        internal static void Register(string url, Dictionary<string, Object> assets) => bundles[url] = assets;

        internal static void ResetState() => bundles.Clear();
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri, uint crc) => new UnityWebRequest(uri);
    }

    public static class DownloadHandlerAssetBundle
    {
        // Null while the request runs or when it failed (the game checks for null).
        public static AssetBundle GetContent(UnityWebRequest www) => www.bundle;
    }
}

namespace UnityStandIn
{
    public static partial class Engine
    {
        // The only bundles UnityWebRequestAssetBundle serves: asset name -> asset (prefabs are Engine.Asset objects).
        public static void RegisterBundle(string url, Dictionary<string, UnityEngine.Object> assets) => UnityWebRequest.Register(url, assets);
    }
}
