/*
 * Gives the tests one entry point to the host services reached through ServiceLocator:
 * configuration writes and reads, data values, requests posted to registered services, polling,
 * and new PLC proxies on the simulated driver. The assembly attribute runs tests one at a time, so
 * settings one test writes are not changed by another while it runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Cimetrix.CimControlFramework.Configuration;
using Cimetrix.CimControlFramework.Data;
using Cimetrix.CimControlFramework.Notifications;
using Cimetrix.Library;
using Cimetrix.Value;
using TALTALOR.Common.Equipment;
using TALTALOR.PeripheralProxy;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Does the host's part for the tests: configuration values, requests and the values it holds.
/// </summary>
static class Host
{
    public const string SimulatedPLC = "TALTALOR.Common.Equipment.SimulatedOmronPLC, Stubs";

    public static void Set(string name, object value)
    {
        // Values are stored as invariant-culture strings, so 0.5 is written "0.5" in any locale.
        ServiceLocator<IConfigurationClientService, ConfigurationClientService>.Service.SetParameterValues(
            new[] { name }, new[] { Convert.ToString(value, CultureInfo.InvariantCulture) });
    }

    public static string Config(string name)
    {
        return ServiceLocator<IConfigurationClientService, ConfigurationClientService>.Service.GetParameterValue(name, "");
    }

    public static object Value(string owner, string name)
    {
        return ServiceLocator<IDataClientService, DataClientService>.Service.GetValue(owner, name);
    }

    /// <summary>
    /// Posts a request and returns its response, if any; parameters alternate name and value, an
    /// object[] value becomes a list.
    /// </summary>
    public static Response Post(string component, string service, params object[] parameters)
    {
        var values = new Dictionary<string, CxValue>();
        for (int i = 0; i < parameters.Length; i += 2)
        {
            // Parameters go in name/value pairs; an odd count makes parameters[i + 1] throw
            // IndexOutOfRangeException.
            values[(string)parameters[i]] = ToCxValue(parameters[i + 1]);
        }
        // SingleOrDefault gives null when the handler posted no response and throws if it posted
        // more than one.
        return ServiceLocator<INotificationClientService, NotificationClientService>.Service.PostRequest(component, service, values).SingleOrDefault();
    }

    public static void WaitFor(Func<bool> condition)
    {
        // Polls every 50 ms and fails the test once ten seconds pass without the condition
        // holding.
        DateTime until = DateTime.Now.AddSeconds(10);
        while (!condition())
        {
            Assert.True(DateTime.Now < until, "timed out");
            Thread.Sleep(50);
        }
    }

    public static OmronPLCProxy NewPLC(string name, string driverClass = SimulatedPLC)
    {
        var proxy = new OmronPLCProxy(name, new BaseLightTower(name + "Tower"), driverClass, driverClass);
        // Initialize is awaited, so the proxy is already connected when it is returned.
        proxy.Initialize().WaitForCompletion();
        return proxy;
    }

    private static CxValue ToCxValue(object value)
    {
        var list = value as object[];
        // Arrays are converted recursively, so nested object[] values become nested lists.
        return new CxValue(list == null ? value : list.Select(ToCxValue).ToList());
    }
}
