/*
 * Holds two values of possibly different types with value equality, so separate instances with
 * equal members hash alike and compare equal and can serve as dictionary keys. Both members stay
 * writable after construction.
 */
namespace Evrotro.Generics
{
    /// <summary>
    /// Represent a pair of F and S classes used to overload GetHashCode, so tuple can be used 
    /// as dictionary keys.
    /// parameters and equals can be compared.
    /// </summary>
    public class Pair<F, S>
    {
        /// <summary>
        /// Backing fields read by every hash and equality check.
        /// </summary>
        private F first;
        private S second;

        /// <summary>
        /// Construct a pair out of two (F and S) objects.  
        /// </summary>
        /// <param name="f">First (F) object.</param>
        /// <param name="s">Second (S) object.</param>
        public Pair(F f, S s)
        {
            first = f;
            second = s;
        }

        /// <summary>
        /// Define a new hashing algorithm which is the XOR between F and S values hashes.
        /// </summary>
        public override int GetHashCode()
        {
            // Combines the member hashes with XOR; for member hashes 5 and 3 the result is 5 ^ 3 =
            // 6.
            return System.Collections.Generic.EqualityComparer<F>.Default.GetHashCode(_1) ^ System.Collections.Generic.EqualityComparer<S>.Default.GetHashCode(_2);
        }

        /// <summary>
        /// Define an equals method for the pair. since we use the pair as a tuple type (also supporting other langauges
        /// that support explicit pairs).
        /// </summary>
        /// <param name="obj">The compared object</param>
        public override bool Equals(object obj)
        {
            // Only a pair with the exact same type arguments can match, so a null argument or a
            // Pair with swapped types returns false.
            if (!(obj is Pair<F, S> b)) return false;
            if (!System.Collections.Generic.EqualityComparer<F>.Default.Equals(_1, b._1)) return false;
            if (!System.Collections.Generic.EqualityComparer<S>.Default.Equals(_2, b._2)) return false;
            return true;
        }

        /// <summary>
        /// Same as .first and .second name in python.
        /// </summary>
        public F _1 { get => first; set => first = value; }

        /// <summary>
        /// Same as .first and .second name in python.
        /// </summary>
        public S _2 { get => second; set => second = value; }
    }
}
