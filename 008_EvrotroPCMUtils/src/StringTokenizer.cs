/*
 * Splits a string once, at construction, and lets callers count the pieces or walk them with
 * foreach. Empty pieces are kept, so splitting a,,b on a comma gives three tokens with an empty
 * one in the middle.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace EvroTro.PCM.Utils
{
    public class StringTokenizer : IEnumerable
    {
        private string[] elements;
        /// <summary>
        /// Each character of strDelimiters is a separate delimiter; the string is not used as a
        /// whole.
        /// </summary>
        public StringTokenizer(string source, string strDelimiters)
        {
            List<char> lstChars = new List<char>();
            foreach (char ch in strDelimiters)
            {
                lstChars.Add(ch);
            }
            elements = source.Split(lstChars.ToArray());
        }

        public StringTokenizer(string source, char delimiter)
        {
            elements = source.Split(delimiter);
        }

        public StringTokenizer(string source, char[] delimiters)
        {
            elements = source.Split(delimiters);
        }

        public int NumStrings()
        {
            return elements.Length;
        }

        /// <summary>
        /// The typed overload lets foreach yield string without a cast.
        /// </summary>
        public TokenEnumerator GetEnumerator()
        {
            return new TokenEnumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new TokenEnumerator(this);
        }

        public class TokenEnumerator : IEnumerator
        {
            private int position = -1;
            private StringTokenizer t;

            public TokenEnumerator(StringTokenizer t)
            {
                this.t = t;
            }

            /// <summary>
            /// Advances until the last index. Reading Current before the first MoveNext, or after
            /// Reset, indexes -1 and throws.
            /// </summary>
            public bool MoveNext()
            {
                if (position < t.elements.Length - 1)
                {
                    position++;
                    return true;
                }
                else
                {
                    return false;
                }
            }

            public void Reset()
            {
                position = -1;
            }

            public string Current
            {
                get
                {
                    return t.elements[position];
                }
            }

            object IEnumerator.Current
            {
                get
                {
                    return (t.elements[position]);
                }

            }
        }
    }
}
