/*
 * Tests EventManagerNova, which passes Nova start notifications to an INovaEventListener and
 * serves them through a WCF ServiceHost on a named pipe. The first test calls the three overloads
 * directly without opening a host, so its pipe address is never used; the second opens the host on
 * a test address, checks its single endpoint and operations, then closes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using Evvovik.ConnectCenter.AutoUpdate.InterfacesNova;
using Evvovik.DentalPortal.ConnectCenter.InterfacesClient;
using Evvovik.DentalPortal.ConnectCenter.NovaEventManager;
using Xunit;

namespace ConnectCenter.Tests
{
    public class EventManagerNovaTests
    {
        /// <summary>
        /// Records each notification in the order received.
        /// </summary>
        private class Listener : INovaEventListener
        {
            public readonly List<INovaApplicationStartedEventArgs> Received = new List<INovaApplicationStartedEventArgs>();

            public void OnNovaApplicationStarted(INovaApplicationStartedEventArgs args)
            {
                Received.Add(args);
            }
        }

        /// <summary>
        /// Joins the five fields with "|", writing a null field as "null".
        /// </summary>
        private static string Values(INovaApplicationStartedEventArgs a)
        {
            return string.Join("|", new[] { a.ProductName, a.Version, a.ApplicationBaseDirectory, a.CultureInfoName, a.JsonPayload }.Select(v => v ?? "null"));
        }

        [Fact]
        public void EachOverloadHandsTheNotificationToTheListener()
        {
            var listener = new Listener();
            var manager = new EventManagerNova(listener, "net.pipe://localhost/unused", "Notification");

            manager.NovaApplicationStarted("Cad", "1.2", @"C:\Cad");
            manager.NovaApplicationStarted("Cad", "1.2", @"C:\Cad", "de-DE");
            manager.NovaApplicationStarted("Cad", "1.2", @"C:\Cad", "de-DE", "{\"a\":1}");

            // The shorter overloads show empty fields rather than "null", so they pass empty
            // strings for the missing culture and payload; e.g. the three-argument call yields
            // "Cad|1.2|C:\Cad||".
            Assert.Equal(new[] { @"Cad|1.2|C:\Cad||", @"Cad|1.2|C:\Cad|de-DE|", "Cad|1.2|C:\\Cad|de-DE|{\"a\":1}" },
                listener.Received.ConvertAll(Values));
        }

        [Fact]
        public void StartOpensTheHostAndStopClosesIt()
        {
            var manager = new EventManagerNova(new Listener(), "net.pipe://localhost/ConnectCenterTests", "Notification");
            // The host is private, so it is read by reflection after Start creates it.
            var hostField = typeof(EventManagerNova).GetField("_host", BindingFlags.NonPublic | BindingFlags.Instance);

            manager.Start();
            var host = (ServiceHost)hostField.GetValue(manager);
            Assert.Equal(CommunicationState.Opened, host.State);
            var endpoint = Assert.Single(host.Description.Endpoints);
            // The endpoint address is the base address with the endpoint name appended after a
            // slash.
            Assert.Equal("net.pipe://localhost/ConnectCenterTests/Notification", endpoint.Address.Uri.ToString());
            // Each overload is exposed as its own named operation.
            Assert.Equal(new[] { "NovaApplicationStarted", "NovaApplicationStartedWithCulture", "NovaApplicationStartedWithPayload" },
                endpoint.Contract.Operations.Select(o => o.Name).OrderBy(n => n));

            manager.Stop();
            Assert.Equal(CommunicationState.Closed, host.State);
        }
    }
}
