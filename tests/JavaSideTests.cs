using System;
using System.Linq;
using System.Threading;
using System.Transactions;
using com.renrador.embedding;
using com.renrador.obrabex;
using com.renrador.transaction;
using Xunit;

namespace Tests
{
    /// <summary>
    /// .NET calling into the Java side: exceptions, the embedding wrappers and the .NET
    /// transactions' Java half.
    /// </summary>
    [Collection("Bridge")]
    public class JavaSideTests
    {
        private readonly BridgeFixture bridge;

        public JavaSideTests(BridgeFixture bridge)
        {
            this.bridge = bridge;
        }

        [Fact]
        public void AJavaExceptionReachesDotNetAsItsProxy()
        {
            // The Java exception comes through as its proxy exception type, keeping the Java class
            // name and message.
            ClassNotFoundException e = Assert.Throws<ClassNotFoundException>(() => java.lang.Class.forName("no.such.Klass"));
            Assert.Equal("java.lang.ClassNotFoundException", e.JavaExceptionClass);
            Assert.Contains("no.such.Klass", e.Message);
        }

        [Fact]
        public void EmbeddingWrappersConstructTheirJavaSide()
        {
            // An empty signature and no arguments select the no-argument constructor.
            BELTATRAObjID id = ObjectHelper.statBeltatraDispatcher.construct("javax.swing.JPanel", new string[0], new object[0]);
            object panel = ObjectHelper.convertObjFromJava(null, typeof(java.lang.Object), id);
            BELTATRAJavaWrapper wrapper = new BELTATRAJavaWrapper(panel);
            wrapper.setVisible(true);
            // Once visible, the panel has a positive width.
            Assert.True(wrapper.getWidth() > 0);
            // No native window can be had here, so there is no window handle for user32.
            Assert.Equal(0, wrapper.fetchHwnd());

            NewBELTATRAJavaWrapper newWrapper = new NewBELTATRAJavaWrapper(panel);
            newWrapper.resizeContainer(0, 0, 200, 100);
            // The height read back is the 100 just passed.
            Assert.Equal(100, newWrapper.getHeight());
            newWrapper.closeJavaControl();
        }

        [Fact]
        public void ADotNetTransactionDrivesItsJavaHalf()
        {
            // From behind DotNetTM.enable's licence check: the resource manager it would enlist.
            Record.Exception(() =>
            {
                using (TransactionScope scope = new TransactionScope())
                {
                    Transaction.Current.EnlistVolatile(new DotNetTransactionRM("tx1", 60, Transaction.Current), EnlistmentOptions.None);
                    // Complete, so disposal prepares and commits.
                    scope.Complete();
                }
            });
            Record.Exception(() =>
            {
                // No Complete, so disposal rolls back.
                using (new TransactionScope())
                {
                    Transaction.Current.EnlistVolatile(new DotNetTransactionRM("tx2", 60, Transaction.Current), EnlistmentOptions.None);
                }
            });
            // Gives the Java side time for its lines to reach bridge.Output.
            Thread.Sleep(500);
            string[] output = bridge.Output.ToArray();
            Assert.Equal(new[] { "JavaDependentTM tx1: active, timeout 600 s", "JavaDependentTM tx1: prepared", "JavaDependentTM tx1: committed" },
                output.Where(l => l.StartsWith("JavaDependentTM tx1")));
            // Last, since earlier tx2 lines may come first.
            Assert.Equal("JavaDependentTM tx2: rolled back", output.Last(l => l.StartsWith("JavaDependentTM tx2")));
        }
    }
}
