/*
 * Narrows a quick dialer's contact lists to the entries matching a typed search. GenerateTokens
 * splits the search on spaces into lowercase tokens. FilterDictionary sorts those tokens longest
 * first and uses the longest to pick dictionary keys that start with it. It then keeps each entry
 * whose own tokens can be paired, one to one, with the search tokens by prefix.
 */
using System;
using System.Collections.Generic;

namespace EvroTro.PCM.Utils
{
    public class QuickDialerFilterLogic
    {
        private static bool PassesFilter(string sKey, string sMatchToken)
        {
            return sKey.StartsWith(sMatchToken);
        }

        /// <summary>
        /// Greedy pairing: each search token claims the first unused entry token it prefixes. For
        /// example, search ["jo","sm"] against entry tokens ["john","smith"] claims index 0, then
        /// index 1, and passes.
        /// </summary>
        private static bool PassesFilter(ITokenable t, string[] tokens)
        {
            string[] s = t.Tokens;
            // Each search token needs a distinct entry token, so an entry with fewer tokens cannot
            // pass.
            if (s.Length >= tokens.Length)
            {
                List<int> idxUsed = new List<int>();
                foreach (string tok in tokens)
                {
                    bool foundTok = false;

                    for (int i = 0; i < s.Length; i++)
                    {
                        if (PassesFilter(s[i], tok) && !idxUsed.Contains(i))
                        {
                            idxUsed.Add(i);
                            foundTok = true;
                            break;
                        }
                    }

                    if (!foundTok)
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sorts by length, descending, with ties kept in input order. For example,
        /// ["a","bcd","ef"] becomes [bcd,a] and then [bcd,ef,a].
        /// </summary>
        private static void ReorderTokensByLength(ref string[] tokens)
        {
            if (tokens == null)
                return;

            List<string> orderedTokens = new List<string>();

            foreach (string token in tokens)
            {
                bool bInserted = false;
                foreach (string orderedToken in orderedTokens)
                {
                    // Each token is placed before the first shorter one already in the list. A
                    // token of equal length is placed after it.
                    if (token.Length > orderedToken.Length)
                    {
                        orderedTokens.Insert(orderedTokens.IndexOf(orderedToken), token);
                        bInserted = true;
                        break;
                    }
                }
                if (!bInserted)
                    orderedTokens.Add(token);
            }
            tokens = orderedTokens.ToArray();
        }

        public static List<ITokenable> FilterDictionary(Dictionary<string, List<ITokenable>> dict, string[] tokens)
        {
            // Puts the longest token first, so tokens[0] below is the most selective key prefix.
            ReorderTokensByLength(ref tokens);
            List<ITokenable> matchingContacts = new List<ITokenable>();

            if (dict != null)
            {
                // A null or empty token set, such as the null returned by GenerateTokens, returns
                // every entry. A null dictionary returns an empty list.
                if (tokens == null || tokens.Length == 0)
                {
                    foreach (List<ITokenable> matches in dict.Values)
                        matchingContacts.AddRange(matches);
                }
                else
                {
                    foreach (string key in dict.Keys)
                    {
                        if (PassesFilter(key, tokens[0]))
                        {
                            foreach (ITokenable t in dict[key])
                            {
                                if (PassesFilter(t, tokens))
                                {
                                    matchingContacts.Add(t);
                                }
                            }
                        }
                    }
                }
            }

            return matchingContacts;
        }

        public static string[] GenerateTokens(string s)
        {
            StringTokenizer st = new StringTokenizer(s, ' ');
            if (st != null)
            {
                List<string> searchTokens = new List<string>();
                foreach (string token in st)
                {
                    searchTokens.Add(token.ToLower());
                }
                if (searchTokens.Count > 0)
                {
                    return searchTokens.ToArray();
                }
            }
            // Null means the search had no tokens.
            return null;
        }
    }
}
