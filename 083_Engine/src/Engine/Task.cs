/*
 * Stores a delegate together with zero to six arguments so the call can happen later. Each TaskN
 * constructor puts the delegate and its arguments into public fields, and Do calls the delegate
 * with whatever those fields hold at that moment. Any change to a field after construction
 * therefore changes what the delegate receives. ReadWithRegionID here only keeps the Interpreter
 * given to its constructor.
 */
using System;

using alnerex;
using utl_mgd;

namespace Engine
{
    partial class ReadWithRegionID : FunctionBase
    {
        public Interpreter m_interpreter;

        public ReadWithRegionID(Interpreter i)
        {
            // The reference is stored as given, with no null check.
            m_interpreter = i;
        }
    }

//// TaskN: for N=0-6:

// Each Task mirrors the number of arguments (up to 6 at time of writing) in a delegate signature.
class Task0 : Task
{
    public TaskDelegate0 dg;

    public Task0(TaskDelegate0 _dg) { dg = _dg; }
    virtual public void Do()
    {
        dg();
        // Keeps this task object reachable until the delegate call has returned.
        GC.KeepAlive(this);
    }
}
//////////////////////////////
// Task1
class Task1<T1> : Task
{
    public T1 t1;
    public TaskDelegate1<T1> dg;
    /// <summary>
    /// Arguments are captured when the task is built. For reference types only the reference is
    /// stored, so changes to the referenced object before Do are visible to the delegate.
    /// </summary>
    public Task1(TaskDelegate1<T1> _dg, T1 _t1){ t1 = _t1; dg = _dg; }
    virtual public void Do()
    {
        dg(t1);
        GC.KeepAlive(this);
    }
}
//////////////////////////////
// Task2
class Task2<T1, T2> : Task
{
    public T1 t1;
    public T2 t2;
    public TaskDelegate2<T1, T2> dg;

    public Task2(TaskDelegate2<T1, T2> _dg, T1 _t1, T2 _t2){ t1 = _t1; t2 = _t2; dg = _dg; }
    virtual public void Do()
    {
        dg(t1, t2);
        GC.KeepAlive(this);
    }
}
//////////////////////////////
// Task3
class Task3<T1, T2, T3> : Task
{
    public T1 t1;
    public T2 t2;
    public T3 t3;
    public TaskDelegate3<T1, T2, T3> dg;

    public Task3(TaskDelegate3<T1, T2, T3> _dg, T1 _t1, T2 _t2, T3 _t3){ t1 = _t1; t2 = _t2; t3 = _t3; dg = _dg; }
    virtual public void Do()
    {
        // The arguments are passed in field order t1, t2, t3, the same order the constructor takes
        // them after the delegate.
        dg(t1, t2, t3);
        GC.KeepAlive(this);
    }
}
//////////////////////////////
// Task4
class Task4<T1, T2, T3, T4> : Task
{
    public T1 t1;
    public T2 t2;
    public T3 t3;
    public T4 t4;
    public TaskDelegate4<T1, T2, T3, T4> dg;

    public Task4(TaskDelegate4<T1, T2, T3, T4> _dg, T1 _t1, T2 _t2, T3 _t3, T4 _t4) 
    { t1 = _t1; t2 = _t2; t3 = _t3; t4 = _t4; dg = _dg; }
    virtual public void Do()
    {
        dg(t1, t2, t3, t4);
        GC.KeepAlive(this);
    }
}
//////////////////////////////
// Task5
class Task5<T1, T2, T3, T4, T5> : Task
{
    public T1 t1;
    public T2 t2;
    public T3 t3;
    public T4 t4;
    public T5 t5;
    public TaskDelegate5<T1, T2, T3, T4, T5> dg;

    public Task5(TaskDelegate5<T1, T2, T3, T4, T5> _dg, T1 _t1, T2 _t2, T3 _t3, T4 _t4, T5 _t5) 
    { t1 = _t1; t2 = _t2; t3 = _t3; t4 = _t4; t5 = _t5; dg = _dg; }
    virtual public void Do()
    {
        dg(t1, t2, t3, t4, t5);
        GC.KeepAlive(this);
    }
}
//////////////////////////////
// Task6
class Task6<T1, T2, T3, T4, T5, T6> : Task
{
    public T1 t1;
    public T2 t2;
    public T3 t3;
    public T4 t4;
    public T5 t5;
    public T6 t6;
    public TaskDelegate6<T1, T2, T3, T4, T5, T6> dg;

    public Task6(TaskDelegate6<T1, T2, T3, T4, T5, T6> _dg, T1 _t1, T2 _t2, T3 _t3, 
                 T4 _t4, T5 _t5, T6 _t6) 
    {
        // The delegate comes first in the parameter list but is assigned last. Nothing runs until
        // Do is called.
        t1 = _t1; t2 = _t2; t3 = _t3; t4 = _t4; t5 = _t5; t6 = _t6; dg = _dg; 
    }
    virtual public void Do()
    {
        dg(t1, t2, t3, t4, t5, t6);
        GC.KeepAlive(this);
    }
}
} // namespace
