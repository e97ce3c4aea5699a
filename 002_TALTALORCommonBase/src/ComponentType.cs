namespace TALTALOR.Common.Base
{
    /// <summary>
    /// 模块类型
    /// 这里要与サーバ\Model\comp\ComponentManagePluginConfig.xmlの一致 
    /// </summary>
    public enum ComponentType
    {
        /// <summary>
        /// Efem执行模块
        /// </summary>
        Efem =0,
        /// <summary>
        /// Stage执行模块
        /// </summary>
        Stage,
        /// <summary>
        /// Environment执行模块
        /// </summary>
        Environment,
        /// <summary>
        /// Platform执行模块
        /// </summary>
        PlatForm,
        /// <summary>
        /// 灯塔执行模块
        /// </summary>
        LightTower,
        /// <summary>
        /// 操作面板模块
        /// </summary>
        OperationConsole,
        /// <summary>
        /// 测量单元A SE
        /// </summary>
        MetroUnitA_SE,
        /// <summary>
        /// 测量单元A SR
        /// </summary>
        MetroUnitA_SR,
        /// <summary>
        /// 测量单元A 光源
        /// </summary>
        MetroUnitA_LightSource,
        /// <summary>
        /// 测量单元A 自动聚焦
        /// </summary>
        MetroUnitA_AutoFocus,
        /// <summary>
        /// 测量单元A 视觉
        /// </summary>
        MetroUnitA_Alignment,
        /// <summary>
        /// 测量单元A 光轴
        /// </summary>
        MetroUnitA_Illumination,
        /// <summary>
        /// 测量单元A 激光扫描 B03
        /// </summary>
        MetroUnitA_LaserSweeper,
        /// <summary>
        /// 测量单元B SE
        /// </summary>
        MetroUnitB_SE,
        /// <summary>
        /// 测量单元B SR
        /// </summary>
        MetroUnitB_SR,
        /// <summary>
        /// 测量单元B 光源
        /// </summary>
        MetroUnitB_LightSource,
        /// <summary>
        /// 测量单元B 自动聚焦
        /// </summary>
        MetroUnitB_AutoFocus,
        /// <summary>
        /// 测量单元B 视觉
        /// </summary>
        MetroUnitB_Alignment,
        /// <summary>
        /// 测量单元B 光轴
        /// </summary>
        MetroUnitB_Illumination,
        /// <summary>
        /// 测量单元B 激光扫描 B03
        /// </summary>
        MetroUnitB_LaserSweeper
    }
}
