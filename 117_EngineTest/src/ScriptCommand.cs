/*
 * Shared base for test-script commands. It holds the owning TestScript plus the parsed command
 * name and arguments. It gives subclasses helpers for output, assertion reporting, argument-count
 * checks and case-insensitive name matching. Output and assertion results go to the script, while
 * failures are thrown as RequestFailure.
 */
namespace Engine.Test
{
    using System;

    using Engine.Command;
    using Engine.Misc;

    internal class ScriptCommand
    {
        protected TestScript m_Script;
        protected string m_CommandRaw;
        protected string m_Command;
        protected string[] m_Args;

        protected LispUtils.LinePartition m_Partition;

        public TestScript Script { get { return m_Script; } set { m_Script = value; } }


        /// <summary>
        /// m_Script must be assigned, through Script or by a subclass, before this or the assertion
        /// helpers run, or a NullReferenceException results.
        /// </summary>
        protected void ShowInfo(string msg)
        {
            m_Script.Supervisor.ShowInfo(msg);
        }
        protected void ShowInfo(string fmt, params object[] objects)
        {
            ShowInfo(string.Format(fmt, objects));
        }

        public static void Fail(string s)
        {
            throw new RequestFailure(s);
        }
        public static void Fail(string fmt, params object[] objects)
        {
            Fail(string.Format(fmt, objects));
        }

        protected void AssertionSucceeded()
        {
            m_Script.AssertionSucceeded();
        }
        protected void AssertionFailed(bool bBreak, bool bExplicit, string description)
        {
            m_Script.AssertionFailed(bBreak, bExplicit, description);
        }
        protected void AssertionFailed(bool bBreak, bool bExplicit, string fmt, params object[] objects)
        {
            AssertionFailed(bBreak, bExplicit, string.Format(fmt, objects));
        }

        /// <summary>
        /// Throws the same RequestFailure as Fail, so a catch block cannot tell a syntax error from
        /// any other failure by exception type.
        /// </summary>
        public static void SyntaxError(string s)
        {
            throw new RequestFailure(s);
        }
        public static void SyntaxError(string fmt, params object[] objects)
        {
            SyntaxError(string.Format(fmt, objects));
        }

        /// <summary>
        /// Compares after invariant lowercasing, so "Foo.TXT" and "foo.txt" are equal; a null name
        /// throws.
        /// </summary>
        protected bool StringEqual(string name1, string name2)
        {
            string file1 = name1.ToLowerInvariant();
            string file2 = name2.ToLowerInvariant();
            return file1.Equals(file2);
        }

        protected bool EnoughStringEqual(string substring, string fullstring)
        {
            return EnoughStringEqual(substring, fullstring, 0);
        }
        /// <summary>
        /// Abbreviation match: substring must be at least n characters and a case-insensitive
        /// prefix of fullstring. With n=3, "ver" matches "Verbose" but "v" does not; with n=0 an
        /// empty substring matches anything.
        /// </summary>
        protected bool EnoughStringEqual(string substring, string fullstring, int n)
        {
            return ((substring.Length >= n) &&
                    fullstring.StartsWith(substring, StringComparison.InvariantCultureIgnoreCase));
        }

        protected void ArgCheck(int n)
        {
            ArgCheck(n, n);
        }
        protected void ArgCheck(int n, string syntax)
        {
            ArgCheck(n, n, syntax);
        }
        /// <summary>
        /// Bounds are inclusive, and the error shows the usage text rather than the counts.
        /// </summary>
        protected void ArgCheck(int lo, int hi, string syntax)
        {
            int cnt = m_Args.Length;
            if(cnt < lo || cnt > hi)
                throw new RequestFailure(string.Format("Syntax is: {0} {1}", m_Command, syntax));
        }
        /// <summary>
        /// When lo equals hi the messages state an exact count, e.g. lo=hi=2 with three args gives
        /// "Got 3, expected 2."; otherwise they say "at least" or "at most".
        /// </summary>
        protected void ArgCheck(int lo, int hi)
        {
            int cnt = m_Args.Length;
            if(lo == hi)
            {
                if(cnt < lo)
                    throw new RequestFailure(string.Format("Too few arguments to {0}. Got {1}, expected {2}.", m_Command, cnt, lo));
                if(cnt > hi)
                    throw new RequestFailure(string.Format("Too many arguments to {0}. Got {1}, expected {2}.", m_Command, cnt, hi));
            }
            else
            {
                if(cnt < lo)
                    throw new RequestFailure(string.Format("Too few arguments to {0}. Got {1}, expected at least {2}.", m_Command, cnt, lo));
                if(cnt > hi)
                    throw new RequestFailure(string.Format("Too many arguments to {0}. Got {1}, expected at most {2}.", m_Command, cnt, hi));
            }
        }
        /// <summary>
        /// Only a lower bound is checked, so any number of extra arguments is accepted.
        /// </summary>
        protected void MinArgCheck(int lo)
        {
            int cnt = m_Args.Length;
            if(cnt < lo)
                throw new RequestFailure(string.Format("Too few arguments to {0}. Expected at least {1}.", m_Command, lo));
        }
    }
}
