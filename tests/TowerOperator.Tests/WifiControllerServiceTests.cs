/*
 * Tests WifiControllerService on its own, with no app running: how it parses and keeps a subnet,
 * and a scan over three addresses where a single StandInController answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Contract.Json;
using Controller;
using WifiControllerServices;
using Xunit;

namespace TowerOperator.Tests
{
    public class WifiControllerServiceTests
    {
        [Fact]
        public void SubnetKeepsTheFirstThreePartsAndRefusesOthers()
        {
            // Leading zeros in a part are dropped and only the first three parts are kept.
            // Assigning null leaves the previous subnet, while a string with too few parts or a
            // part that is not a number throws.
            var service = new WifiControllerService("127.000.0.99");
            Assert.Equal("127.0.0.", service.SubnetString);
            service.SubnetString = null;
            Assert.Equal("127.0.0.", service.SubnetString);
            Assert.Throws<Exception>(() => service.SubnetString = "127.0.0");
            Assert.Throws<Exception>(() => service.SubnetString = "127.0.x.1");
        }

        [Fact]
        public void ScanFindsTheControllersThatAnswerWithProgress()
        {
            using (var controller = new StandInController("127.0.0.21", new Dictionary<int, int> { { 1, 10 } }))
            {
                controller.Start();
                var service = new WifiControllerService("127.0.0.0", 1000);
                var done = new ManualResetEventSlim();
                var progress = new List<int>();
                IEnumerable<ControllerJM> found = null;

                // The scan covers last parts 20 to 22. Only 21 answers, and each progress report
                // adds its complete count to the list.
                service.ScanControllers(20, 22, controllers => { found = controllers; done.Set(); }, (total, complete) => progress.Add(complete));

                // The found callback sets the event, and the test allows it up to ten seconds
                // before failing.
                Assert.True(done.Wait(10000));
                var only = Assert.Single(found);
                Assert.Equal("127.0.0.21", only.IPAddress);
                Assert.StartsWith("WF", only.Product);
                Assert.Contains("\"capability\":10", only.Capability);
                // The three probes give the reports 0, 0, 1 and 2, so the last report stays one
                // short of the total.
                Assert.Equal(new[] { 0, 0, 1, 2 }, progress);
            }
        }
    }
}
