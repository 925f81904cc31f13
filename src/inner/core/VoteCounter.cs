using System;
using System.Collections;
using OnBarcode.BarcodeReader.inner.debug;

namespace OnBarcode.BarcodeReader.inner.core
{
    /// <summary>
    /// This class implements the logic of "plurality vote" as approach to elect a unique
    /// winner from multiple candidates.
    ///
    /// The voting logic would be: the candidate with the highest votes among the pool would be
    /// the winner -- No less than 30% of the votes in the pool.
    /// </summary>
    internal class VoteCounter
    {
        private Hashtable votes;
        /// <summary>
        /// keys keeps insertion order, because Hashtable order is not defined. On a tie, the key
        /// added first wins.
        /// </summary>
        private ArrayList keys;
        private int totalVotes;
        private Object winner;
        private static double minimumShare = 0.3d;

        /// <summary>
        /// Constructor for no parameters.
        /// </summary>
        public VoteCounter()
        {
            votes = new Hashtable();
            keys = new ArrayList();
            totalVotes = 0;
            winner = null;
        }

        /// <summary>
        /// Add a new candidate into a pool of candidates.
        /// </summary>
        /// <param name="key">Key is the index of the candidate. Then all identical
        /// candidates can be grouped together to give votes.
        /// </param>
        public void add(Object key)
        {
            // Keys are grouped by Equals and GetHashCode, so boxed ints of equal value share one
            // count.
            if (votes.Contains(key))
            {
                int count = (int)votes[key];
                votes[key] = count + 1;
            }
            else
            {
                votes.Add(key, 1);
                keys.Add(key);
            }
            totalVotes++;
        }

        /// <summary>
        /// Exhausting the pool to find the unique ultimate winner. Note: The winner
        /// must get at least "alpha" percentage of the votes to win. The value of
        /// "alpha" has been statically defined with value 0.3.
        /// </summary>
        /// <returns>Returns the winner or null if no winner can be produced (e.g.,
        /// when each candidate only gets minority votes) </returns>
        public Object getWinner()
        {
            if (votes.Count == 0)
            {
                return null;
            }
            // A non-null winner is cached, so later add calls do not change it. A null result is
            // not cached and is recomputed on the next call.
            if (winner == null)
            {
                winner = electWinner();
            }
            return winner;
        }

        /// <summary>
        /// Returns the candidate with the most votes, ignoring -1.
        /// </summary>
        /// <returns>Returns the winner or null if it gets less than 30% of the votes.</returns>
        private Object electWinner()
        {
            Object best = null;
            int bestCount = 0;

            if (keys.Count == 0)
            {
                return null;
            }

            for (int i = 0; i < keys.Count; i++)
            {
                Object key = keys[i];
                int count = (int)votes[key];

                // Keys must be ints, or the cast throws. -1 is never elected, but its votes still
                // count in totalVotes. For example, with three -1 votes and one vote for 7, 1 < 4
                // × 0.3 = 1.2, so no winner.
                if ((int)key != -1 && count > bestCount)
                {
                    best = key;
                    bestCount = count;
                }
            }
            // The test is strict less-than: with 10 votes the threshold is 3.0, so a key with
            // exactly 3 votes still wins.
            if (bestCount < totalVotes * minimumShare)
            {
                return null;
            }
            return best;
        }
    }
}
//...................EOF..........
