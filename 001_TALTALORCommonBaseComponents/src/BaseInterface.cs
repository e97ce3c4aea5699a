/*
 * Synchronous contract for component lifecycle, framework state and simulate mode; BaseComponent
 * implements it by blocking on framework command proxies.
 */
using TALTALOR.Common.Base;
using Cimetrix.CimControlFramework.Equipment.Components;

namespace TALTALOR.Common.BaseComponents
{
    public interface BaseInterface
    {
        void Initialize();

        void Terminate();

        void Shutdown();

        ComponentStates GetState();

        void SetState(ComponentStates state);

        SimModeEnum GetSimMode();

        void SetSimMode(SimModeEnum simMode);
    }
}
