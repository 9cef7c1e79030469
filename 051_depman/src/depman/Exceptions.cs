/*
 * Dependency exceptions: SafeAbortException signals a requested interrupt, and DepNeededException
 * carries the Position whose result a lookup still needs. Both derive from DepException, which is
 * thrown when a lookup can't answer.
 */
using System;

namespace depman
{
    public class DepException : Exception
    {
        public DepException()
        {
        }
    };

    public class SafeAbortException : DepException
    {
        public SafeAbortException()
        {
        }
    }

    public class DepNeededException : DepException
    {
        public unsafe DepNeededException(Position* _p)
        {
            p = _p;
        }

        public unsafe Position* GetLocation()
        {
            return p;
        }

        private unsafe Position* p;
    };
};
