/*
 * Exercises the base component behaviour through the simulated Omron PLC proxy: the host's
 * SetSimulateMode and SetOperatingMode requests, the module-state check that gates ReadSensor
 * commands, and the BaseInterface methods called directly. Each test builds its own proxy under a
 * distinct name, so the data values it reads through Host.Value belong to that proxy alone. Steps
 * within a test depend on order, because each assertion checks the state the request or call
 * before it left behind.
 */
using Cimetrix.CimControlFramework.Equipment.Components;
using Cimetrix.CimControlFramework.Notifications;
using TALTALOR.Common.Base;
using TALTALOR.Common.BaseComponents;
using TALTALOR.Common.Equipment;
using Xunit;

public class BaseComponentTests
{
    [Fact]
    public void SetSimulateModeSwitchesTheModeAndDropsTheConnection()
    {
        var plc = Host.NewPLC("BcSim");
        Assert.Equal(true, Host.Value("BcSim", "IsConnected"));

        // The handler answers with a single Acknowledge response, which Host.Post returns.
        // Afterwards SimulateMode reads 1 while SIMULATEMODE reads the enum name "Sim", so the two
        // names, differing only in case, hold separate values.
        Assert.Equal(ResponseCode.Acknowledge, Host.Post("BcSim", "SetSimulateMode", "Mode", true).Code);
        Assert.Equal(SimModeEnum.Sim, plc.GetSimMode());
        Assert.Equal(1, Host.Value("BcSim", "SimulateMode"));
        Assert.Equal("Sim", Host.Value("BcSim", "SIMULATEMODE"));
        Assert.Equal(false, Host.Value("BcSim", "IsConnected"));
        // Switching to Sim drops the connection, and a read made in that state completes with
        // error code "2" instead of succeeding.
        Assert.Equal("2", plc.ReadSensor("D1", "Int").WaitForCompletion().ErrorCode);

        Host.Post("BcSim", "SetSimulateMode", "Mode", false);
        Assert.Equal(SimModeEnum.Real, plc.GetSimMode());
        Assert.Equal("Real", Host.Value("BcSim", "SIMULATEMODE"));
    }

    [Fact]
    public void CheckStateRejectsFaultedOutsideServiceModeAndPassesIdle()
    {
        var plc = Host.NewPLC("BcCheck");
        Assert.True(plc.ReadSensor("D1", "Int").WaitForCompletion().Succeeded);

        // A Faulted module state shows as ComponentState "Fault", and the same read then completes
        // with error code "3".
        plc.SetModuleState(CustomModuleState.Faulted);
        Assert.Equal("Faulted", Host.Value("BcCheck", "ModuleState"));
        Assert.Equal("Fault", Host.Value("BcCheck", "ComponentState"));
        Assert.Equal("3", plc.ReadSensor("D1", "Int").WaitForCompletion().ErrorCode);

        // In Service operating mode the read succeeds despite the fault, and ComponentState is
        // "Idle" after it.
        Host.Post("BcCheck", "SetOperatingMode", "mode", "Service");
        Assert.Equal("Service", Host.Value("BcCheck", "OperatingMode"));
        Assert.True(plc.ReadSensor("D1", "Int").WaitForCompletion().Succeeded);
        Assert.Equal("Idle", Host.Value("BcCheck", "ComponentState"));

        // Lowercase "service" is not taken as Service: the operating mode ends up as Production.
        Host.Post("BcCheck", "SetOperatingMode", "mode", "service");
        Assert.Equal("Production", Host.Value("BcCheck", "OperatingMode"));
    }

    [Fact]
    public void BaseInterfaceDrivesTheComponent()
    {
        // The proxy is used only through BaseInterface and gets the simulated driver class for
        // both driver arguments, as Host.NewPLC does.
        BaseInterface plc = new TALTALOR.PeripheralProxy.OmronPLCProxy("BcIf", new BaseLightTower("BcIfTower"), Host.SimulatedPLC, Host.SimulatedPLC);
        plc.Initialize();
        Assert.Equal(ComponentStates.Idle, plc.GetState());
        Assert.Equal(true, Host.Value("BcIf", "IsConnected"));

        plc.SetState(ComponentStates.Executing);
        Assert.Equal(ComponentStates.Executing, plc.GetState());

        // Setting Sim through the interface drops the connection just as the SetSimulateMode
        // request does. Initialize then reconnects even in Sim, and Terminate disconnects.
        plc.SetSimMode(SimModeEnum.Sim);
        Assert.Equal(SimModeEnum.Sim, plc.GetSimMode());
        Assert.Equal(false, Host.Value("BcIf", "IsConnected"));

        plc.Initialize();
        Assert.Equal(true, Host.Value("BcIf", "IsConnected"));
        plc.Terminate();
        Assert.Equal(false, Host.Value("BcIf", "IsConnected"));
    }
}
