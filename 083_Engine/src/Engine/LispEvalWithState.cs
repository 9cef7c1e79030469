/*
 * Calls the wrapped function with environment and state, and converts what it returns into an
 * ActionResult that carries a state. Thrown Condition and ReaderException errors become
 * error-value results instead of propagating.
 */
using depman;
using Display;
using Engine;
using Library;
using mccore;
using mcstd;
using alnerex;
using System;
using Environment = depman.Environment;

namespace Engine {
    public class LispEvalWithState : LispEval {
        public override ActionResult Invoke(Environment env, object state) {
            object val;
            
            try {
                val = m_func.Invoke2(env, state);
                var cons = val as PCons;
                if (cons != null)
                {
                    var head = cons.hd;
                    // A cons is read as (value new-state): its second element replaces the
                    // incoming state.
                    state = cons.tl.hd;
                    return head.Result(state);
                }
                else
                {
                    return val.Result(state);
                }
            }
            catch(Condition condition) {
                return condition.ErrorValue().Result(state);
            } 
            catch (ReaderException rex)
            {
                return rex.ErrorValue().Result(state);
            }
        }
    }
}
