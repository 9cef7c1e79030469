/*
 * Keeps values in a dictionary keyed by place, as in-memory IMathcadComponent implementations for
 * engine commands. SetValue and GetValue work only after a successful LockComponent, and a place
 * never set reads as a shared "UNBOUND" string value. DummyComponent1 can check places and values,
 * and PickyComponent1 always turns that checking on. HalfBusyComponent1 refuses every Nth lock
 * attempt, and BusyComponent1 sets N to 1. Commit does nothing, and unchanged values are never
 * skipped.
 */
using System;
using System.Collections.Generic;

using Microsoft.Win32;

using Mpl.Run;
using Mpl.Execute;
using Mpl.Logic;
using Mpl.Drivers;
using Mpl.Unit;

using Mathcad;
using Mathcad.Automation;
using Mathcad.Axp.Engine;

namespace Engine.Test
{
    partial class EngineCommand : ScriptCommand
    {
        public partial class DummyComponent1 : IMathcadComponent
        {
            public DummyComponent1()
            {
                m_Values = new Dictionary<string, IValue>();
            }

            public DummyComponent1(bool checking)
            {
                m_Values = new Dictionary<string, IValue>();
                m_Checking = checking;
            }

            /// <summary>
            /// With checking off this returns at once. With checking on, a place must be exactly a
            /// letter then a digit: "A1" passes, while "A10" or "1A" throw AppException code 1.
            /// </summary>
            void CheckPlace(string place)
            {
                if (!m_Checking)
                    return;

                if (place.Length != 2 || !Char.IsLetter(place[0]) || !Char.IsDigit(place[1]))
                {
                    throw new AppException("Bad place.", null, 1, 0);
                }
            }

            /// <summary>
            /// With checking on, only NumericValue or StringValue are accepted; any other value
            /// throws AppException code 2.
            /// </summary>
            void CheckValue(IValue value)
            {
                if (!m_Checking)
                    return;

                if (!(value is NumericValue) && !(value is StringValue))
                {
                    throw new AppException("Bad value.", null, 2, 0);
                }
            }

            /// <summary>
            /// The lock is not reentrant: a second call while locked returns false instead of
            /// waiting.
            /// </summary>
            public bool LockComponent()
            {
                if (m_Locked)
                    return false;

                m_Locked = true;
                return true;
            }

            /// <summary>
            /// Throws instead of waiting when already locked; otherwise it behaves like the
            /// overload without arguments.
            /// </summary>
            public bool LockComponent(bool wait)
            {
                if (m_Locked)
                    throw new Exception("Situation not handled.");

                return LockComponent();
            }

            public void UnlockComponent()
            {
                m_Locked = false;
            }

            public void SetValue(string place, IValue value)
            {
                if (!m_Locked)
                    throw new Exception("SetValue when not locked.");

                CheckPlace(place);
                CheckValue(value);

                // Setting the same place again overwrites the earlier value.
                m_Values[place] = value;
            }

            public IValue GetValue(string place)
            {
                if (!m_Locked)
                    throw new Exception("GetValue when not locked.");

                CheckPlace(place);

                if (m_Values.ContainsKey(place))
                    return m_Values[place];

                // A place that was never set gets the shared unbound value, the same instance on
                // each call.
                return s_Unbound;
            }

            public bool ShouldSkipUnchangedValue(string place)
            {
                return false;
            }

            public void Commit()
            {
            }

            /// <summary>
            /// Builds the unbound value once per type, before first use.
            /// </summary>
            static DummyComponent1()
            {
                s_Unbound = new StringValue("UNBOUND");
            }
        }

        public class PickyComponent1 : DummyComponent1
        {
            public PickyComponent1()
                : base(true)
            {
            }
        }

        public partial class HalfBusyComponent1 : IMathcadComponent
        {
            public HalfBusyComponent1()
            {
                m_Values = new Dictionary<string, IValue>();
                m_BusyFrequency = 2;
            }

            public HalfBusyComponent1(int frequency)
            {
                m_Values = new Dictionary<string, IValue>();
                m_BusyFrequency = 2;
                m_BusyFrequency = frequency;
            }

            public bool LockComponent()
            {
                // The counter rises on every attempt, including attempts refused because the
                // component is already locked. With frequency 2: attempt 1 gives 1 % 2 = 1 and
                // locks; after an unlock, attempt 2 gives 0 and is refused; attempt 3 locks again.
                m_BusyState++;

                if (m_Locked)
                    return false;

                if (m_BusyState % m_BusyFrequency == 0)
                    return false;

                m_Locked = true;
                return true;
            }

            public bool LockComponent(bool wait)
            {
                if (m_Locked)
                    throw new Exception("Situation not handled.");

                return LockComponent();
            }

            public void UnlockComponent()
            {
                m_Locked = false;
            }

            public void SetValue(string place, IValue value)
            {
                if (!m_Locked)
                    throw new Exception("SetValue when not locked.");

                // This class does no place or value checking.
                m_Values[place] = value;
            }

            public IValue GetValue(string place)
            {
                if (!m_Locked)
                    throw new Exception("GetValue when not locked.");

                if (m_Values.ContainsKey(place))
                    return m_Values[place];

                return s_Unbound;
            }

            public bool ShouldSkipUnchangedValue(string place)
            {
                return false;
            }

            public void Commit()
            {
            }

            static HalfBusyComponent1()
            {
                s_Unbound = new StringValue("UNBOUND");
            }
        }

        /// <summary>
        /// With frequency 1, every counter value % 1 is 0, so LockComponent always returns false
        /// and SetValue or GetValue always throw.
        /// </summary>
        public class BusyComponent1 : HalfBusyComponent1
        {
            public BusyComponent1()
                : base(1)
            {
            }
        }
    }
}
