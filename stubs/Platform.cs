// Stand-in for the Unity engine, which is not on this machine: Application, PlayerPrefs and WWW,
// with only the members that the game's scripts call. OpenURL prints the address that it would
// open; PlayerPrefs lasts in a file beside the program; WWW loads a file or an http address.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static int targetFrameRate;

        public static NetworkReachability internetReachability
        {
            get { return NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
    }

    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, int>();
                    if (File.Exists(file))
                    {
                        foreach (string line in File.ReadAllLines(file))
                        {
                            int split = line.LastIndexOf('=');
                            values[line.Substring(0, split)] = int.Parse(line.Substring(split + 1));
                        }
                    }
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        static void Save() { File.WriteAllLines(file, Values.Select(pair => pair.Key + "=" + pair.Value)); }
    }

    /// <summary>Loads at once, so a coroutine that yields on it goes on at the next frame.</summary>
    public class WWW : IDisposable
    {
        public readonly byte[] bytes;
        /// <summary>Null when the download succeeded; a failed download sets it instead of throwing.</summary>
        public readonly string error;

        public WWW(string url)
        {
            try
            {
                if (url.StartsWith("http"))
                {
                    using (HttpClient client = new HttpClient())
                        bytes = client.GetByteArrayAsync(url).Result;
                }
                else
                {
                    bytes = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url);
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        /// <summary>Nothing native is held here; the bytes go with the object.</summary>
        public void Dispose()
        {
        }

        /// <summary>The size comes from the PNG header; no pixels are decoded, as none are drawn.</summary>
        public Texture2D texture
        {
            get { return new Texture2D(BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(20))); }
        }
    }
}
