// Stand-in for the AntiCheat package's ObscuredPrefs (the asset-store package is not here): typed prefs over PlayerPrefs, stored plainly, no encryption; written from the game's callers.
using System;
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        public static bool GetBool(string key, bool defaultValue) => PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
        public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);

        public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.GetInt(key, defaultValue);
        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);

        public static float GetFloat(string key, float defaultValue) => PlayerPrefs.GetFloat(key, defaultValue);
        public static void SetFloat(string key, float value) => PlayerPrefs.SetFloat(key, value);

        public static string GetString(string key, string defaultValue = "") => PlayerPrefs.GetString(key, defaultValue);
        public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);

        public static long GetLong(string key, long defaultValue = 0)
        {
            string text = PlayerPrefs.GetString(key, string.Empty);
            return text == string.Empty ? defaultValue : long.Parse(text, CultureInfo.InvariantCulture);
        }

        public static void SetLong(string key, long value) => PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture));

        public static Vector3 GetVector3(string key)
        {
            float[] v = GetFloats(key);
            return v == null ? Vector3.zero : new Vector3(v[0], v[1], v[2]);
        }

        public static void SetVector3(string key, Vector3 value) => SetFloats(key, value.x, value.y, value.z);

        public static Quaternion GetQuaternion(string key)
        {
            float[] v = GetFloats(key);
            return v == null ? Quaternion.identity : new Quaternion(v[0], v[1], v[2], v[3]);
        }

        public static void SetQuaternion(string key, Quaternion value) => SetFloats(key, value.x, value.y, value.z, value.w);

        // Vectors are saved as "x,y,z" (and ",w"); null when nothing is saved under the key.
        private static float[] GetFloats(string key)
        {
            string text = PlayerPrefs.GetString(key, string.Empty);
            if (text == string.Empty)
                return null;
            return Array.ConvertAll(text.Split(','), part => float.Parse(part, CultureInfo.InvariantCulture));
        }

        private static void SetFloats(string key, params float[] values)
        {
            PlayerPrefs.SetString(key, string.Join(",", Array.ConvertAll(values, value => value.ToString(CultureInfo.InvariantCulture))));
        }
    }
}
