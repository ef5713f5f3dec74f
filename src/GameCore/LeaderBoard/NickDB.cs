/*
 * Supplies offline nicknames, either names loaded from a text asset, one per line, or random
 * strings of alternating vowels and consonants, sometimes with numbers appended. LeaderBoard uses
 * GetRandomNick when the server cannot be reached.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameCore.LeaderBoard
{
    public class NickDB : MonoBehaviour
    {
        public TextAsset db;

        private List<string> names = new List<string>();

        void Start()
        {
            if (db != null)
            {
                ReadFromAsset(db);
            }
        }

        public int ReadFromAsset(TextAsset asset)
        {
            names.Clear();

            string[] res = asset.text.Split('\n');
            if (res.Length < 1)
            {
                return 0;
            }
            for (int i = 0; i < res.Length; i++)
            {
                // Trim also strips carriage returns, and blank lines are dropped, so every stored
                // name has at least one character.
                string n = res[i].Trim();
                if (n.Length > 0)
                {
                    names.Add(n);
                }
            }

            // Returns the count of raw lines, blank ones included, not the names kept.
            return res.Length;
        }

        public void Generate2()
        {
            Debug.Log(GetRandomNick());
        }

        string Generate()
        {
            string[] co = new string[]{ "aeiouy", "bcdfghjklmnpqrstvwxz" };
            string res = string.Empty;
            // Length is 4 to 8, alternating groups from a random start, e.g. consonant, vowel,
            // consonant, vowel.
            int count = UnityEngine.Random.Range(4,9);
            int c = UnityEngine.Random.Range(0, co.Length);
            for (int i = 0; i < count; i++)
            {
                res += co[c][UnityEngine.Random.Range(0, co[c].Length)];
                c = (c + 1)%co.Length;
            }
            if (UnityEngine.Random.Range(0,100) < 80)
            {
                res = (res.ToUpper()[0] + res.Substring(1));
            }
            return res;
        }

        public string GetRandomNick()
        {
            string res = string.Empty;
            string badEndings = @"aeiy";

            // Generated when the list is empty, otherwise in 5 of 20 draws; 10% of those get 0 to
            // 9999 appended.
            if (names.Count == 0 || UnityEngine.Random.Range(0,20) < 5)
            {
                res = Generate();
                if (UnityEngine.Random.Range(0, 100) < 10)
                {
                    res += UnityEngine.Random.Range(0, 10000);
                }
            }
            else
            {
                int i = UnityEngine.Random.Range(0, names.Count);
                int h = 0;
                // Redraws up to 10 times while the name ends in a, e, i or y, then keeps the last
                // draw.
                while (h < 10 && badEndings.Contains(names[i][names[i].Length-1] + ""))
                {
                    i = UnityEngine.Random.Range(0, names.Count);
                    ++h;
                }
                res = names[i];
                if (UnityEngine.Random.Range(0, 100) < 25)
                {
                    res += UnityEngine.Random.Range(0, 10000);
                }
            }
            // Independently, 1 in 20 results becomes Player plus 0 to 999999.
            if (UnityEngine.Random.Range(0, 20) == 5)
            {
                res = "Player" + UnityEngine.Random.Range(0, 1000000);
            }
            return res;
        }

        public bool IsContain(string n)
        {
            return names.Contains(n);
        }
    }
}
