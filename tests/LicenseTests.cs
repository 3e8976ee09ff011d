using System.Runtime.Remoting;
using com.renrador.obrabex;
using com.renrador.solmeno;
using com.renrador.transaction;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The licence library's stand-in refuses every checkout; the gated features refuse with it.
    /// </summary>
    [Collection("Bridge")]
    public class LicenseTests
    {
        [Fact]
        public void LicenseQueryReportsTheRefusal()
        {
            Assert.False(LicenseQuery.isValidLicense());
            Assert.False(LicenseQuery.isTimeLimitedLicense());
            Assert.StartsWith("No license was granted", LicenseQuery.getInfo());
        }

        [Fact]
        public void SeveralJavaSidesAreRefused()
        {
            // With the refusing licence, every call that adds or switches a Java side throws.
            Assert.Throws<InvalidLicenseException>(() => JavaSides.addJavaServer("second", JavaScheme.binary, "localhost", 8090));
            Assert.Throws<InvalidLicenseException>(() => JavaSides.setJavaServer("default"));
            Assert.Throws<InvalidLicenseException>(() => JavaSides.resetDefaultJavaServer());
        }

        [Fact]
        public void DotNetTransactionsAreRefused()
        {
            using (new System.Transactions.TransactionScope())
            {
                // Inside a scope, Transaction.Current is not null, so the throw comes from the
                // licence.
                Assert.Throws<InvalidLicenseException>(() => DotNetTM.enable(System.Transactions.Transaction.Current, 10));
            }
        }
    
        [Fact]
        public void FailoverIsRefusedButSwitchesFromBehindTheCheck()
        {
            BELTATRARemotingConfiguration.Configure();
            object proxy = new object();
            FailoverController controller = new FailoverController(proxy);
            FailoverController.initialize(proxy, "jtcp://localhost:8089/BELTATRADispatcher", "fo");
            // Configured in App.config, yet refused by the licence.
            Assert.False(controller.ConfiguredForFailover);
            // The try count comes through even though failover is refused.
            Assert.Equal(2, controller.NumTries);

            // The first failOver answers false yet moves to the second URL. The second answers
            // true.
            Assert.False(controller.failOver());
            Assert.Equal("jtcp://localhost:8092/BELTATRADispatcher", controller.ActiveUrl);
            Assert.True(controller.failOver());
            FailoverController.resetFailover("fo");
            // A reset by name returns to the first URL. An unknown name throws
            // FailoverResetException.
            Assert.Equal("jtcp://localhost:8089/BELTATRADispatcher", controller.ActiveUrl);
            Assert.Throws<FailoverResetException>(() => FailoverController.resetFailover("unknown"));
        }
    }
}
