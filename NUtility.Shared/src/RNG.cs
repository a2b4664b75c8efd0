using System.Collections.Generic;

namespace NUtility.Shared {
    /// <summary>
    /// Extensions to make the RNG more fun to use.
    /// </summary>
    public static class RNG {
        /// <summary>
        /// The random number generator
        /// </summary>
        public static SbRandom R = new SbRandom();


        /// <summary>
        /// Counts draws so GetRng(Seed, Calls) can fast-forward a fresh generator by that many
        /// Next() calls. Every method must add exactly the number of draws the helper it calls
        /// makes.
        /// </summary>
        private class Rng : IRng {
            private readonly int _seed;
            private readonly SbRandom _r;
            private int _calls;

            public int Seed {
                get { return _seed; }
            }

            public int Calls {
                get { return _calls; }
            }
            public Rng(int seed) {
                _seed = seed;
                _r = new SbRandom(seed);
            }

            public int Next() {
                _calls++;
                return _r.Next();
            }

            public int Next(int max) {
                _calls++;
                return _r.Next(max);
            }

            public int Next(int min, int max) {
                _calls++;
                return _r.Next(min, max);
            }

            void IRng.Shuffle<T>(T[] ary) {
                // The shuffle draws once for each element after the first, so n - 1 draws; arrays
                // of 0 or 1 element draw nothing.
                if (ary.Length > 1) _calls += ary.Length - 1;
                RNG.Shuffle(ary, _r);
            }

            void IRng.Shuffle<T>(IList<T> ary) {
                if (ary.Count > 1) _calls += ary.Count - 1;
                RNG.Shuffle(ary, _r);
            }

            T IRng.Random<T>(T[] ary) {
                // RNG.Random draws only when there are two or more elements, so no call is counted
                // otherwise.
                if (ary.Length > 1) _calls++;
                return RNG.Random(ary, _r);
            }

            T IRng.Random<T>(IList<T> ary) {
                if (ary.Count > 1) _calls++;
                return RNG.Random(ary, _r);
            }
        }

        /// <summary>
        /// Created on the first GetRng() call and seeded from R, then shared by every later caller.
        /// </summary>
        private static IRng _default;

        /// <summary>
        /// Shuffles the specified array.
        /// </summary>
        /// <typeparam name="T">The values being shuffled</typeparam>
        /// <param name="array">The array to destructively shuffle</param>
        public static void Shuffle<T>(this T[] array) {
            Shuffle(array, R);
        }

        /// <summary>
        /// Shuffles the specified list.
        /// </summary>
        /// <typeparam name="T">The values being shuffled</typeparam>
        /// <param name="list">The list to destructively shuffle</param>
        public static void Shuffle<T>(this IList<T> list) {
            Shuffle(list, R);
        }

        /// <summary>
        /// Returns a random element from the provided array.
        /// </summary>
        /// <typeparam name="T">The type of the parameters</typeparam>
        /// <param name="array">The array to random</param>
        /// <returns>A Random element of the array</returns>
        public static T Random<T>(this T[] array) {
            return Random(array, R);
        }

        /// <summary>
        /// Returns the specified element of a list.
        /// </summary>
        /// <typeparam name="T">The values of the list to select from</typeparam>
        /// <param name="list">The list to random.</param>
        /// <returns>A random element of the list.</returns>
        public static T Random<T>(this IList<T> list) {
            return Random(list, R);
        }

        /// <summary>
        /// Returns a random element from the provided list, and removes it
        /// from the list destructively. 
        /// </summary>
        /// <typeparam name="T">The types this list contains</typeparam>
        /// <param name="list">The list.</param>
        public static T RemoveRandom<T>(this IList<T> list) {
            // An empty list yields default(T). A single element is taken without drawing from R.
            switch (list.Count) {
                case 0:
                    return default(T);
                case 1:
                    var min = list[0];
                    list.Clear();
                    return min;
                default:
                    var index = R.Next(list.Count);
                    var val = list[index];
                    list.RemoveAt(index);
                    return val;
            }
        }

        /// <summary>
        /// Shuffles the specified array.
        /// </summary>
        /// <typeparam name="T">The values being shuffled</typeparam>
        /// <param name="array">The array to destructively shuffle</param>
        /// <param name="r">The r.</param>
        public static void Shuffle<T>(this T[] array, SbRandom r) {
            // Fisher-Yates: each step swaps slot n with a random slot in [0, n]. Four elements
            // draw Next(4), Next(3) and Next(2), which is the n - 1 count that Rng records.
            int n = array.Length;
            while (n > 1) {
                n--;
                int k = r.Next(n + 1);
                T tmp = array[k];
                array[k] = array[n];
                array[n] = tmp;
            }
        }

        /// <summary>
        /// Shuffles the specified list.
        /// </summary>
        /// <typeparam name="T">The values being shuffled</typeparam>
        /// <param name="list">The list to destructively shuffle</param>
        /// <param name="r">The seed.</param>
        public static void Shuffle<T>(this IList<T> list, SbRandom r) {
            int n = list.Count;
            while (n > 1) {
                n--;
                int k = r.Next(n + 1);
                T tmp = list[k];
                list[k] = list[n];
                list[n] = tmp;
            }
        }
        /// <summary>
        /// Returns a random element from the provided array.
        /// </summary>
        /// <typeparam name="T">The type of the parameters</typeparam>
        /// <param name="array">The array to random</param>
        /// <param name="r">The seedable RNG</param>
        /// <returns>A Random element of the array</returns>
        public static T Random<T>(this T[] array, SbRandom r)
        {
            // An empty array yields default(T) rather than throwing, so a stored default value
            // cannot be told apart from "empty".
            switch (array.Length) {
                case 0:
                    return default(T);
                case 1:
                    return array[0];
                default:
                    return array[r.Next(array.Length)];
            }
        }

