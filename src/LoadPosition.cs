/*
 * Builds two lists for placing cards: values in which each of 1 to listsize/2 appears twice, and a
 * random ordering of the indices 0 to listsize-1. Both are filled in the two-argument constructor
 * by drawing random numbers and rejecting unwanted ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace FlipFind
{
    public class LoadPosition
    {
        List<int> _lst = new List<int>();
        List<int> _nos = new List<int>();
        int dupval = 0; // max no of duplicates
        int listsize = 0; //  size of display items

        public LoadPosition()
        {
        }

        public LoadPosition(int dupval, int listsize)
        {
            this.dupval = dupval;
            this.listsize = listsize;
            CalculateLists();
        }

        internal List<int> GetPopList()
        {
            return this._lst;
        }

        internal List<int> GetSeqList()
        {
            return this._nos;
        }

        internal void CalculateLists()
        {
            int no;
            // Next excludes its upper bound, so draws run from 1 to listsize/2. A value is
            // accepted while it has fewer than two copies, so this loop ends only when listsize is
            // even.
            while (_lst.Count < listsize)
            {
                // generate a number between 1 to half of listsize
                no = GenerateNo(1, listsize / 2 + 1);
                if (GetCount(no) <= 1) // check if it has already duplicated
                {
                    _lst.Add(no); // otherwise insert it the list
                }
            }

            // Keeping only unseen indices yields a random permutation of 0 to listsize-1.
            while (_nos.Count < listsize)
            {
                no = GenerateNo(0, listsize);
                if (!_nos.Contains(no)) _nos.Add(no);
            }
        }

        int GetCount(int no)
        {
            int cnt = 0;
            foreach (int x in _lst)
            {
                if (x == no) cnt++;
            }
            return cnt;
        }

        // tries to avoid repeating the last two generated numbers
        static int no = 0, last = 0, seclast = 0;

        /// <summary>
        /// Compares each draw with the previous two draws held in the static fields, which every
        /// instance shares. A match is redrawn once per check, so repeats can still occur.
        /// </summary>
        int GenerateNo(int min, int max)
        {
            seclast = last;
            last = no;
            Random r = new Random();
            no = r.Next(min, max);
            if (no == seclast) no = r.Next(min, max);
            if (no == last) no = r.Next(min, max);
            return no;
        }
    }

}
