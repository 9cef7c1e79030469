/*
 * Packs a seven-argument delegate with its arguments so the call can be held as a Task and run
 * later through Do.
 */
namespace Engine {
    internal class Task7<T1,T2,T3,T4,T5,T6,T7>: Task {

        public T1 t1;
        public T2 t2;
        public T3 t3;
        public T4 t4;
        public T5 t5;
        public T6 t6;
        public T7 t7;

        public TaskDelegate7<T1,T2,T3,T4,T5,T6,T7> dg;

        public Task7(TaskDelegate7<T1,T2,T3,T4,T5,T6,T7> _dg,T1 _t1,T2 _t2,T3 _t3,T4 _t4,T5 _t5,T6 _t6,T7 _t7 ) {
            t1=_t1;
            t2=_t2;
            t3=_t3;
            t4=_t4;
            t5=_t5;
            t6=_t6;
            t7=_t7;
            dg=_dg;
        }

        /// <summary>
        /// Do reads the public fields when it runs, so the delegate gets any values assigned to
        /// them after construction.
        /// </summary>
        public virtual void Do() {
            dg(t1,t2,t3,t4,t5,t6,t7);
        }
    }
}
