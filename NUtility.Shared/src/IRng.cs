using System.Collections.Generic;

namespace NUtility.Shared
{
    /// <summary>
    /// Provides the base methods for a random number generator object within Brarator.
    /// </summary>
    public interface IRng
    {
        /// <summary>
        /// Starting value this random number generator was seeded with.
        /// </summary>
        int Seed { get; }

        /// <summary>
        /// The number of times this random number generator has been calledto produce a random number.
        /// </summary>
        int Calls { get; }

        /// <summary>
        /// Get the next random number from this generator. Range is from Int.Min to Int.Max.
        /// </summary>
        int Next();

        /// <summary>
        /// Gets the next random number from this generator within the given range.
        /// </summary>
        int Next(int max);

        /// <summary>
        /// Gets the next random number from this generator within the given range.
        /// </summary>
        int Next(int min, int max);

        /// <summary>
        /// Shuffles all the contents of the array. Does not shuffle the array itself.
        /// </summary>
        void Shuffle<T>(T[] ary);

        /// <summary>
        /// Shuffles all the contents of the list. Does not shuffle the list itself.
        /// </summary>
        void Shuffle<T>(IList<T> ary);

        /// <summary>
        /// Gets a random element from an array.
        /// </summary>
        T Random<T>(T[] ary);

        /// <summary>
        /// Gets a random element from a list.
        /// </summary>
        T Random<T>(IList<T> ary);
    }
}
