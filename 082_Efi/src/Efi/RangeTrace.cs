/*
 * Evaluates both lambdas over every combination of values drawn from a list of ranges. The
 * constructor installs a lazy PointEnumerator, so nothing runs until it is first advanced. At that
 * point ArgumentEnumerator wraps each RngVal in a RangeEnumerator and sets Size to the product of
 * the range sizes. MultiRangeEnumerator then steps the ranges like an odometer and yields one
 * argument array per combination, which is applied to lambdaX and lambdaY.
 */
using Lorrevex;
using Mpl.Run;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Efi
{
    /****************************************
     * Name: RangeTrace
     * Desc: Single x, multiple y coordinates
     ***************************************/
    class RangeTrace : Trace
    {
        #region Constructor
        public RangeTrace (Trace.Spec spec, Dim xDim, Dim yDim) :
          base (spec, xDim, yDim)
        {
            // spec.reserved is cast to an object array of RngVal values. Size is not set until the
            // enumerator is first advanced.
            enumerator = PointEnumerator (spec.reserved as object []);
        }
        #endregion

        #region Methods
        public override void Process (Engine engine, int currentTrace)
        {
            engine.ProcessTrace (this, currentTrace);
        }

        object [] BuildArguments (IEnumerator<double> [] arguments)
        {
            // Each call builds a new array of new NumVal values, so a yielded array is unaffected
            // by later steps.
            object [] retVal = new object [arguments.Length];
            for (int i = 0; i < arguments.Length; i++)
            {
                retVal [i] = new NumVal (arguments [i].Current);
            }
            return retVal;
        }

        private IEnumerator<object []> MultiRangeEnumerator (IEnumerator<double> [] arguments)
        {
            System.Diagnostics.Trace.Assert (arguments != null);

            //the first value has to be returned before any enumerator iterating
            yield return BuildArguments (arguments);

            //iterate while at least one enumerator has an element
            while (true)
            {
                //move iteration vector - start with last enumerator 
                //all enumerators with an index lower than the currently iterating 
                //stick at their current element (increment only after the last enumerator has made it around)
                bool stayInLoop = true;
                // The last enumerator moves fastest: with sizes 2 and 3 the index pairs are (0,0),
                // (0,1), (0,2), (1,0), (1,1), (1,2). An exhausted enumerator is reset, and the one
                // before it is advanced.
                for (int i = arguments.Length - 1; i >= 0; i--)
                {
                    var enumerator = arguments [i];

                    if (enumerator.MoveNext ())
                    {
                        yield return BuildArguments (arguments);
                        stayInLoop = false;
                        break;
                    }
                    else
                    {
                        //increment the enumerator with the lower index
                        enumerator.Reset ();
                    }
                }
                // Every enumerator wrapped around, so all combinations have been produced.
                if (stayInLoop)
                {
                    break;
                }
            }
        }

        IEnumerator<object []> ArgumentEnumerator (object [] ranges)
        {
            System.Diagnostics.Trace.Assert (ranges != null);

            var enumerators = new IEnumerator<double> [ranges.Length];
            int count = 1;
            for (int i = 0; i < ranges.Length; i++)
            {
                RngVal rng = ranges [i] as RngVal;
                // Size is the product of all range sizes. An empty ranges array gives Size 1 and a
                // single empty argument array.
                count *= rng.Rsize;
                enumerators [i] = new RangeEnumerator (rng);
            }

            this.Size = count;

            return MultiRangeEnumerator (enumerators);
        }

        IEnumerator<Pair<object>> PointEnumerator (object [] ranges)
        {
            IEnumerator<object []> arguments = ArgumentEnumerator (ranges);

            while (arguments.MoveNext ())
            {
                object x = Util.Evaluate (lambdaX, arguments.Current);
                object y = Util.Evaluate (lambdaY, arguments.Current);
                yield return new Pair<object> (x, y);
            }
        }
        #endregion

        #region RangeEnumerator
        /// <summary>
        /// This enumerator starts at step 0 instead of before the first element, so Current is
        /// valid without a MoveNext, which MultiRangeEnumerator's first yield needs. MoveNext fails
        /// once step reaches Rsize, and Reset returns to 0.
        /// </summary>
        class RangeEnumerator : IEnumerator<double>
        {
            private readonly RngVal m_range;
            private readonly int count = 0;
            private int step = 0;

            public RangeEnumerator (RngVal range)
            {
                m_range = range;
                count = range.Rsize;
            }

            public double Current { get { return m_range.get (step); } }
            public void Dispose ()
            { }
            object System.Collections.IEnumerator.Current { get { return this.Current; } }
            public bool MoveNext () { return ++step < count; }
            public void Reset () { step = 0; }
        }
        #endregion

    }
}
