using System;
using System.Collections;
using OnBarcode.BarcodeReader.inner.debug;

namespace OnBarcode.BarcodeReader.inner.core
{
    /// <summary>
    /// This class implements "plurality vote" algorithm as a means for electing winner from
    /// several candidate messages.
    /// </summary>
    internal class MessageVoter
    {
        private ArrayList candidates;
        /// <summary>
        /// Stays null until process runs, so calling getMsgs before process throws.
        /// </summary>
        private int[] winners;

        private static readonly int NoWinner = -1;

        /// <summary>
        /// Constructor for no parameters.
        /// </summary>
        public MessageVoter()
        {
            candidates = new ArrayList(); // ArrayList<ArrayList<int>>
            winners = null;
        }

        /// <summary>
        /// Add a candidate message into consideration for the winner.
        /// A candidate message is represented as a list of integer values.
        /// </summary>
        /// <param name="msgVals"> the candidate message represented as a list of integers.
        /// </param>
        public void add(ArrayList msgVals)
        {
            candidates.Add(msgVals);
        }

        /// <summary>
        /// Process candidate messages and produce the final array
        /// of values as the encoded message.
        /// 
        /// Algorithm Overview:
        /// 1. Vote on the size of all candidate messages. The winner of the voting on
        /// messages' sizes will be the output message's size -- any message that has a
        /// different size is considered an error message and thus will be discarded.
        /// 2. For each cell position of the output message, vote on the value contained at
        /// this position in all qualified candidate messages. The output message's cell value
        /// would be the winner from this voting. This step is repeated on every cell of the
        /// output message.
        /// </summary>
        public void process()
        {
            // Step 1. Find out the proper message size from the different candidates.

            VoteCounter sizeVote = new VoteCounter();
            // Every candidate votes on size, including ones later discarded for having the wrong
            // size.
            for (int index = 0; index < candidates.Count; index++)
            {
                ArrayList candidate = (ArrayList)candidates[index];
                int size = candidate.Count;
                sizeVote.add(size);
            }

            // With no candidates, or no size reaching 30% of the votes, messageSize is 0. getMsgs
            // then returns an empty array, not null.
            int messageSize = 0;
            Object sizeWinner = sizeVote.getWinner();
            if (sizeWinner != null)
            {
                messageSize = (int)sizeWinner;
            }

            // Step 2. Find out the cell value for each cell in proper message.
            winners = new int[messageSize];
            for (int i = 0; i < messageSize; i++)
            {
                VoteCounter cellVote = new VoteCounter();
                for (int index = 0; index < candidates.Count; index++)
                {
                    ArrayList candidate = (ArrayList)candidates[index];
                    // Only candidates of the winning size vote here, and the 30% share is taken of
                    // those votes alone. For example, with 3 qualifying candidates a cell needs 1
                    // vote, since 3 × 0.3 = 0.9.
                    if (candidate.Count == messageSize)
                    {
                        // Values must be boxed ints. A value of -1 is never elected by
                        // VoteCounter, which is why -1 can also serve as NoWinner.
                        int cellValue = (int)candidate[i];
                        cellVote.add(cellValue);
                    }
                }
                Object cellWinner = cellVote.getWinner();
                if (cellWinner != null)
                {
                    winners[i] = (int)cellWinner;
                }
                else
                {
                    // A single NoWinner cell makes getMsgs return null for the whole message.
                    winners[i] = NoWinner;
                }
            }
        }

        /// <summary>
        /// Get the final winner from candidate messages.
        /// </summary>
        /// <returns>Returns the final winner. Returns null if any cell has no viable winner
        /// (i.e., less than 30% votes)</returns>
        public int[] getMsgs()
        {
            for (int index = 0; index < winners.Length; index++)
            {
                if (winners[index] == NoWinner)
                {
                    return null;
                }
            }
            return winners;
        }
    }
}