        /// <summary>
        /// Returns the specified element of a list.
        /// </summary>
        /// <typeparam name="T">The values of the list to select from</typeparam>
        /// <param name="list">The list to random.</param>
        public static T Random<T>(this IList<T> list, SbRandom r) {
            switch (list.Count) {
                case 0:
                    return default(T);
                case 1:
                    return list[0];
                default:
                    return list[r.Next(list.Count)];
            }
        }

        /// <summary>
        /// Flips a 50/50 coin
        /// </summary>
        public static bool Coin() {
            return R.NextBool();
        }


        /// <summary>
        /// Gets a random number between 1 and 2
        /// </summary>
        public static int d2() {
            // The 1 + offset turns Next(max), which is read as 0 to max - 1 (the same reading the
            // shuffle's Next(n + 1) uses), into 1 to max.
            return 1 + R.Next(2);
        }

        /// <summary>
        /// Gets a random number between 1 and 3
        /// </summary>
        public static int d3() {
            return 1 + R.Next(3);
        }

        /// <summary>
        /// Gets a random number between 1 and 4
        /// </summary>
        public static int d4() {
            return 1 + R.Next(4);
        }

        /// <summary>
        /// Gets a random number between 1 and 6
        /// </summary>
        public static int d6() {
            return 1 + R.Next(6);
        }


        /// <summary>
        /// Gets a random number between 1 and 10
        /// </summary>
        public static int d10() {
            return 1 + R.Next(10);
        }

        /// <summary>
        /// Gets a random number between 1 and 12
        /// </summary>
        public static int d12() {
            return 1 + R.Next(12);
        }

        /// <summary>
        /// Gets a random number between 1 and 20
        /// </summary>
        public static int d20() {
            return 1 + R.Next(20);
        }

        /// <summary>
        /// Gets a random number between 1 and 50
        /// </summary>
        public static int d50() {
            return 1 + R.Next(50);
        }


        /// <summary>
        /// Gets a random number between 1 and 100
        /// </summary>
        public static int d100() {
            return 1 + R.Next(100);
        }


        /// <summary>
        /// Gets a random number between 1 and 1000
        /// </summary>
        public static int d1000() {
            return 1 + R.Next(1000);
        }


        /// <summary>
        /// Gets a random number between 0 and 100, plus the arguement
        /// </summary>
        public static float rX100(float bonus) {
            // The bonus widens the whole range rather than being added to the result. A bonus of
            // 20 scales by 120, so a NextFloat of 0.5 gives 60.
            return R.NextFloat()*(100 + bonus);
        }

        /// <summary>
        /// Gets a random number between 0 and the arguement
        /// </summary>
        public static float rX(float value) {
            return R.NextFloat()*value;
        }


        /// <summary>
        /// Always the same shared instance, so its Calls count grows with every caller's draws.
        /// </summary>
        public static IRng GetRng() {
            return _default ?? (_default = new Rng(R.Next()));
        }

        public static IRng GetRng(int seed, int calls = 0) {
            var r = new Rng(seed);
            // Each skipped draw is one Next() call, which matches how Rng counts Calls.
            for (var i = 0; i < calls; i++) r.Next();
            return r;
        }


        /// <summary>
        /// Returns a generic value
        /// </summary>
        public static T Option<T>(T a, T b) {
            // Draws 0 or 1. Anything but 1 returns a.
            const int n = 2;
            var r = R.Next(n);
            return r == 1 ? b : a;
        }

        /// <summary>
        /// Returns a generic type.
        /// </summary>
        public static T Option<T>(T a, T b, T c) {
            const int n = 3;
            var r = R.Next(n);
            switch (r) {
                // The default branch covers 0, so a is returned for it.
                default: return a;
                case 1:
                    return b;
                case 2:
                    return c;
            }
        }

        /// <summary>
        /// Returns a generic type
        /// </summary>
        public static T Option<T>(T a, T b, T c, T d) {
            const int n = 4;
            var r = R.Next(n);
            switch (r) {
                default: return a;
                case 1:
                    return b;
                case 2:
                    return c;
                case 3:
                    return d;
            }
        }

        /// <summary>
        /// Return a generic type
        /// </summary>
        public static T Option<T>(T a, T b, T c, T d, T e) {
            const int n = 5;
            var r = R.Next(n);
            switch (r) {
                default:
                    return a;
                case 1:
                    return b;
                case 2:
                    return c;
                case 3:
                    return d;
                case 4:
                    return e;
            }
        }

        /// <summary>
        /// Return a generic type
        /// </summary>
        public static T Option<T>(T a, T b, T c, T d, T e, T f) {
            const int n = 6;
            var r = R.Next(n);
            switch (r) {
                default:
                    return a;
                case 1:
                    return b;
                case 2:
                    return c;
                case 3:
                    return d;
                case 4:
                    return e;
                case 5:
                    return f;
            }
        }

        /// <summary>
        /// Return a Generic type
        /// </summary>
        public static T Option<T>(T a, T b, T c, T d, T e, T f, T g) {
            const int n = 7;
            var r = R.Next(n);
            switch (r) {
                default:
                    return a;
                case 1:
                    return b;
                case 2:
                    return c;
                case 3:
                    return d;
                case 4:
                    return e;
                case 5:
                    return f;
                case 6:
                    return g;
            }
        }
    }
}
