using Engine.Command;
using Lorrevex;
using Mpl.Run;
using Xunit;

// The engine's core and the runtime's options are one per process: the test classes that start
// engines run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Engine.Tests
{
    // The document option restricted_mode, set through the engine as the worksheet sends it,
    // switches the runtime's premium check on: a premium function is then refused.
    public class RestrictedModeTests : System.IDisposable
    {
        readonly CommandKernel m_kernel = new CommandKernel();

        public void Dispose()
        {
            m_kernel.Unload();
        }

        [Fact]
        public void RestrictedModeSetThroughTheEngineRefusesPremiumFunctions()
        {
            m_kernel.Initialize();
            VirtualDocument doc = m_kernel.CurrentDocument;
            new RuntimeOptions().SyncToThread();
            var square = DelegateFunction.make(new F<object, object>(x => new NumVal(((NumVal)x).Real * ((NumVal)x).Real)), 1);
            var premium = (Function)McdRun.values.userfunc(null, null, McdRun.StdArgs.singleton, square);

            doc.SetOption("restricted_mode", true);
            try
            {
                Assert.Equal(true, doc.GetOption("restricted_mode"));
                var e = Record.Exception(() => premium.Call_1<object, object>(new NumVal(3.0)));
                Assert.Equal("premium%_only", AppException.asAppException(e).Message);
            }
            finally { doc.SetOption("restricted_mode", false); }

            Assert.Equal(9.0, ((NumVal)premium.Call_1<object, object>(new NumVal(3.0))).Real);
        }
    }
}
